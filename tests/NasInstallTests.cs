using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;
using UPNPLib;
using valtarix;

namespace Tests
{
    /// <summary>
    /// 002 against the stand-in NAS on this machine (run/nas-standin.sh: sshd, smbd with the
    /// [ValtaRix] share, user admin, download.example served here).
    /// </summary>
    public class NasInstallTests
    {
        private const string SmbConf = "/etc/samba/smb.conf";
        private const string Share = "[ValtaRix]\n   path = /srv/valtarix\n   read only = no\n";

        /// <summary>A SetupForm running on its own UI thread, with the lines it traces.</summary>
        private class Install : TraceListener
        {
            private readonly List<string> lines = new List<string>();
            private SetupForm form;
            private readonly Thread ui;

            public Install(TNasDevice device)
            {
                Trace.Listeners.Add(this);
                var ready = new ManualResetEvent(false);
                ui = new Thread(() => { form = new SetupForm(device); form.Shown += (sender, e) => ready.Set(); Application.Run(form); });
                ui.SetApartmentState(ApartmentState.STA);
                ui.IsBackground = true;
                ui.Start();
                ready.WaitOne();
            }

            public override void Write(string message) { }
            public override void WriteLine(string message) { lock (lines) lines.Add(message); }
            public string Log { get { lock (lines) return string.Join("\n", lines); } }

            public void WaitFor(string text, int seconds = 60)
            {
                for (var end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; Thread.Sleep(200))
                {
                    if (Log.Contains(text)) return;
                }
                Assert.Fail($"no \"{text}\" in:\n{Log}");
            }

            /// <summary>Waits for the login dialog, fills it in and answers it as a user would.</summary>
            public void AnswerLogin(string username, string password, DialogResult answer)
            {
                SshLoginForm login = null;
                for (var end = DateTime.UtcNow.AddSeconds(30); login == null && DateTime.UtcNow < end; Thread.Sleep(200))
                {
                    login = (SshLoginForm)form.Invoke(new Func<SshLoginForm>(() => Application.OpenForms.OfType<SshLoginForm>().FirstOrDefault(f => f.Visible)));
                }
                Assert.IsNotNull(login, "no login dialog:\n" + Log);
                form.Invoke(new Action(() =>
                {
                    login.Controls["UsernameText"].Text = username;
                    login.Controls["PasswordText"].Text = password;
                    login.DialogResult = answer;
                }));
                for (var end = DateTime.UtcNow.AddSeconds(10); (bool)form.Invoke(new Func<bool>(() => login.Visible)) && DateTime.UtcNow < end; Thread.Sleep(100)) { }
            }

            public new void Close()
            {
                Trace.Listeners.Remove(this);
                if (form.IsHandleCreated)
                {
                    form.BeginInvoke(new Action(form.Close));
                }
                ui.Join(10000);
            }
        }

        private static UPnPDevice Description(string manufacturerUrl, string model, string name)
        {
            return UPnPDevice.FromDescription("<?xml version=\"1.0\"?><root xmlns=\"urn:schemas-upnp-org:device-1-0\"><device>"
                + $"<friendlyName>{name}</friendlyName><manufacturerURL>{manufacturerUrl}</manufacturerURL><modelName>{model}</modelName>"
                + "<UDN>uuid:nas-1</UDN><presentationURL>/</presentationURL></device></root>", new Uri("http://127.0.0.1:8090/description.xml"));
        }

        private static TNasDevice Nas(string manufacturerUrl, string password = "admin")
        {
            TNasDevice device = new TNasDeviceManager().CreateNasDevice(Description(manufacturerUrl, "TS-251", "Office NAS"));
            device.SshUsername = "admin";
            device.SshPassword = password;
            return device;
        }

        private static void Shell(string command) => Helpers.Run("sh", "-c \"" + command + "\"");

        private static void SetShare(bool present)
        {
            string conf = File.ReadAllText(SmbConf);
            int at = conf.IndexOf("[ValtaRix]");
            conf = at >= 0 ? conf.Substring(0, at) : conf;
            File.WriteAllText(SmbConf, present ? conf + Share : conf);
        }

