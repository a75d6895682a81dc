using System;
using System.Text.RegularExpressions;
using UPNPLib;

namespace valtarix
{
	/// <summary>
	/// A NAS found over UPnP; the vendor classes change the defaults that their devices need.
	/// </summary>
	public class TNasDevice
	{
		public enum TFileTransferMode
		{
			Sftp,
			Scp,
			SftpFallbackToScp
		}

		public string FriendlyName;
		public string ModelName;
		public string ManufacturerName = "";
		public string IpAddress = "";
		public int PreferredPresentationPort = 80;
		public string SshUsername = "root";
		public string SshPassword = "";
		public bool SshPortConfigurable = false;
		public TFileTransferMode FileTransferMode = TFileTransferMode.SftpFallbackToScp;
		public SetupForm setupForm;

		public TNasDevice(UPnPDevice Device)
		{
			FriendlyName = Device.FriendlyName;
			ModelName = Device.ModelName;

			/* the IP address comes from the root device's presentation URL */
			UPnPDevice RootDevice = Device;
			while (RootDevice.ParentDevice != null)
			{
				RootDevice = RootDevice.ParentDevice;
			}

			Match IpMatch = new Regex(@"http://([0-9]+\.[0-9]+\.[0-9]+\.[0-9]+).*").Match(RootDevice.PresentationURL);
			if (IpMatch.Success)
			{
				IpAddress = IpMatch.Groups[1].Value;
			}
		}
	}
}
