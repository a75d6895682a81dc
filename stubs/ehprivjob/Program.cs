/*
 * Stand-in for ehprivjob.exe, the Windows Media Center host's job program that the services run
 * as %WinDir%\ehome\ehprivjob.exe /OCURDiscovery. It prints what it was asked to do and the tuners
 * registered under LocalPbdaSWTunerDevices, and exits. Mono's registry writes a change to disk
 * up to 3 seconds after it is made, so it waits that long before it reads what the service wrote.
 */
using System;
using System.Threading;
using Microsoft.Win32;

namespace ehprivjob
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Console.WriteLine("ehprivjob {0}", string.Join(" ", args));
            Thread.Sleep(3500);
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
