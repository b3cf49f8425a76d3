/*
 * Finds one USB 3 root hub when the object is constructed and reports whether Windows shows it as
 * working. The constructor runs the search: it takes the device path of the root hub under a host
 * controller whose name contains "Obvivan", then scans WMI Win32_USBHub entries for one whose
 * device ID appears in that path. A match is stored in mMLHub, which CheckMLHub reads later.
 */
using System;
using System.Collections.Generic;
using System.Management;

using Microsoft.Win32.SafeHandles;

namespace MLDeviceManagement
{
    public class CMLDeviceManagement
    {
        public ManagementObject mMLHub;
        /// <summary>
        /// Set true while the search runs and false on each exit path of EnumerateUSBDevice.
        /// </summary>
        public bool IsProcessing;
        public string MVHubPath;

        public CMLDeviceManagement()
        {
            EnumerateUSBDevice();
        }

        private void EnumerateUSBDevice()
        {
            IsProcessing = true;

            using ManagementObjectSearcher USBDevices = new ManagementObjectSearcher(new SelectQuery("Select * From Win32_USBHub"));

            MVHubPath = GetRootHubPath();
            // Without a root hub path nothing can match, so the WMI scan is skipped and mMLHub
            // stays null.
            if(MVHubPath != null)
            {
                foreach (ManagementObject usbDevice in USBDevices.Get())
                {
                    string Description = usbDevice.GetPropertyValue("Description").ToString();
                    string DeviceID = usbDevice.GetPropertyValue("DeviceID").ToString();

                    if(DeviceID.Contains("ROOT_HUB30")) // USB 3
                    {
                        Console.WriteLine("Description: {0}", Description);
                        Console.WriteLine("\t  DeviceID: {0}", DeviceID);
                        if (IsTargetHub(MVHubPath, DeviceID))
                        {
                            mMLHub = usbDevice;
                            IsProcessing = false;
                            // The first matching hub wins, and later entries are not examined.
                            return;
                        }
                    }
                }
                IsProcessing = false;
            }
            else
            {
                Console.WriteLine("EnumerateUSBDeviceFail");
                IsProcessing = false;
            }
        }

        private string GetRootHubPath()
        {
            // List all controllers and get their root hub path
            foreach (CMLUSB.USBController USBController in CMLUSB.GetHostControllers())
            {
                if (USBController.Name.Contains("Obvivan"))
                {
                    CMLUSB.USBHub rootHub = USBController.GetRootHub();
                    // A controller whose root hub reports 100 ports or fewer is passed over, and
                    // the search moves on to the next controller.
                    if(rootHub.HubPortCount > 100) // This is root hub, not port hub
                    {
                        Console.WriteLine("HubPortCount:   "    + rootHub.HubPortCount.ToString());
                        Console.WriteLine("HubDeviceDesc:   "   + rootHub.HubDeviceDesc);
                        return rootHub.DevicePath;
                    }
                }
            }
            return null;
        }

        private bool IsTargetHub(string In_Path, string In_DeviceID)
        {
            string[] DeviceIDArray  = In_DeviceID.Split('\\');

            // For example, "USB\ROOT_HUB30\4&ABC&0&0" yields "4&abc&0&0", which must appear in the
            // path exactly in that lowercase form.
            return In_Path.Contains(DeviceIDArray[2].ToLower());
        }

        public bool CheckMLHub()
        {
            if (MVHubPath != null && mMLHub != null)
            {
                Console.WriteLine("Obvivan hub ConfigManagerErrorCode : {0}", mMLHub.Properties["ConfigManagerErrorCode"].Value.ToString());

                // WMI reports 0 when the device has no configuration error.
                if ("0" == mMLHub.Properties["ConfigManagerErrorCode"].Value.ToString())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
