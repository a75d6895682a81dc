using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.MediaCenter.Guide;
using Microsoft.MediaCenter.Store;

namespace valtarix
{
    /// <summary>
    /// One tuned program on a source, keyed by frequency and program number, with the guide number
    /// and name shown to the user.
    /// </summary>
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
        /// <summary>
        /// Callers must set the guide number and name to empty strings, not null; null compares
        /// unequal to "" and would be formatted or returned as it is.
        /// </summary>
        protected String GetText()
        {
            if ((FGuideName != "") && (FGuideNumber != "")) return(String.Format("{0} {1}",FGuideNumber,FGuideName));
            if (FGuideNumber != "") return(FGuideNumber);
            if (FGuideName != "") return(FGuideName);
            return("UNKNOWN");
        }
        /// <summary>
        /// Builds a string key so ordinary string comparison gives the display order: favorites
        /// first, then numbered channels by major and minor number, then named ones, then the
        /// source name. Unparsed numbers sort after numbered ones.
        /// </summary>
        protected String GetSort()
        {
            // Numbers with leading zeros or a zero part, such as "05" or "7.0", do not match and
            // count as unnumbered. A part above 65535 makes Convert.ToUInt16 throw.
            UInt16 Major = 0;
            UInt16 Minor = 0;
            Match ChannelMatch1 = new Regex(@"^([1-9][0-9]*)\.([1-9][0-9]*)$").Match(FGuideNumber);
            if (ChannelMatch1.Success)
            {
                Major = Convert.ToUInt16(ChannelMatch1.Groups[1].ToString());
                Minor = Convert.ToUInt16(ChannelMatch1.Groups[2].ToString());
            }
            Match ChannelMatch2 = new Regex(@"^([1-9][0-9]*)$").Match(FGuideNumber);
            if (ChannelMatch2.Success)
            {
                Major = Convert.ToUInt16(ChannelMatch2.Groups[1].ToString());
                Minor = 0;
            }
            String X0;
            if (FFavorite == false)
            {
                X0 = "Z";
            }
            else
            {
                X0 = "F";
            }
            String X1;
            if (Major == 0)
            {
                X1 = "Z";
            }
            else
            {
                // Fixed-width padding makes the text order match the numeric order: 9.1 gives "N
                // 9       1", which sorts before 10.1.
                X1 = String.Format("N{0,8:D}{1,8:D}",Major,Minor);
            }
            String X2;
            if (FGuideName == "")
            {
                X2 = "Z";
            }
            else
            {
                X2 = String.Format("N{0}",FGuideName);
            }
            return(X0+X1+X2+FSourceName);
        }
    }
    public class TChannelPrograms : ArrayList
    {
        public TChannelPrograms()
        {}
        public String GetLineupPath()
        {
            // On systems without %PROGRAMDATA%, the variable stays unexpanded, no such folder
            // exists, and the all-users Application Data folder is used instead.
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