        private static void SetSftp(bool enabled)
        {
            Shell(enabled ? "sed -i 's/^#\\(Subsystem.*sftp\\)/\\1/' /etc/ssh/sshd_config" : "sed -i 's/^Subsystem.*sftp/#&/' /etc/ssh/sshd_config");
            Shell("pkill -x sshd; sleep 0.5; /usr/sbin/sshd");
        }

        [OneTimeSetUp]
        public void StandInNas()
        {
            Helpers.Run("sh", Helpers.Root + "/run/nas-standin.sh");
        }

        [Test]
        public void ProgramStartFindsTheNasAndInstallsTheRecorder()
        {
            Shell("rm -f /srv/valtarix/*");
            string log = Path.GetTempFileName();
            Helpers.SetDebugLog(log, Helpers.UnixNow + 3600);
            using (new Helpers.Device(Helpers.Root + "/run/nas.xml", 8090))
            {
                var start = new ProcessStartInfo("mono", Helpers.Root + "/002_valtarix/bin/Debug/valtarix.NasInstall.exe") { UseShellExecute = false };
                start.EnvironmentVariables["UPNPLIB_SSDP_ADDRESS"] = "127.0.0.1";
                using (Process program = Process.Start(start))
                {
                    bool done = Helpers.WaitForFile(log, "SUCCESS", 90);
                    program.Kill();
                    Assert.IsTrue(done, Helpers.ReadShared(log));
                }
            }
            string text = Helpers.ReadShared(log);
            StringAssert.Contains("ValtaRix NAS Install: Found Office NAS (TS-251)", text);
            StringAssert.Contains("ValtaRix NAS Install: Model: TS-251", text);
            StringAssert.Contains("ThreadInstallExecutable: http download success", text);
            StringAssert.IsMatch("^RecordPath=/srv/valtarix/\nStorageID=[0-9a-f-]{36}\n$", File.ReadAllText("/srv/valtarix/valtarix.conf"));
            Assert.AreEqual("running start --conf /srv/valtarix/valtarix.conf\n", File.ReadAllText("/srv/valtarix/valtarix_record.state"));
        }

        [Test]
        public void DebugLogStopsOnceDebugEnabledIsDeleted()
        {
            string file = Path.GetTempFileName();
            Helpers.SetDebugLog(file, Helpers.UnixNow + 3600);
            var debugLog = new DebugLog("ValtaRix NAS Install");
            try
            {
                Trace.WriteLine("while enabled");
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Bririfen\ValtaRix", true))
                {
                    key.DeleteValue("DebugEnabled");
                }
                debugLog.DebugCheckState();
                Trace.WriteLine("once deleted");
            }
            finally
            {
                Trace.Listeners.Remove(debugLog);
            }
            string text = Helpers.ReadShared(file);
            StringAssert.Contains("while enabled", text);
            StringAssert.DoesNotContain("once deleted", text);
        }

        [TestCase("http://www.qnap.com/", "TS-251", "NAS", typeof(TNasDeviceQnap), "admin", "admin", TNasDevice.TFileTransferMode.SftpFallbackToScp)]
        [TestCase("http://www.synology.com/", "DS218", "NAS", typeof(TNasDeviceSynology), "admin", "", TNasDevice.TFileTransferMode.Scp)]
        [TestCase("", "WDMyCloud", "NAS", typeof(TNasDeviceWdcMyCloudSingle), "root", "welc0me", TNasDevice.TFileTransferMode.SftpFallbackToScp)]
        [TestCase("", "WDMyCloudEX2", "NAS", typeof(TNasDeviceWdcMyCloudMulti), "sshd", "", TNasDevice.TFileTransferMode.SftpFallbackToScp)]
        [TestCase("http://www.zyxel.com/", "NAS326", "NAS", typeof(TNasDeviceZyxel), "root", "", TNasDevice.TFileTransferMode.Sftp)]
        [TestCase("", "5N", "Drobo 5N", typeof(TNasDeviceDrobo), "root", "root", TNasDevice.TFileTransferMode.SftpFallbackToScp)]
        [TestCase("http://www.example.com/", "Box", "NAS", typeof(TNasDeviceUnknown), "root", "", TNasDevice.TFileTransferMode.SftpFallbackToScp)]
        public void VendorClassIsPickedFromTheDescription(string url, string model, string name, Type type, string user, string password, TNasDevice.TFileTransferMode mode)
        {
            TNasDevice device = new TNasDeviceManager().CreateNasDevice(Description(url, model, name));
            Assert.AreEqual(type, device.GetType());
            Assert.AreEqual((user, password, mode, "127.0.0.1"), (device.SshUsername, device.SshPassword, device.FileTransferMode, device.IpAddress));
        }

