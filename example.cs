/*
 * Builds a device manager, then prints its hub path and whether its hub check passes.
 */
#:project src
using MLDeviceManagement;

CMLDeviceManagement DeviceManagement = new CMLDeviceManagement();
Console.WriteLine("MVHubPath: {0}", DeviceManagement.MVHubPath);
Console.WriteLine("CheckMLHub: {0}", DeviceManagement.CheckMLHub());
