/*
 * Recognises Drobo devices by a "Drobo" substring in their UPnP friendly name and presets the
 * manufacturer name and a default SSH login.
 */
using System;
using System.Linq;
using UPNPLib;

namespace valtarix
{
    public class TNasDeviceDrobo : TNasDevice
    {       
        public static bool Match(UPnPDevice Device)
        {
            return (Device.FriendlyName.Contains("Drobo"));
        }

        public TNasDeviceDrobo(UPnPDevice Device) : base(Device)
        {
            ManufacturerName = "Drobo";
            SshUsername = "root";
            SshPassword = "root";
        }
    }

}
