using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using NUnit.Framework;

namespace Tests
{
    /// <summary>Paths, processes and settings shared by the tests that run programs and stand-ins.</summary>
    internal static class Helpers
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "../../.."));

        public static string Run(string file, string args)
        {
            var process = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true });
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        /// <summary>The UPnP device stand-in with a description, alone on UDP port 1900 until disposed.</summary>
        public class Device : IDisposable
        {
            private readonly Process process;

            public Device(string description, int port)
            {
                Run("pkill", "-f UPnPDeviceStandIn.exe");
                Thread.Sleep(300);
                process = Process.Start(new ProcessStartInfo("mono", $"{Root}/stubs/UPnPDeviceStandIn/bin/Debug/UPnPDeviceStandIn.exe {description} {port}")
                    { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
                process.StandardOutput.ReadLine();
            }

            public void Dispose()
            {
                process.Kill();
                process.WaitForExit();
            }
        }

        public static string WriteDescription(string devices)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<?xml version=\"1.0\"?><root xmlns=\"urn:schemas-upnp-org:device-1-0\">" + devices + "</root>");
            return file;
        }

        public static void SetDebugLog(string file, long enabledUntil, RegistryValueKind kind = RegistryValueKind.QWord)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Bririfen\ValtaRix"))
            {
                key.SetValue("DebugFilename", file);
                key.SetValue("DebugEnabled", kind == RegistryValueKind.DWord ? (object)(int)enabledUntil : enabledUntil, kind);
                key.Flush();
            }
        }

        public static long UnixNow => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        public static string ReadShared(string file)
        {
            if (!File.Exists(file))
            {
                return "";
            }
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        public static bool WaitForFile(string file, string text, int seconds, int from = 0)
        {
            for (var end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; Thread.Sleep(200))
            {
                if (ReadShared(file).IndexOf(text, from) >= 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
