/*
 * Mirrors the guide store's lineups in memory. TWmcLineupState.Load first passes every tuning
 * device name of a merged lineup to ProcessDeviceName. Only if DeviceIDs then holds entries does
 * it load primary lineups as guide lineups and secondary lineups as scan lineups. Each TWmcLineup
 * holds TWmcLineupChannel records found by linear search, and UpdateWmc runs UpdateWmcPost only
 * after UpdateWmcMxf succeeds.
 */
using System;
using System.Collections;
using Microsoft.MediaCenter.Guide;
using Microsoft.MediaCenter.Store;

namespace valtarix
{
    public class TWmcLineupChannel
    {
        public String ServiceUid;
        public String GuideNumber;
        public String GuideName;
        public String ScanMatchName;
        public Int32 Frequency;
        public Int32 ProgramNumber;
        public Boolean Enable;
        public Boolean PostLoadFound;
        /// <summary>
        /// String fields start as "" rather than null, so equality lookups and emptiness checks
        /// behave alike for channels that were never filled.
        /// </summary>
        public TWmcLineupChannel()
        {
            ServiceUid = "";
            GuideNumber = "";
            GuideName = "";
            ScanMatchName = "";
            Frequency = 0;
            ProgramNumber = 0;
            Enable = false;
            PostLoadFound = false;
        }
    }
    public class TWmcLineup
    {
        public String LineupUid;
        public String LineupType;
        public String LineupName;
        public ArrayList Channels;
        public TWmcLineup()
        {
            LineupUid = "";
            LineupType = "";
            LineupName = "";
            Channels = new ArrayList();
        }
        /// <summary>
        /// Linear search that returns the first match. LoadScanLineup uses it to skip a frequency
        /// and program pair already recorded.
        /// </summary>
        public TWmcLineupChannel FindScanChannelByFrequencyProgram(Int32 Frequency, Int32 ProgramNumber)
        {
            foreach (TWmcLineupChannel Channel in Channels)
            {
                if (Channel.Frequency != Frequency) continue;
                if (Channel.ProgramNumber != ProgramNumber) continue;
                return(Channel);
            }
            return(null);
        }
        public TWmcLineupChannel FindScanChannelByServiceUid(String ServiceUid)
        {
            foreach (TWmcLineupChannel Channel in Channels)
            {
                if (Channel.ServiceUid != ServiceUid) continue;
                return(Channel);
            }
            return(null);
        }
        public TWmcLineupChannel FindGuideChannelByGuideName(String GuideName)
        {
            foreach (TWmcLineupChannel Channel in Channels)
            {
                if (Channel.GuideName != GuideName) continue;
                return(Channel);
            }
            return(null);
        }
        /// <summary>
        /// Reads only tuning entries on devices whose name contains "ValtaRix". Returns false when
        /// nothing usable was found, so the caller drops the lineup.
        /// </summary>
        public Boolean LoadScanLineup(Lineup DbLineup)
        {
            LineupName = DbLineup.Name;
            foreach (Channel DbChannel in DbLineup.UncachedChannels)
            {
                foreach (ChannelTuningInfo DbChannelTuningInfo in DbChannel.TuningInfos)
                {
                    if (DbChannelTuningInfo.Device == null) continue;
                    if (!DbChannelTuningInfo.Device.Name.Contains("ValtaRix")) continue;
                    Int32 Frequency = DbChannelTuningInfo.Frequency;
                    // Falls back to PhysicalNumber when no frequency is stored, so the value may
                    // be a channel number rather than a frequency.
                    if (Frequency == 0) Frequency = DbChannelTuningInfo.PhysicalNumber;
                    Int32 ProgramNumber = DbChannelTuningInfo.SubNumber;
                    // An entry with a zero frequency or zero program number cannot be matched
                    // later and is skipped.
                    if ((Frequency != 0) && (ProgramNumber != 0))
                    {
                        // Duplicates are removed only within this lineup; the same pair can still
                        // appear in another scan lineup.
                        if (FindScanChannelByFrequencyProgram(Frequency,ProgramNumber) != null) continue;
                        TWmcLineupChannel WmcLineupChannel = new TWmcLineupChannel();
                        WmcLineupChannel.ScanMatchName = DbChannel.MatchName;
                        WmcLineupChannel.Frequency = Frequency;
                        WmcLineupChannel.ProgramNumber = ProgramNumber;
                        Channels.Add(WmcLineupChannel);
                    }
                }
            }
            return(Channels.Count > 0);
        }
    }
    public partial class TWmcLineupState
    {
        public ArrayList DeviceNames;
        public ArrayList DeviceIDs;
        public ArrayList GuideLineups;
        public ArrayList ScanLineups;
        public TWmcLineupState()
        {
            DeviceNames = new ArrayList();
            DeviceIDs = new ArrayList();
            GuideLineups = new ArrayList();
            ScanLineups = new ArrayList();
        }
        /// <summary>
        /// Searches scan lineups in load order and returns the first hit.
        /// </summary>
        public TWmcLineupChannel FindScanChannelByFrequencyProgram(Int32 Frequency, Int32 ProgramNumber)
        {
            foreach (TWmcLineup Lineup in ScanLineups)
            {
                TWmcLineupChannel Channel = Lineup.FindScanChannelByFrequencyProgram(Frequency,ProgramNumber);
                if (Channel != null) return(Channel);
            }
            return(null);
        }
        public TWmcLineupChannel FindScanChannelByServiceUid(String ServiceUid)
        {
            foreach (TWmcLineup Lineup in ScanLineups)
            {
                TWmcLineupChannel Channel = Lineup.FindScanChannelByServiceUid(ServiceUid);
                if (Channel != null) return(Channel);
            }
            return(null);
        }
        /// <summary>
        /// Tries only lineups of the preferred type first. If none has the name, the method repeats
        /// once with a null preference across all guide lineups; with a null preference it makes a
        /// single pass.
        /// </summary>
        public TWmcLineupChannel FindGuideChannelByGuideName(String GuideName, String LineupTypePreference)
        {
            foreach (TWmcLineup Lineup in GuideLineups)
            {
                if (LineupTypePreference != null)
                    if (Lineup.LineupType != LineupTypePreference)
                        continue;
                TWmcLineupChannel Channel = Lineup.FindGuideChannelByGuideName(GuideName);
                if (Channel != null) return(Channel);
            }
            if (LineupTypePreference != null)
                return FindGuideChannelByGuideName(GuideName,null);
            return(null);
        }
        /// <summary>
        /// The lists are appended to and never cleared, so calling Load again on the same instance
        /// adds to what is already loaded.
        /// </summary>
        public Boolean Load(MergedLineup DbMergedLineup)
        {
            foreach (Channel DbChannel in DbMergedLineup.UncachedChannels)
                foreach (ChannelTuningInfo DbChannelTuningInfo in DbChannel.TuningInfos)
                {
                    if (DbChannelTuningInfo.Device == null) continue;
                    String Name = DbChannelTuningInfo.Device.Name;
                    ProcessDeviceName(Name);
                }
            // Returns false without loading any lineups when no device IDs were recorded.
            if (DeviceIDs.Count == 0) return(false);
            // ArrayList.Sort uses the default comparer, so every element must be comparable with
            // the others.
            DeviceIDs.Sort();
            foreach (Lineup DbLineup in DbMergedLineup.PrimaryLineups)
            {
                // Excludes the lineup with this fixed UID from the guide lineups.
                if (DbLineup.GetUIdValue() == "!Lineup!Bririfen") continue;
                TWmcLineup WmcLineup = new TWmcLineup();
                if (!WmcLineup.LoadGuideLineup(DbLineup)) continue;
                GuideLineups.Add(WmcLineup);
            }
            foreach (Lineup DbLineup in DbMergedLineup.SecondaryLineups)
            {
                TWmcLineup WmcLineup = new TWmcLineup();
                if (!WmcLineup.LoadScanLineup(DbLineup)) continue;
                ScanLineups.Add(WmcLineup);
            }
            return(true);
        }
        public void UpdateWmc(MergedLineup DbMergedLineup)
        {
            if (UpdateWmcMxf())
            {
                UpdateWmcPost(DbMergedLineup);
            }
        }
    }
}
