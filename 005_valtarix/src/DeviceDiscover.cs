using System;
using System.Linq;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Net.Sockets;
using System.Diagnostics;
using UPNPLib;

namespace valtarix
{
	public class DeviceDiscover : UPNPLib.IUPnPDeviceFinderCallback, UPNPLib.IUPnPDeviceFinderAddCallbackWithInterface
	{
		public Service ParentService;

		protected UPnPDeviceFinderClass DiscoverFinder;
		protected int DiscoverFind;

		protected bool InitialDiscover;

		public DeviceDiscover(Service ParentService)
		{
			this.ParentService = ParentService;
			this.DiscoverFinder = new UPnPDeviceFinderClass();
			this.DiscoverFind = -1;
		}

		protected void RegisterTunerForWmc(UPnPDevice Device)
		{
			string IpAddress;

			/* walk to the root of the tree then get the IP from the presentation URI, handles sub-device discovered as well as root device */
			try
			{
				UPnPDevice RootDevice;

				RootDevice = Device;
				while (RootDevice.ParentDevice != null)
				{
					RootDevice = RootDevice.ParentDevice;
				}

				Regex IpPattern = new Regex(@"http://([0-9]+\.[0-9]+\.[0-9]+\.[0-9]+).*");
				Match IpMatch = IpPattern.Match(RootDevice.PresentationURL);

				if (!IpMatch.Success)
				{
					Trace.WriteLine(String.Format("Unable to determine IP address for {0}", Device.FriendlyName));
					return;
				}

				IpAddress = IpMatch.Groups[1].Value;
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.ToString());
				Trace.WriteLine(String.Format("Unable to determine IP address for {0}", Device.FriendlyName));
				return;
			}

			string RegistryKeyName = String.Format("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Media Center\\Service\\ehPrivJob\\LocalPbdaSWTunerDevices\\{0}", Device.FriendlyName);

			/* check to see if the entry already exists before writing it - this avoids hammering the system and generating extraneous update notifications if they already exist and match */
			try
			{
				string DeviceUDN = (string)Microsoft.Win32.Registry.GetValue(RegistryKeyName, "DeviceUDN", "");
				string Host = (string)Microsoft.Win32.Registry.GetValue(RegistryKeyName, "Host", "");

				if ((DeviceUDN == Device.UniqueDeviceName) && (Host == IpAddress))
				{
					Trace.WriteLine(String.Format("No change to registry for {0} = {1}", Device.FriendlyName, IpAddress));
					return;
				}
			}
			catch
			{
			}

			/* attempt to write the entry and warn of a failure to do so - this typically occurs when run as a non-admin user */
			try
			{
				Microsoft.Win32.Registry.SetValue(RegistryKeyName, "DeviceUDN", Device.UniqueDeviceName);
				Microsoft.Win32.Registry.SetValue(RegistryKeyName, "Host", IpAddress);
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.ToString());

				Trace.WriteLine(String.Format("Failed to update registry for {0}", Device.FriendlyName));
				return;
			}

			Trace.WriteLine(String.Format("Successfully updated registry for {0} = {1}", Device.FriendlyName, IpAddress));
		}

		private bool DeviceAddedFilter(UPnPDevice Device)
		{
			if (Device.FriendlyName.StartsWith("ValtaRix"))
			{
				return true;
			}

			if (Device.FriendlyName.StartsWith("Bririfen"))
			{
				return true;
			}

			if (Device.FriendlyName.StartsWith("HDRack"))
			{
				return true;
			}

			return false;
		}

		public void DeviceAdded(int FindData, UPnPDevice Device)
		{
			/* ignore - happens a fair amount as unfiltered on UPNP */
			if (!DeviceAddedFilter(Device))
			{
				Trace.WriteLine(String.Format("Ignoring {0}", Device.FriendlyName));
				return;
			}

			/* ignore devices reporting the placeholder FFFFFFFF name */
			if (Device.FriendlyName.Contains("FFFFFFFF"))
			{
				Trace.WriteLine(String.Format("Ignoring {0}", Device.FriendlyName));
				return;
			}

			Trace.WriteLine(String.Format("Found {0}", Device.FriendlyName));

			RegisterTunerForWmc(Device);

			if (InitialDiscover)
			{
				return;
			}

			if (ParentService != null)
			{
				ParentService.ehPrivJobRun();
			}
		}

		public void DeviceRemoved(int FindData, string UDN)
		{
		}

		public void SearchComplete(int FindData)
		{
			Trace.WriteLine("Search complete");
			InitialDiscover = false;

			if (ParentService != null)
			{
				ParentService.ehPrivJobRun();
			}
		}

		public void DeviceAddedWithInterface(int FindData, UPnPDevice Device, ref Guid Interface)
		{
			DeviceAdded(FindData, Device);
		}

		public void Start()
		{
			if (DiscoverFind >= 0)
			{
				DiscoverFinder.CancelAsyncFind(DiscoverFind);
			}

			InitialDiscover = true;
			DiscoverFind = DiscoverFinder.CreateAsyncFind("urn:schemas-opencable-com:service:Tuner:1", 0, this);
			DiscoverFinder.StartAsyncFind(DiscoverFind);
		}
	}
}
