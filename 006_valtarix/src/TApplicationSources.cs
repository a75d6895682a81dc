/*
 * Keeps two registries for recording applications: InfoList, which holds applications detected
 * from registry values and files on disk, and Items, an ordered table of tuner settings keyed by
 * application, source type and model filter. The private PopulateApplicationInfoList_* helpers
 * each read one registry value, work out an install directory and version, add an entry to
 * InfoList and overwrite DefaultApplication. The PopulateApplicationSourceList_* methods call one
 * of those helpers and append that application's source rows through AddApplicationSource. Find
 * later looks up a row in Items, so the order in which rows were appended decides ties.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace valtarix
{
    public class TApplicationSources
    {
        public Dictionary<String,TApplicationInfo> InfoList;
        public List<TApplicationSource> Items;
        /// <summary>
        /// Overwritten by every successful PopulateApplicationInfoList_* call, so it names
        /// whichever application was detected last.
        /// </summary>
        private String DefaultApplication;
        private String DefaultBDAPIDFilterAtscAntenna;
        private String DefaultBDAPIDFilterDvbtAntenna;
        private String DefaultBDAPIDFilterAtscCable;
        private String DefaultBDAPIDFilterDvbtCable;
        /// <summary>
        /// Returned by Find when no row for the requested application and source type fits the
        /// model.
        /// </summary>
        private TApplicationSource ApplicationSourceDisabled;
        /// <summary>
        /// Renames "GB-PVR" to "NextPVR" so a stored name resolves to the NextPVR rows; any other
        /// value, null included, comes back unchanged.
        /// </summary>
        public String UpgradeApplication(String Application)
        {
            if (Application == null) return Application;
            if (Application == "GB-PVR") return "NextPVR";
            return Application;
        }
        /// <summary>
        /// The checks run in a fixed order, so the first match wins. For example, "abc_dvbtc"
        /// contains "dvbt" and returns "Digital Antenna" before the dvbc test is reached, and a
        /// model holding both "cablecard" and "atsc" returns "CableCARD".
        /// </summary>
        public String GetDefaultSource(String Model)
        {
            if (Model == null) return "Disabled";
            if (FilterModelMatch("cablecard", Model)) return "CableCARD";
            if (FilterModelMatch("atsc", Model)) return "Digital Antenna";
            if (FilterModelMatch("dvbt", Model)) return "Digital Antenna";
            if (FilterModelMatch("uscable", Model)) return "Digital Cable";
            if (FilterModelMatch("dvbc", Model)) return "Digital Cable";
            return "Disabled";
        }
        public String GetDefaultApplication()
        {
            return DefaultApplication;
        }
        /// <summary>
        /// Returns the first row whose non-empty ModelFilter matches. If none matches, it returns
        /// the last row with an empty filter for the pair, and failing that
        /// ApplicationSourceDisabled. When a filtered row is reached, Model must be non-null.
        /// Example: for SageTV with "Digital Antenna" and model "x_dvbt", the atsc row fails and
        /// the dvbt row is returned.
        /// </summary>
        public TApplicationSource Find(String Application, String SourceType, String Model)
        {
            TApplicationSource BestInList = null;
            foreach (TApplicationSource ApplicationSource in Items)
            {
                if (ApplicationSource.Application != Application) continue;
                if (ApplicationSource.SourceType != SourceType) continue;
                // An empty filter is only a fallback, so a matching filtered row for the same pair
                // wins whether it comes earlier or later in Items.
                if (ApplicationSource.ModelFilter == "")
                {
                    BestInList = ApplicationSource;
                    continue;
                }
                if (FilterModelMatch(ApplicationSource.ModelFilter, Model)) return ApplicationSource;
            }
            if (BestInList != null) return BestInList;
            return ApplicationSourceDisabled;
        }
        /// <summary>
        /// Returns null when the application was never detected. Application must not be null,
        /// because Dictionary.TryGetValue rejects a null key.
        /// </summary>
        public TApplicationInfo AppInfo(String Application)
        {
            TApplicationInfo AppInfo = null;
            InfoList.TryGetValue(Application,out AppInfo);
            return AppInfo;
        }
        /// <summary>
        /// Rows are appended in call order, and Find depends on that order when several
        /// empty-filter rows exist.
        /// </summary>
        private TApplicationSource AddApplicationSource(String Application, String SourceType, String ModelFilter, Boolean BdaDriver, String BDAPIDFilter, String ChannelMapping)
        {
            TApplicationSource ApplicationSource = new TApplicationSource(Application, SourceType, ModelFilter, BdaDriver, BDAPIDFilter, ChannelMapping);
            Items.Add(ApplicationSource);
            return(ApplicationSource);
        }
        /// <summary>
        /// The registry value holds a directory. Example: "\"C:\Prog\App\\\"" loses its quotes and
        /// every trailing backslash to become C:\Prog\App, and then the file
        /// C:\Prog\App\BTVRecordingEngine.exe must exist. Returns null when the value is missing or
        /// the file is absent.
        /// </summary>
        private TApplicationInfo PopulateApplicationInfoList_RegistryInstallDir(String Application, String KeyName, String ValueName, String Filename)
        {
            String InstallDir = TunerLibrary.RegistryGetValueString(KeyName, ValueName);
            if (InstallDir == null) return(null);
            InstallDir = InstallDir.Trim("\"".ToCharArray());
            // Stripping all trailing backslashes means the join below adds exactly one separator.
            InstallDir = InstallDir.TrimEnd("\\".ToCharArray());
            Filename = InstallDir + "\\" + Filename;
            if (!File.Exists(Filename)) return(null);
            FileVersionInfo VersionInfo = FileVersionInfo.GetVersionInfo(Filename);
            // FileVersion is null when the file carries no version resource, and it is stored
            // as-is.
            String Version = VersionInfo.FileVersion;
            TApplicationInfo ApplicationInfo = new TApplicationInfo(Application,Version,InstallDir,null);
            // Dictionary.Add throws ArgumentException if the same application name is detected a
            // second time.
            InfoList.Add(Application, ApplicationInfo);
            DefaultApplication = Application;
            return ApplicationInfo;
        }
        /// <summary>
        /// The registry value holds the full path of an executable, such as a service ImagePath,
        /// and InstallDirDepth path components are cut from its end. Example: "\"C:\A\B\svc.exe\""
        /// with depth 1 gives C:\A\B.
        /// </summary>
        private TApplicationInfo PopulateApplicationInfoList_RegistryFilename(String Application, String KeyName, String ValueName, Int32 InstallDirDepth)
        {
            String InstallDir;
            String Filename = TunerLibrary.RegistryGetValueString(KeyName, ValueName);
            if (Filename == null) return (null);
            Filename = Filename.Trim("\"".ToCharArray());
            if (!File.Exists(Filename)) return (null);
            InstallDir = Filename;
            while(InstallDirDepth != 0)
            {
                InstallDirDepth--;
                Int32 i = InstallDir.LastIndexOf('\\');
                // Returns null instead of producing an empty or root-only directory when no
                // further separator exists past the first character.
                if (i <= 0) return(null);
                InstallDir = InstallDir.Substring(0, i);
            }
            FileVersionInfo VersionInfo = FileVersionInfo.GetVersionInfo(Filename);
            String Version = VersionInfo.FileVersion;
            TApplicationInfo ApplicationInfo = new TApplicationInfo(Application, Version, InstallDir, null);
            InfoList.Add(Application, ApplicationInfo);
            DefaultApplication = Application;
            return ApplicationInfo;
        }
        /// <summary>
        /// Here the registry value is the version itself. The directory is fixed under %windir%,
        /// the executable name is given, and no file is checked for.
        /// </summary>
        private TApplicationInfo PopulateApplicationInfoList_RegistryVersion(String Application, String KeyName, String ValueName)
        {
            String Version = TunerLibrary.RegistryGetValueString(KeyName, ValueName);
            if (Version == null) return (null);
            String InstallDir = Environment.ExpandEnvironmentVariables("%windir%\\ehome");
            TApplicationInfo ApplicationInfo = new TApplicationInfo(Application, Version, InstallDir, "ehshell.exe");
            InfoList.Add(Application, ApplicationInfo);
            DefaultApplication = Application;
            return ApplicationInfo;
        }
        /// <summary>
        /// Model strings are matched by substring, so this is case sensitive. Unknown filter names
        /// never match. "dvbc" also accepts the exact model "valtarix_dvbt", which the "dvbt"
        /// filter matches as well.
        /// </summary>
        private Boolean FilterModelMatch(String Filter, String Model)
        {                
            if (Filter == "") return(true);
            if (Filter == "atsc") return(Model.Contains("atsc"));
            // US cable rows apply to both ATSC and CableCARD models.
            if (Filter == "uscable") return(Model.Contains("atsc") || Model.Contains("cablecard"));
            if (Filter == "dvbt") return(Model.Contains("dvbt"));
            if (Filter == "dvbc") return(Model == "valtarix_dvbt" || Model.Contains("dvbc") || Model.Contains("dvbtc"));
            if (Filter == "cablecard") return(Model.Contains("cablecard"));
            return(false);
        }
        /// <summary>
        /// Source rows are added only when the application was actually detected.
        /// </summary>
        private void PopulateApplicationSourceList_BeyondTV()
        {
            if (PopulateApplicationInfoList_RegistryInstallDir("BeyondTV", 
                                                            "HKEY_LOCAL_MACHINE\\SOFTWARE\\SnapStream Media\\Beyond TV",
                                                            "InstallDir",
                                                            "BTVRecordingEngine.exe") != null)
            {
                // Across these populate methods, CableCARD rows use no BDA driver and leave the
                // PID filter and channel mapping empty.
                AddApplicationSource("BeyondTV", "Digital Antenna", "", true, "Disabled", "Native");
                AddApplicationSource("BeyondTV", "Digital Cable", "", true, "Disabled", "Native");
                AddApplicationSource("BeyondTV", "CableCARD", "", false, "", "");
            }
        }
        /// <summary>
        /// Unlike BeyondTV, SageTV and TotalMedia, the rows are added even when detection fails, so
        /// Find returns them whether or not the application is installed. The same holds for For
        /// The Record, J River Media Center, MediaPortal and NextPVR.
        /// </summary>
        private void PopulateApplicationSourceList_EasyHDTVDVR()
        {
            PopulateApplicationInfoList_RegistryInstallDir("Easy HDTV DVR",
                                                           "HKEY_CURRENT_USER\\Software\\Easy HDTV DVR",
                                                           "Install_Dir",
                                                           "Easy HDTV DVR.exe");

            AddApplicationSource("Easy HDTV DVR", "Digital Antenna", "", true, "Enabled", "Native");
            AddApplicationSource("Easy HDTV DVR", "Digital Cable", "", true, "Enabled", "Native");
            AddApplicationSource("Easy HDTV DVR", "CableCARD", "", false, "", "");
        }
        private void PopulateApplicationSourceList_ForTheRecord()
        {
            PopulateApplicationInfoList_RegistryInstallDir("For The Record",
                                                           "HKEY_LOCAL_MACHINE\\SOFTWARE\\For The Record\\Install",
                                                           "",
                                                           "RecorderTuner Service\\ForTheRecord.RecorderTuner.WindowsService.exe");

            AddApplicationSource("For The Record", "Digital Antenna", "", true, "Enabled", "Native");
            AddApplicationSource("For The Record", "Digital Cable", "", true, "Enabled", "Native");
            AddApplicationSource("For The Record", "CableCARD", "", false, "", "");
        }
        private void PopulateApplicationSourceList_JRiverMediaCenter()
        {
            PopulateApplicationInfoList_RegistryInstallDir("J River Media Center",
                                                           "HKEY_LOCAL_MACHINE\\SOFTWARE\\J. River\\Media Core\\Installations\\Media Center 14",
                                                           "Path",
                                                           "Media Center 14.exe");

            AddApplicationSource("J River Media Center", "Digital Antenna", "", true, "Disabled", "Native");
            AddApplicationSource("J River Media Center", "Digital Cable", "", true, "Disabled", "Native");
            AddApplicationSource("J River Media Center", "CableCARD", "", false, "", "");
        }
        private void PopulateApplicationSourceList_MediaPortal()
        {
            PopulateApplicationInfoList_RegistryFilename("MediaPortal",
                                                         "HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services\\TVService",
                                                         "ImagePath",
                                                         1);

            AddApplicationSource("MediaPortal", "Digital Antenna", "", true, "Disabled", "Native");
            AddApplicationSource("MediaPortal", "Digital Cable", "", true, "Disabled", "Native");
            AddApplicationSource("MediaPortal", "CableCARD", "", false, "", "");
        }
        private void PopulateApplicationSourceList_NextPVR()
        {
            // Depth 1 takes the directory that holds the service executable.
            PopulateApplicationInfoList_RegistryFilename("NextPVR",
                                                         "HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\services\\NPVR Recording Service",
                                                         "ImagePath",
                                                         1);

            AddApplicationSource("NextPVR", "Digital Antenna", "", true, "Enabled", "Native");
            AddApplicationSource("NextPVR", "Digital Cable", "", true, "Enabled", "Native");
            AddApplicationSource("NextPVR", "CableCARD", "", false, "", "");
        }
        private void PopulateApplicationSourceList_SageTV()
        {
            if (PopulateApplicationInfoList_RegistryFilename("SageTV",
                                                        "HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services\\SageTV",
                                                        "ImagePath",
                                                        1) != null)
            {
                // Antenna and cable rows carry model filters with no empty-filter fallback. A
                // model matching neither filter of a pair therefore gets ApplicationSourceDisabled
                // from Find.
                AddApplicationSource("SageTV", "Digital Antenna", "atsc", true, "Disabled", "Native");
                AddApplicationSource("SageTV", "Digital Cable", "uscable", true, "Disabled", "Native");
                AddApplicationSource("SageTV", "Digital Antenna", "dvbt", true, "Disabled", "Native");
                AddApplicationSource("SageTV", "Digital Cable", "dvbc", true, "Disabled", "Native");
                AddApplicationSource("SageTV", "CableCARD", "", false, "", "");
            }
        }
        private void PopulateApplicationSourceList_TotalMedia()
        {
            // Runs only on OS versions below 6.2, which excludes Windows 8 and later.
            if (Environment.OSVersion.Version.CompareTo(new Version("6.2")) < 0)
            {
                if (PopulateApplicationInfoList_RegistryFilename("TotalMedia",
                                                             "HKEY_LOCAL_MACHINE\\SOFTWARE\\ArcSoft\\TotalMedia",
                                                             "AppName",
                                                             1) != null)
                {
                    AddApplicationSource("TotalMedia", "Digital Antenna", "atsc", true, "Enabled", "Native");
                    // Only the US cable row uses a mapping other than "Native".
                    AddApplicationSource("TotalMedia", "Digital Cable", "uscable", true, "Enabled", "AutoUSCableMapFiltered");
                    AddApplicationSource("TotalMedia", "Digital Antenna", "dvbt", true, "Enabled", "Native");
                    AddApplicationSource("TotalMedia", "Digital Cable", "dvbc", true, "Enabled", "Native");
                    AddApplicationSource("TotalMedia", "CableCARD", "", false, "", "");
                }
            }
        }
    }
}