        [Test]
        public void WaitsWhileSshIsClosed()
        {
            Shell("pkill -x sshd");
            var install = new Install(Nas("http://www.qnap.com/"));
            try
            {
                install.WaitFor("Please enable SSH access on port 22");
                Shell("/usr/sbin/sshd");
                install.WaitFor("NAS Architecture: ");
                StringAssert.Contains("SSH Enabled: No\nPlease enable SSH access on port 22\nSSH Enabled: Ok", install.Log);
            }
            finally
            {
                Shell("pgrep -x sshd || /usr/sbin/sshd");
                install.Close();
            }
        }

        [Test]
        public void WrongPasswordAsksForTheLoginAgain()
        {
            var install = new Install(Nas("http://www.example.com/", "wrong"));
            try
            {
                install.AnswerLogin("admin", "still-wrong", DialogResult.OK);
                install.WaitFor("SSH login failed");
                install.AnswerLogin("admin", "admin", DialogResult.OK);
                install.WaitFor("SSH Session: Ok");
                install.WaitFor("NAS Architecture: ");
            }
            finally
            {
                install.Close();
            }
        }

        [Test]
        public void CancelledLoginEndsTheInstall()
        {
            var install = new Install(Nas("http://www.example.com/", "wrong"));
            try
            {
                install.AnswerLogin("admin", "admin", DialogResult.Cancel);
                install.WaitFor("Unable to install");
                StringAssert.Contains("SSH Session: Error\nSSH login failed\nUnable to install", install.Log);
            }
            finally
            {
                install.Close();
            }
        }

        [Test]
        public void WaitsForTheValtaRixShare()
        {
            SetShare(false);
            var install = new Install(Nas("http://www.qnap.com/"));
            try
            {
                install.WaitFor("Please create a share named \"ValtaRix\"");
                SetShare(true);
                install.WaitFor("ValtaRix Share: Ok");
            }
            finally
            {
                SetShare(true);
                install.Close();
            }
        }

        [Test]
        public void StopsWhenSmbdIsNotRunning()
        {
            Shell("pkill -x smbd; sleep 0.5");
            var install = new Install(Nas("http://www.qnap.com/"));
            try
            {
                install.WaitFor("Unable to install");
                StringAssert.Contains("ValtaRix Share: Error\nsmbd not found or not running", install.Log);
            }
            finally
            {
                Shell("/usr/sbin/smbd -D");
                install.Close();
            }
        }

        [Test]
        public void ScpDeviceInstallsAndKeepsTheExistingConf()
        {
            File.WriteAllText("/srv/valtarix/valtarix.conf", "Channels=5\nStorageID=keep-me\n");
            Shell("chown admin /srv/valtarix/valtarix.conf");
            SetSftp(false);
            var install = new Install(Nas("http://www.synology.com/"));
            try
            {
                install.WaitFor("SUCCESS", 90);
                Assert.AreEqual("Channels=5\nStorageID=keep-me\n\nRecordPath=/srv/valtarix/\n", File.ReadAllText("/srv/valtarix/valtarix.conf"));
            }
            finally
            {
                SetSftp(true);
                install.Close();
            }
        }

        [Test]
        public void SftpFailureFallsBackToScp()
        {
            SetSftp(false);
            var install = new Install(Nas("http://www.qnap.com/"));
            try
            {
                install.WaitFor("SUCCESS", 90);
                StringAssert.Contains("switching to SCP mode", install.Log);
            }
            finally
            {
                SetSftp(true);
                install.Close();
            }
        }
    }
}
