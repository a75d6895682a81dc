using UPNPLib;

namespace valtarix
{
	public class TNasDeviceManager
	{
		/// <summary>
		/// Checks run in order and the first match wins; a device matching nothing gets generic
		/// handling, so this never returns null.
		/// </summary>
		public TNasDevice CreateNasDevice(UPnPDevice Device)
		{
			if (TNasDeviceQnap.Match(Device)) {
				return new TNasDeviceQnap(Device);
			}
			if (TNasDeviceSynology.Match(Device)) {
				return new TNasDeviceSynology(Device);
			}
			// Kept ahead of the multi-bay check, although Multi's own test already excludes this
			// name.
			if (TNasDeviceWdcMyCloudSingle.Match(Device)) {
				return new TNasDeviceWdcMyCloudSingle(Device);
			}
			if (TNasDeviceWdcMyCloudMulti.Match(Device)) {
				return new TNasDeviceWdcMyCloudMulti(Device);
			}
			if (TNasDeviceZyxel.Match(Device)) {
				return new TNasDeviceZyxel(Device);
			}
			if (TNasDeviceDrobo.Match(Device)) {
				return new TNasDeviceDrobo(Device);
			}

			return new TNasDeviceUnknown(Device);
		}

	} // TNasDeviceManager
}
