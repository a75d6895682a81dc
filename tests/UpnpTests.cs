using System;
using System.Collections.Generic;
using System.Threading;
using NUnit.Framework;
using UPNPLib;

namespace Tests
{
    /// <summary>The UPNPLib replacement's cancel, which the services' and 002's runs do not reach.</summary>
    public class UpnpTests
    {
        private class Callback : IUPnPDeviceFinderCallback
        {
            public readonly List<UPnPDevice> Added = new List<UPnPDevice>();
            public readonly ManualResetEvent Complete = new ManualResetEvent(false);
            public void DeviceAdded(int FindData, UPnPDevice Device) { lock (Added) Added.Add(Device); }
            public void DeviceRemoved(int FindData, string UDN) { }
            public void SearchComplete(int FindData) { Complete.Set(); }
        }

        private static readonly string Description = Helpers.WriteDescription(
            "<device><friendlyName>Root</friendlyName><UDN>uuid:root-2</UDN><presentationURL>/web/</presentationURL></device>");

        [SetUp]
        public void PointAtThisMachine()
        {
            Environment.SetEnvironmentVariable("UPNPLIB_SSDP_ADDRESS", "127.0.0.1");
        }

        [Test]
        public void CancelledSearchReportsNothing()
        {
            using (new Helpers.Device(Description, 8092))
            {
                var finder = new UPnPDeviceFinderClass();
                var callback = new Callback();
                int find = finder.CreateAsyncFind("upnp:rootdevice", 0, callback);
                finder.StartAsyncFind(find);
                finder.CancelAsyncFind(find);
                Assert.IsFalse(callback.Complete.WaitOne(5000));
                Assert.IsEmpty(callback.Added);
            }
        }
    }
}
