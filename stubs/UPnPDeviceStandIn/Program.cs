/*
 * UPnP device stand-in, for runs only: plays a network device (a NAS or a tuner) on this machine.
 * It answers SSDP M-SEARCH requests on UDP port 1900 for the types in the description XML file
 * given to it (upnp:rootdevice, each deviceType and serviceType), and serves that file over HTTP
 * on a local port.
 *
 *   mono UPnPDeviceStandIn.exe description.xml [http-port]
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace UPnPDeviceStandIn
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: UPnPDeviceStandIn.exe description.xml [http-port]");
                return 2;
            }
            byte[] description = File.ReadAllBytes(args[0]);
            int port = args.Length > 1 ? int.Parse(args[1]) : 49152;

            XmlDocument document = new XmlDocument();
            document.Load(args[0]);
            List<string> types = new List<string> { "upnp:rootdevice" };
            string rootUdn = null;
            foreach (XmlNode node in document.GetElementsByTagName("*"))
            {
                if (node.LocalName == "deviceType" || node.LocalName == "serviceType")
                {
                    types.Add(node.InnerText.Trim());
                }
                else if (node.LocalName == "UDN" && rootUdn == null)
                {
                    rootUdn = node.InnerText.Trim();
                }
            }

            HttpListener http = new HttpListener();
            http.Prefixes.Add("http://*:" + port + "/");
            http.Start();
            new Thread(() => Serve(http, description)) { IsBackground = true }.Start();

            UdpClient udp = new UdpClient();
            udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            udp.Client.Bind(new IPEndPoint(IPAddress.Any, 1900));
            try
            {
                udp.JoinMulticastGroup(IPAddress.Parse("239.255.255.250"));
            }
            catch (SocketException)
            {
                // No multicast route here: unicast searches still reach the port.
            }
            Console.WriteLine("UPnP device stand-in: {0} on UDP 1900 and HTTP port {1}", args[0], port);

            while (true)
            {
                IPEndPoint from = null;
                string message = Encoding.ASCII.GetString(udp.Receive(ref from));
                if (!message.StartsWith("M-SEARCH", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string st = Header(message, "ST");
                if (!types.Contains(st))
                {
                    continue;
                }
                string location = "http://" + LocalAddressFor(from.Address) + ":" + port + "/description.xml";
                string reply = "HTTP/1.1 200 OK\r\nCACHE-CONTROL: max-age=1800\r\nEXT:\r\nLOCATION: " + location
                    + "\r\nSERVER: Linux UPnP/1.0 UPnPDeviceStandIn/1.0\r\nST: " + st + "\r\nUSN: " + rootUdn + "::" + st + "\r\n\r\n";
                byte[] data = Encoding.ASCII.GetBytes(reply);
                udp.Send(data, data.Length, from);
                Console.WriteLine("Answered {0} for {1}", from, st);
            }
        }

        private static void Serve(HttpListener Http, byte[] Description)
        {
            while (true)
            {
                HttpListenerContext context = Http.GetContext();
                context.Response.ContentType = "text/xml";
                context.Response.OutputStream.Write(Description, 0, Description.Length);
                context.Response.Close();
            }
        }

        /// <summary>The address of this machine that the searcher reaches.</summary>
        private static IPAddress LocalAddressFor(IPAddress Remote)
        {
            using (Socket probe = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                probe.Connect(Remote, 1900);
                return ((IPEndPoint)probe.LocalEndPoint).Address;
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
