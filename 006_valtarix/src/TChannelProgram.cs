/*
 * TChannelProgram holds one tuned program: its source, frequency, program number, guide number and
 * name, and a favorite flag. From these it builds display text and a string sort key.
 * TChannelPrograms is an ArrayList of these objects; it sorts them through
 * TChannelProgramsSortComparer and supplies the per-machine data directory.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.MediaCenter.Guide;
using Microsoft.MediaCenter.Store;

namespace valtarix
{
    public class TChannelProgram
    {
        protected String FSourceName;
        protected UInt32 FFrequency;
        protected UInt16 FProgramNumber;
        protected String FGuideNumber;
        protected String FGuideName;
        protected Boolean FFavorite;
        public TChannelProgram(String SourceName, UInt32 Frequency, UInt16 ProgramNumber, String GuideNumber, String GuideName)
        {
            FSourceName = SourceName;
            FFrequency = Frequency;
            FProgramNumber = ProgramNumber;
            FGuideNumber = GuideNumber;
            FGuideName = GuideName;
            FFavorite = false;
        }
        public String SourceName
        {
            get { return (FSourceName); }
            set { FSourceName = value; }
        }
        public UInt32 Frequency
        {
            get { return (FFrequency); }
            set { FFrequency = value; }
        }
        public UInt16 ProgramNumber
        {
            get { return (FProgramNumber); }
            set { FProgramNumber = value; }
        }
        public String GuideNumber
        {
            get { return (FGuideNumber); }
            set { FGuideNumber = value; }
        }
        public String GuideName
        {
            get { return (FGuideName); }
            set { FGuideName = value; }
        }
        public Boolean Favorite
        {
            get { return (FFavorite); }
            set { FFavorite = value; }
        }
        public String Text
        {
            get { return GetText(); }
        }
        public String Sort
        {
            get { return GetSort(); }
        }
        protected String GetText()
        {
            // Example: number "7.1" and name "News" give "7.1 News"; when both are empty the
            // result is "UNKNOWN".
            if ((FGuideName != "") && (FGuideNumber != "")) return(String.Format("{0} {1}",FGuideNumber,FGuideName));
            if (FGuideNumber != "") return(FGuideNumber);
            if (FGuideName != "") return(FGuideName);
            return("UNKNOWN");
        }
        /// <summary>
        /// Builds a key with favorites ("F") before others ("Z"), then the guide number, the name
        /// and the source name. Example: a favorite with "7.2", "News" and source "A" gives "F" +
        /// "N" + "       7" + "       2" + "NNews" + "A". Each part padded to width 8 lets string
        /// order follow numeric order.
        /// </summary>
        protected String GetSort()
        {
            UInt16 Major = 0;
            UInt16 Minor = 0;
            // Leading zeros are rejected, so "07" or "7.0" matches neither pattern, leaves Major
            // at 0 and sorts under "Z" after numbered channels.
            Match MajorMinorMatch = new Regex(@"^([1-9][0-9]*)\.([1-9][0-9]*)$").Match(FGuideNumber);
            if (MajorMinorMatch.Success)
            {
                // A part above 65535 makes Convert.ToUInt16 throw OverflowException.
                Major = Convert.ToUInt16(MajorMinorMatch.Groups[1].ToString());
                Minor = Convert.ToUInt16(MajorMinorMatch.Groups[2].ToString());
            }
            Match MajorMatch = new Regex(@"^([1-9][0-9]*)$").Match(FGuideNumber);
            if (MajorMatch.Success)
            {
                Major = Convert.ToUInt16(MajorMatch.Groups[1].ToString());
                Minor = 0;
            }
            String FavoriteKey;
            if (FFavorite == false)
            {
                FavoriteKey = "Z";
            }
            else
            {
                FavoriteKey = "F";
            }
            String NumberKey;
            if (Major == 0)
            {
                NumberKey = "Z";
            }
            else
            {
                NumberKey = String.Format("N{0,8:D}{1,8:D}",Major,Minor);
            }
            String NameKey;
            if (FGuideName == "")
            {
                NameKey = "Z";
            }
            else
            {
                NameKey = String.Format("N{0}",FGuideName);
            }
            return(FavoriteKey+NumberKey+NameKey+FSourceName);
        }
    }
    public class TChannelPrograms : ArrayList
    {
        public TChannelPrograms()
        {}
        public String GetLineupPath()
        {
            // ExpandEnvironmentVariables leaves an undefined variable as literal text, which fails
            // Directory.Exists and triggers the All Users fallback.
            String Path = Environment.ExpandEnvironmentVariables("%PROGRAMDATA%");
            if (!Directory.Exists(Path)) Path = Environment.ExpandEnvironmentVariables("%ALLUSERSPROFILE%")+"\\Application Data";
            return(String.Format("{0}\\Bririfen\\ValtaRix",Path));
        }
        public void SortChannelPrograms()
        {
            Sort(new TChannelProgramsSortComparer());
        }
    }
}
