/*
 * Reads USB host controllers and their hubs through WMI. GetHostControllers queries every
 * Win32_USBController instance and wraps each in a USBController. Each USBController keeps its WMI
 * object so that GetRootHub can later walk the related Win32_USBHub instances. USBHub copies a
 * hub's port count, description and device interface path out of its WMI object when it is built.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace MLDeviceManagement
{
    public class CMLUSB
    {
        public static List<USBController> GetHostControllers()
        {
            List<USBController> Controllers = new List<USBController>();
            using ManagementObjectSearcher Searcher = new ManagementObjectSearcher(new SelectQuery("Select * From Win32_USBController"));
            foreach (ManagementObject Controller in Searcher.Get())
            {
                Controllers.Add(new USBController(Controller));
            }
            return Controllers;
        }

        public class USBController
        {
            private ManagementObject mController;
            public string Name;

            public USBController(ManagementObject In_Controller)
            {
                mController = In_Controller;
                Name = In_Controller.GetPropertyValue("Name").ToString();
            }

            public USBHub GetRootHub()
            {
                foreach (ManagementObject Hub in mController.GetRelated("Win32_USBHub"))
                {
                    // Only the DeviceID prefix tells the root hub apart from other hubs on the
                    // controller. The first match is returned, and null means no related hub
                    // matched.
                    if (Hub.GetPropertyValue("DeviceID").ToString().StartsWith("USB\\ROOT_HUB"))
                    {
                        return new USBHub(Hub);
                    }
                }
                return null;
            }
        }

        public class USBHub
        {
            public int HubPortCount;
            public string HubDeviceDesc;
            public string DevicePath;

            public USBHub(ManagementObject In_Hub)
            {
                HubPortCount = Convert.ToInt32(In_Hub.GetPropertyValue("NumberOfPorts"));
                HubDeviceDesc = In_Hub.GetPropertyValue("Description").ToString();
                // GUID_DEVINTERFACE_USB_HUB
                DevicePath = "\\\\?\\" + In_Hub.GetPropertyValue("DeviceID").ToString().Replace('\\', '#').ToLower() + "#{f18a0e88-c30c-11d0-8815-00a0c906bed8}";
            }
        }
    }
}
