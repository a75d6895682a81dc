using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using UPNPLib;

namespace valtarix
{
	static class Program
	{
		/// <summary>Collects the root devices that a UPnP search finds.</summary>
		class NasFinderCallback : IUPnPDeviceFinderCallback
		{
			public List<UPnPDevice> Devices = new List<UPnPDevice>();
			public ManualResetEvent Complete = new ManualResetEvent(false);

			public void DeviceAdded(int FindData, UPnPDevice Device)
			{
				Trace.WriteLine(String.Format("Found {0} ({1})", Device.FriendlyName, Device.ModelName));
				lock (Devices)
				{
					Devices.Add(Device);
				}
			}

			public void DeviceRemoved(int FindData, string UDN)
			{
			}

			public void SearchComplete(int FindData)
			{
				Complete.Set();
			}
		}

		[STAThread]
		static void Main()
		{
			DebugLog DebugLog = new DebugLog("ValtaRix NAS Install");
			Application.EnableVisualStyles();

			UPnPDeviceFinderClass Finder = new UPnPDeviceFinderClass();
			NasFinderCallback Callback = new NasFinderCallback();
			int Find = Finder.CreateAsyncFind("upnp:rootdevice", 0, Callback);
			Finder.StartAsyncFind(Find);
			Callback.Complete.WaitOne();

			if (Callback.Devices.Count == 0)
			{
				Trace.WriteLine("No NAS found");
				DebugLog.Flush(1000);
				return;
			}

			TNasDevice NasDevice = new TNasDeviceManager().CreateNasDevice(Callback.Devices[0]);
			Application.Run(new SetupForm(NasDevice));
			DebugLog.Flush(1000);
		}
	}
}
