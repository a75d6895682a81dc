using System;
using System.Linq;
using UPNPLib;

namespace valtarix
{
	public class TNasDeviceZyxel : TNasDevice
	{
		public static bool Match(UPnPDevice Device)
		{
			// Matched by manufacturer URL substring, like Synology.
			return Device.ManufacturerURL.Contains("www.zyxel.com");
		}

		public TNasDeviceZyxel(UPnPDevice Device) : base(Device)
		{
			SshUsername = "root";
			// Copies files over SFTP instead of the base type's transfer mode.
			FileTransferMode = TFileTransferMode.Sftp;
		}
	} // TNasDeviceZyxel
}
