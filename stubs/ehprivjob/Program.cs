/*
 * Stand-in for ehprivjob.exe, the Windows Media Center host's job program that the services run
 * as %WinDir%\ehome\ehprivjob.exe /OCURDiscovery. It prints what it was asked to do and the tuners
 * registered under LocalPbdaSWTunerDevices, and exits.
 */
using System;
using Microsoft.Win32;

namespace ehprivjob
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Console.WriteLine("ehprivjob {0}", string.Join(" ", args));
            using (RegistryKey tuners = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Media Center\Service\ehPrivJob\LocalPbdaSWTunerDevices"))
            {
                foreach (string name in tuners == null ? new string[0] : tuners.GetSubKeyNames())
                {
                    using (RegistryKey tuner = tuners.OpenSubKey(name))
                    {
                        Console.WriteLine("ehprivjob tuner {0}: DeviceUDN={1} Host={2}", name, tuner.GetValue("DeviceUDN"), tuner.GetValue("Host"));
                    }
                }
            }
            return 0;
        }
    }
}
