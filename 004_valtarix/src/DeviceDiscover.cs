/*
 * Finds UPnP tuner devices on the network. For each accepted device it writes the root device's IP
 * address and the device name under a Media Center registry key, then asks the owning Service to
 * run its discovery job. Start begins an asynchronous search, and the finder calls DeviceAdded for
 * each device and SearchComplete after the first sweep. InitialDiscover, set by Start and cleared
 * by SearchComplete, stops devices found in that first sweep from each triggering the job;
 * SearchComplete triggers it once instead.
 */
using System;
using UPNPLib;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Diagnostics;

namespace valtarix {
    // -------------------------------------------------------------------------
    //   DeviceDiscover
    //
    public class DeviceDiscover: IUPnPDeviceFinderCallback, IUPnPDeviceFinderAddCallbackWithInterface {
        // ---------------------------------------------------------------------
        //  Members
        //
        public Service ParentService;
        protected UPnPDeviceFinderClass DiscoverFinder;
        /// <summary>
        /// Handle of the current search; -1 means there is none, so Start knows whether an earlier
        /// search must be cancelled.
        /// </summary>
        protected int DiscoverFind;
        protected bool InitialDiscover;

        // ---------------------------------------------------------------------
        //   DeviceDiscover
        //
        public DeviceDiscover(Service ParentService) {
            this.ParentService = ParentService;
            DiscoverFinder = new UPnPDeviceFinderClass();
            DiscoverFind = -1;
        }

        //   RegisterTunerForWmc
        //
        protected void RegisterTunerForWmc(UPnPDevice Device) {
            string    address;
            string    key;

            //  Determine IP address of the root device
            //
            try {
                UPnPDevice  RootDevice;
                Regex       AddressRegex;
                Match       AddressMatch;

                RootDevice = Device;
                // The address is read from the root's presentation URL, so walk up from a possibly
                // embedded device to the top of its tree.
                while (RootDevice.ParentDevice != null) {
                    RootDevice = RootDevice.ParentDevice;
                }

                AddressRegex = new Regex(@"http://([0-9]+\.[0-9]+\.[0-9]+\.[0-9]+).*");
                AddressMatch = AddressRegex.Match(RootDevice.PresentationURL);
                if (!AddressMatch.Success) {
                    Trace.WriteLine(string.Format("Unable to determine IP address for {0}", Device.FriendlyName));
                    return;
                }
                address = AddressMatch.Groups[1].Value;
            } catch (Exception exception) {
                Trace.WriteLine(exception.ToString());
                Trace.WriteLine(string.Format("Unable to determine IP address for {0}", Device.FriendlyName));
                return;
            }

            //  Update WMC registry setting
            //
            key = string.Format(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Media Center\Service\ehPrivJob\LocalPbdaSWTunerDevices\{0}", Device.FriendlyName);
            try {
                // Skip the write when both stored values already match. A missing key makes
                // GetValue return null, which fails the comparison, and any read error is
                // swallowed so the code falls through to writing.
                if ((string) Registry.GetValue(key, "DeviceUDN", "") == Device.UniqueDeviceName &&
                    (string) Registry.GetValue(key, "Host", "") == address) {
                    Trace.WriteLine(string.Format("No change to registry for {0} = {1}", Device.FriendlyName, address));
                    return;
                }
            } catch {
            }
            try {
                // SetValue creates the subkey, named after the device's friendly name, when it
                // does not exist yet.
                Registry.SetValue(key, "DeviceUDN", Device.UniqueDeviceName);
                Registry.SetValue(key, "Host", address);
            } catch (Exception exception) {
                Trace.WriteLine(exception.ToString());
                Trace.WriteLine(string.Format("Failed to update registry for {0}", Device.FriendlyName));
                return;
            }
            Trace.WriteLine(string.Format("Successfully updated registry for {0} = {1}", Device.FriendlyName, address));
        }

        //   DeviceAddedFilter
        //
        bool DeviceAddedFilter(UPnPDevice Device) {
            // Accepts only devices whose friendly name starts with one of three fixed prefixes;
            // the comparison is case-sensitive.
            if (Device.FriendlyName.StartsWith("ValtaRix")) {
                return true;
            }
            if (Device.FriendlyName.StartsWith("Bririfen")) {
                return true;
            }
            if (Device.FriendlyName.StartsWith("HDRack")) {
                return true;
            }
            return false;
        }

        //  IUPnPDeviceFinderCallback.DeviceAdded
        //
        public void DeviceAdded(int FindData, UPnPDevice Device) {
            if (!DeviceAddedFilter(Device)) {
                Trace.WriteLine(string.Format("Ignoring {0}", Device.FriendlyName));
                return;
            }
            // A device that passes the prefix filter is still skipped when its friendly name
            // contains this text.
            if (Device.FriendlyName.Contains("FFFFFFFF")) {
                Trace.WriteLine(string.Format("Ignoring {0}", Device.FriendlyName));
                return;
            }

            Trace.WriteLine(string.Format("Found {0}", Device.FriendlyName));
            RegisterTunerForWmc(Device);

            // During the first sweep only the registry is updated; SearchComplete runs the job
            // once for the whole batch.
            if (InitialDiscover) {
                return;
            }
            if (ParentService != null) {
                ParentService.ehPrivJobRun();
            }
        }

        //   IUPnPDeviceFinderCallback.DeviceRemoved
        //
        public void DeviceRemoved(int FindData, string UDN) {
        }

        //   IUPnPDeviceFinderCallback.SearchComplete
        //
        public void SearchComplete(int FindData) {
            Trace.WriteLine("Search complete");
            // Ends the first sweep, so each device reported from now on triggers the job on its
            // own.
            InitialDiscover = false;

            if (ParentService != null) {
                ParentService.ehPrivJobRun();
            }
        }

        //  IUPnPDeviceFinderAddCallbackWithInterface.DeviceAddedWithInterface
        //
        public void DeviceAddedWithInterface(int FindData, UPnPDevice Device, ref Guid Interface) {
            // Devices reported with an interface take the same path as DeviceAdded, and the
            // interface is ignored.
            DeviceAdded(FindData, Device);
        }

        //   Start
        //
        public void Start() {
            if (DiscoverFind >= 0) {
                // Calling Start again cancels the previous search before a new first sweep begins.
                DiscoverFinder.CancelAsyncFind(DiscoverFind);
            }
            InitialDiscover = true;
            // Searches for devices offering this tuner service type, with this object receiving
            // every callback.
            DiscoverFind = DiscoverFinder.CreateAsyncFind("urn:schemas-opencable-com:service:Tuner:1", 0, this);
            DiscoverFinder.StartAsyncFind(DiscoverFind);
        }
    }
}
