/*
 * Fallback device type that sets nothing itself and keeps every value TNasDevice gives it.
 */
using UPNPLib;

namespace valtarix
{
    public class TNasDeviceUnknown : TNasDevice
    {       
        public TNasDeviceUnknown(UPnPDevice Device) : base(Device)
        {
        }
    }

}
