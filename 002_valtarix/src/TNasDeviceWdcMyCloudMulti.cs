using System;
using UPNPLib;

namespace valtarix
{
	public class TNasDeviceWdcMyCloudMulti : TNasDevice
	{
		public static bool Match(UPnPDevice Device)
		{
			// Excludes the exact single-bay name so the two WD types never both match one device.
			return Device.ModelName.StartsWith("WDMyCloud") && !TNasDeviceWdcMyCloudSingle.Match(Device);
		}

		public TNasDeviceWdcMyCloudMulti(UPnPDevice Device) : base(Device)
		{
			// Multi-bay models log in with a different user than the single-bay model.
			SshUsername = "sshd";
			SshPassword = "";
		}
	} // TNasDeviceWdcMyCloudMulti
}
