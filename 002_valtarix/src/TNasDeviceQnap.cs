/*
 * Recognises QNAP devices by the manufacturer URL they report over UPnP, and presets the
 * manufacturer name, a default SSH login and presentation port 8080. It also marks the SSH port as
 * configurable, which makes ThreadCheckSsh ask for port 22.
 */
using System;
using System.Linq;
using UPNPLib;

namespace valtarix
{
    public class TNasDeviceQnap : TNasDevice
    {       
        public static bool Match(UPnPDevice Device)
        {
            return (Device.ManufacturerURL.Contains("www.qnap.com"));
        }
        
        public TNasDeviceQnap(UPnPDevice Device) : base(Device)
        {
            ManufacturerName = "QNAP";
            PreferredPresentationPort = 8080;
            SshUsername = "admin";
            SshPassword = "admin";
            SshPortConfigurable = true;
        }
    }

}
