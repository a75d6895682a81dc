/*
 * Replacement for Windows' UPnP library (UPNPLib), with only the members that 002, 004 and 005
 * call. It searches for real: an SSDP M-SEARCH over UDP to 239.255.255.250:1900 (the setting
 * UPNPLIB_SSDP_ADDRESS, an environment variable, points it at another address such as this
 * machine's), then the device description XML of each answering LOCATION over HTTP.
 * As in Windows, SearchComplete ends only the initial search: the find stays open until
 * CancelAsyncFind, sends the same M-SEARCH again every few seconds (RepeatSeconds) and reports
 * each matching device not reported before through DeviceAdded (or DeviceAddedWithInterface).
 * DeviceRemoved is never called: no caller does anything with it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace UPNPLib
{
    public interface IUPnPDeviceFinderCallback
    {
        void DeviceAdded(int lFindData, UPnPDevice pDevice);
        void DeviceRemoved(int lFindData, string bstrUDN);
        void SearchComplete(int lFindData);
    }

    public interface IUPnPDeviceFinderAddCallbackWithInterface
    {
        void DeviceAddedWithInterface(int lFindData, UPnPDevice pDevice, ref Guid pguidInterface);
    }

    /// <summary>A device from a description document; embedded devices have their ParentDevice.</summary>
    public class UPnPDevice
    {
        public string FriendlyName { get; private set; }
        public string ModelName { get; private set; }
        public string ManufacturerURL { get; private set; }
        public string PresentationURL { get; private set; }
        public string UniqueDeviceName { get; private set; }
        public UPnPDevice ParentDevice { get; private set; }

        internal string DeviceType;
        internal List<string> ServiceTypes = new List<string>();
        internal List<UPnPDevice> Children = new List<UPnPDevice>();

        /// <summary>Builds the root device of a description and its embedded devices.</summary>
        internal static UPnPDevice FromDescription(string Xml, Uri Location)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(Xml);
            XmlNamespaceManager ns = new XmlNamespaceManager(document.NameTable);
            ns.AddNamespace("d", "urn:schemas-upnp-org:device-1-0");
            string urlBase = Text(document.DocumentElement, "d:URLBase", ns);
            Uri baseUri = urlBase != "" ? new Uri(urlBase) : Location;
            return FromNode(document.SelectSingleNode("/d:root/d:device", ns), null, baseUri, ns);
        }

        private static UPnPDevice FromNode(XmlNode Node, UPnPDevice Parent, Uri BaseUri, XmlNamespaceManager ns)
        {
            UPnPDevice device = new UPnPDevice();
            device.ParentDevice = Parent;
            device.DeviceType = Text(Node, "d:deviceType", ns);
            device.FriendlyName = Text(Node, "d:friendlyName", ns);
            device.ModelName = Text(Node, "d:modelName", ns);
            device.ManufacturerURL = Text(Node, "d:manufacturerURL", ns);
            device.UniqueDeviceName = Text(Node, "d:UDN", ns);
            string presentation = Text(Node, "d:presentationURL", ns);
            device.PresentationURL = presentation != "" ? new Uri(BaseUri, presentation).ToString() : "";
            foreach (XmlNode service in Node.SelectNodes("d:serviceList/d:service/d:serviceType", ns))
            {
                device.ServiceTypes.Add(service.InnerText.Trim());
            }
            foreach (XmlNode child in Node.SelectNodes("d:deviceList/d:device", ns))
            {
                device.Children.Add(FromNode(child, device, BaseUri, ns));
            }
            return device;
        }

        private static string Text(XmlNode Node, string Path, XmlNamespaceManager ns)
        {
            XmlNode found = Node.SelectSingleNode(Path, ns);
            return found == null ? "" : found.InnerText.Trim();
        }

        /// <summary>This device and its embedded devices that are of the type, or hold a service of it.</summary>
        internal IEnumerable<UPnPDevice> Matching(string TypeURI)
        {
            if ((TypeURI == "upnp:rootdevice" && ParentDevice == null) || TypeURI == DeviceType || ServiceTypes.Contains(TypeURI))
            {
                yield return this;
            }
            foreach (UPnPDevice child in Children)
            {
                foreach (UPnPDevice match in child.Matching(TypeURI))
                {
                    yield return match;
                }
            }
        }
    }

    public class UPnPDeviceFinderClass
    {
        private class Find
        {
            public string TypeURI;
            public object Callback;
            public volatile bool Cancelled;
        }

        /// <summary>How long a search listens for answers before it reports SearchComplete.</summary>
        private const int SearchSeconds = 3;

        /// <summary>How often an open find searches again after SearchComplete.</summary>
        private const int RepeatSeconds = 5;

        private readonly Dictionary<int, Find> finds = new Dictionary<int, Find>();
        private int nextFind;

        public int CreateAsyncFind(string bstrTypeURI, int dwFlags, object punkDeviceFinderCallback)
        {
            lock (finds)
            {
                int id = nextFind++;
                finds[id] = new Find { TypeURI = bstrTypeURI, Callback = punkDeviceFinderCallback };
                return id;
            }
        }

        public void StartAsyncFind(int lFindData)
        {
            Find find;
            lock (finds)
            {
                find = finds[lFindData];
            }
            Thread thread = new Thread(() => Search(lFindData, find));
            thread.IsBackground = true;
            thread.Start();
        }

        public void CancelAsyncFind(int lFindData)
        {
            lock (finds)
            {
                Find find;
                if (finds.TryGetValue(lFindData, out find))
                {
                    find.Cancelled = true;
                    finds.Remove(lFindData);
                }
            }
        }

        private static void Search(int Id, Find Find)
        {
            string address = Environment.GetEnvironmentVariable("UPNPLIB_SSDP_ADDRESS");
            IPEndPoint target = new IPEndPoint(IPAddress.Parse(string.IsNullOrEmpty(address) ? "239.255.255.250" : address), 1900);
            string request = "M-SEARCH * HTTP/1.1\r\nHOST: 239.255.255.250:1900\r\nMAN: \"ssdp:discover\"\r\nMX: 2\r\nST: "
                + Find.TypeURI + "\r\n\r\n";
            HashSet<string> reported = new HashSet<string>();

            using (UdpClient socket = new UdpClient(new IPEndPoint(IPAddress.Any, 0)))
            {
                byte[] data = Encoding.ASCII.GetBytes(request);
                Round(Id, Find, socket, data, target, reported, SearchSeconds);

                IUPnPDeviceFinderCallback callback = Find.Callback as IUPnPDeviceFinderCallback;
                if (!Find.Cancelled && callback != null)
                {
                    callback.SearchComplete(Id);
                }

                while (!Find.Cancelled)
                {
                    Round(Id, Find, socket, data, target, reported, RepeatSeconds);
                }
            }
        }

        /// <summary>Sends the M-SEARCH and, for the given time, reports the answering devices not reported before.</summary>
        private static void Round(int Id, Find Find, UdpClient Socket, byte[] Data, IPEndPoint Target, HashSet<string> Reported, int Seconds)
        {
            HashSet<string> locations = new HashSet<string>();
            for (int i = 0; i < 2; i++)
            {
                try
                {
                    Socket.Send(Data, Data.Length, Target);
                }
                catch (SocketException)
                {
                }
            }

            DateTime end = DateTime.UtcNow.AddSeconds(Seconds);
            while (!Find.Cancelled)
            {
                int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                if (left <= 0)
                {
                    break;
                }
                Socket.Client.ReceiveTimeout = left;
                string location;
                try
                {
                    IPEndPoint from = null;
                    location = Header(Encoding.ASCII.GetString(Socket.Receive(ref from)), "LOCATION");
                }
                catch (SocketException)
                {
                    Thread.Sleep(Math.Max(0, (int)(end - DateTime.UtcNow).TotalMilliseconds));
                    break;
                }
                if (location == null || !locations.Add(location))
                {
                    continue;
                }
                UPnPDevice root;
                try
                {
                    using (WebClient web = new WebClient())
                    {
                        root = UPnPDevice.FromDescription(web.DownloadString(location), new Uri(location));
                    }
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (UPnPDevice device in root.Matching(Find.TypeURI))
                {
                    if (!Find.Cancelled && Reported.Add(device.UniqueDeviceName))
                    {
                        Added(Id, Find.Callback, device);
                    }
                }
            }
        }

        private static void Added(int Id, object Callback, UPnPDevice Device)
        {
            IUPnPDeviceFinderAddCallbackWithInterface withInterface = Callback as IUPnPDeviceFinderAddCallbackWithInterface;
            if (withInterface != null)
            {
                Guid none = Guid.Empty;
                withInterface.DeviceAddedWithInterface(Id, Device, ref none);
                return;
            }
            IUPnPDeviceFinderCallback callback = Callback as IUPnPDeviceFinderCallback;
            if (callback != null)
            {
                callback.DeviceAdded(Id, Device);
            }
        }

        private static string Header(string Message, string Name)
        {
            foreach (string line in Message.Split('\n'))
            {
                int colon = line.IndexOf(':');
                if (colon > 0 && string.Equals(line.Substring(0, colon).Trim(), Name, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(colon + 1).Trim();
                }
            }
            return null;
        }
    }
}
