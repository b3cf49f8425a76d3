/*
 * Tests hub location and the hub check against fake WMI data written to a file, which the stub
 * reads through WMI_DATA.
 */
using System;
using System.IO;
using MLDeviceManagement;
using Xunit;

public class CMLDeviceManagementTests
{
    /// <summary>
    /// The data always holds controller A with a root hub. It also holds controller B, named
    /// In_Name, with a 200-port hub that is not a root hub and a root hub with the given port count
    /// and ConfigManagerErrorCode.
    /// </summary>
    private static CMLDeviceManagement Locate(string In_Name, int In_Ports, int In_Code)
    {
        File.WriteAllText("wmi.txt", "Win32_USBController;DeviceID=A;Name=Other\nWin32_USBHub;DeviceID=USB\\ROOT_HUB30\\4&A;Antecedent=A;Description=\n"
            + "Win32_USBController;DeviceID=B;Name=" + In_Name + "\nWin32_USBHub;DeviceID=USB\\VID\\3;Antecedent=B;Description=;NumberOfPorts=200\n"
            + "Win32_USBHub;DeviceID=USB\\ROOT_HUB30\\4&B;Antecedent=B;Description=;NumberOfPorts=" + In_Ports + ";ConfigManagerErrorCode=" + In_Code);
        Environment.SetEnvironmentVariable("WMI_DATA", "wmi.txt");
        return new CMLDeviceManagement();
    }

    [Fact]
    public void LocatesObvivanRootHubAndChecksItsErrorCode()
    {
        CMLDeviceManagement DeviceManagement = Locate("Obvivan", 101, 0);
        // The expected path comes from B's root hub DeviceID, USB\ROOT_HUB30\4&B.
        Assert.Equal("\\\\?\\usb#root_hub30#4&b#{f18a0e88-c30c-11d0-8815-00a0c906bed8}", DeviceManagement.MVHubPath);
        Assert.True(DeviceManagement.CheckMLHub());
        // On the same hub, a nonzero ConfigManagerErrorCode, here 22, makes the check fail.
        Assert.False(Locate("Obvivan", 101, 22).CheckMLHub());
    }

    /// <summary>
    /// Either a controller not named Obvivan or a root hub with only 100 ports leaves no path.
    /// </summary>
    [Theory]
    [InlineData("Other", 101)]
    [InlineData("Obvivan", 100)]
    public void FindsNoHubWithoutObvivanRootHubOfOverHundredPorts(string In_Name, int In_Ports)
    {
        CMLDeviceManagement DeviceManagement = Locate(In_Name, In_Ports, 0);
        Assert.Null(DeviceManagement.MVHubPath);
        Assert.False(DeviceManagement.CheckMLHub());
    }
}
