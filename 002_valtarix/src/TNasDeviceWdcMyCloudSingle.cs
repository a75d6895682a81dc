using UPNPLib;

namespace valtarix
{
	public class TNasDeviceWdcMyCloudSingle : TNasDevice
	{
		public static bool Match(UPnPDevice Device)
		{
			// Exact, case-sensitive model name; longer WDMyCloud variants fall through to the
			// multi-bay type.
			return Device.ModelName == "WDMyCloud";
		}

		public TNasDeviceWdcMyCloudSingle(UPnPDevice Device) : base(Device)
		{
			SshUsername = "root";
			SshPassword = "welc0me";
		}
	} // TNasDeviceWdcMyCloudSingle
}
