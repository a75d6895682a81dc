using System;
using System.Linq;
using UPNPLib;

namespace valtarix
{
	public class TNasDeviceSynology : TNasDevice
	{
		/// <summary>
		/// Recognised by a substring of the manufacturer URL, so any URL containing that host
		/// matches.
		/// </summary>
		public static bool Match(UPnPDevice Device)
		{
			return Device.ManufacturerURL.Contains("www.synology.com");
		}

		public TNasDeviceSynology(UPnPDevice Device) : base(Device)
		{
			// Web interface port used for this vendor; login port can be changed here.
			PreferredPresentationPort = 5000;
			SshUsername = "admin";
			SshPortConfigurable = true;
			FileTransferMode = TFileTransferMode.Scp;
		}
	} // TNasDeviceSynology
}
