using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using NUnit.Framework;

namespace Tests
{
    /// <summary>Starts the 004 and 005 services with mono-service against the UPnP device stand-in.</summary>
    [TestFixture("004")]
    [TestFixture("005")]
    public class ServiceTests
    {
        private const string TunerService = "<serviceList><service><serviceType>urn:schemas-opencable-com:service:Tuner:1</serviceType></service></serviceList>";
        private const string Tuners = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Media Center\Service\ehPrivJob\LocalPbdaSWTunerDevices";
        private readonly string part;

        public ServiceTests(string part)
        {
            this.part = part;
        }

        private static string Device(string name, string udn, string inner)
        {
            return $"<device><deviceType>urn:schemas-opencable-com:device-1-0</deviceType><friendlyName>{name}</friendlyName><UDN>{udn}</UDN>{inner}</device>";
        }

        /// <summary>Runs the service until the job has run (or a fixed time), stops it, and returns its log.
        /// With a later description, the device stand-in is then replaced by it and the job awaited again.</summary>
        private string RunService(string description, long debugEnabledUntil, string laterDescription = null, RegistryValueKind debugEnabledKind = RegistryValueKind.QWord)
        {
            string log = Path.GetTempFileName();
            File.Delete(log);
            Helpers.SetDebugLog(log, debugEnabledUntil, debugEnabledKind);
            string winDir = Path.Combine(Path.GetTempPath(), "windir-" + part);
            Directory.CreateDirectory(Path.Combine(winDir, "ehome"));
            File.Copy($"{Helpers.Root}/stubs/ehprivjob/bin/Debug/ehprivjob.exe", Path.Combine(winDir, "ehome/ehprivjob.exe"), true);
            string lockFile = Path.Combine(Path.GetTempPath(), "service-" + part + ".lock");
            File.Delete(lockFile);

            var device = new Helpers.Device(description, 8091);
            try
            {
                var start = new ProcessStartInfo("mono-service", $"-l:{lockFile} -d:{Helpers.Root}/{part}_valtarix/bin/Debug ValtaRixService.exe") { UseShellExecute = false };
                start.EnvironmentVariables["WinDir"] = winDir;
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                start.EnvironmentVariables["UPNPLIB_SSDP_ADDRESS"] = "127.0.0.1";
                Process.Start(start).WaitForExit();
                if (!Helpers.WaitForFile(log, "ehPrivJob: complete", 15))
                {
                    System.Threading.Thread.Sleep(1000);
                }
                if (laterDescription != null)
                {
                    device.Dispose();
                    device = new Helpers.Device(laterDescription, 8091);
                    Helpers.WaitForFile(log, "ehPrivJob: complete", 30, Helpers.ReadShared(log).Length);
                }
                Helpers.Run("kill", File.ReadAllText(lockFile).Trim());
                Helpers.WaitForFile(log, "Stop", 10);
            }
            finally
            {
                device.Dispose();
            }
            return Helpers.ReadShared(log);
        }

        [Test]
        public void RegistersTheTunerRunsTheJobAndStops()
        {
            Registry.LocalMachine.DeleteSubKeyTree(Tuners, false);
            string description = Helpers.WriteDescription($"<URLBase>http://127.0.0.1:8091/</URLBase><device><friendlyName>ValtaRix Network Tuner</friendlyName><UDN>uuid:root-1</UDN><presentationURL>/</presentationURL><deviceList>{Device("ValtaRix 1A2B3C4D-0", "uuid:tuner-" + part, TunerService)}</deviceList></device>");

            string first = RunService(description, Helpers.UnixNow + 3600);
            StringAssert.Contains("ValtaRix Service: Start", first);
            StringAssert.Contains("Successfully updated registry for ValtaRix 1A2B3C4D-0 = 127.0.0.1", first);
            StringAssert.Contains("ehprivjob tuner valtarix 1a2b3c4d-0: DeviceUDN=uuid:tuner-" + part + " Host=127.0.0.1", first);
            Assert.Less(first.IndexOf("Search complete"), first.IndexOf("ehPrivJob: run"));
            Assert.Less(first.IndexOf("ehprivjob /OCURDiscovery"), first.IndexOf("ehPrivJob: complete"));
            StringAssert.EndsWith("ValtaRix Service: Stop\n", first);

            string second = RunService(description, Helpers.UnixNow + 3600);
            StringAssert.Contains("No change to registry for ValtaRix 1A2B3C4D-0 = 127.0.0.1", second);
        }

        [Test]
        public void RegistersATunerThatJoinsLaterAndRunsTheJobAgain()
        {
            Registry.LocalMachine.DeleteSubKeyTree(Tuners, false);
            string root = "<URLBase>http://127.0.0.1:8091/</URLBase><device><friendlyName>ValtaRix Network Tuner</friendlyName><UDN>uuid:root-1</UDN><presentationURL>/</presentationURL><deviceList>{0}</deviceList></device>";
            string first = Device("ValtaRix 1A2B3C4D-0", "uuid:tuner-" + part, TunerService);
            string later = Device("ValtaRix 5E6F7A8B-0", "uuid:joined-" + part, TunerService);

            string log = RunService(Helpers.WriteDescription(string.Format(root, first)), Helpers.UnixNow + 3600,
                Helpers.WriteDescription(string.Format(root, first + later)));
            int complete = log.IndexOf("ehPrivJob: complete");
            int found = log.IndexOf("Found ValtaRix 5E6F7A8B-0");
            Assert.Less(complete, found);
            Assert.Less(found, log.IndexOf("Successfully updated registry for ValtaRix 5E6F7A8B-0 = 127.0.0.1"));
            int run = log.IndexOf("ehPrivJob: run", found);
            Assert.Less(run, log.IndexOf("ehprivjob tuner valtarix 5e6f7a8b-0: DeviceUDN=uuid:joined-" + part + " Host=127.0.0.1", run));
        }

        [Test]
        public void IgnoresOtherNamesAndPlaceholders()
        {
            string description = Helpers.WriteDescription($"<device><friendlyName>Living Room Tuner</friendlyName><UDN>uuid:other-1</UDN><presentationURL>http://127.0.0.1/</presentationURL>{TunerService}<deviceList>{Device("ValtaRix FFFFFFFF-0", "uuid:placeholder-1", TunerService)}</deviceList></device>");

            string log = RunService(description, Helpers.UnixNow + 3600);
            StringAssert.Contains("Ignoring Living Room Tuner", log);
            StringAssert.Contains("Ignoring ValtaRix FFFFFFFF-0", log);
            StringAssert.DoesNotContain("Found", log);
        }

        [Test]
        public void WritesNoLogOnceDebugEnabledHasPassed()
        {
            string description = Helpers.WriteDescription(Device("ValtaRix 1A2B3C4D-0", "uuid:tuner-" + part, "<presentationURL>http://127.0.0.1/</presentationURL>" + TunerService));
            Assert.AreEqual("", RunService(description, Helpers.UnixNow - 60));
        }

        [Test]
        public void WritesTheLogWhileADwordDebugEnabledLasts()
        {
            string description = Helpers.WriteDescription(Device("ValtaRix 1A2B3C4D-0", "uuid:tuner-" + part, "<presentationURL>http://127.0.0.1/</presentationURL>" + TunerService));
            StringAssert.Contains("ValtaRix Service: Start", RunService(description, Helpers.UnixNow + 3600, debugEnabledKind: RegistryValueKind.DWord));
        }
    }
}
