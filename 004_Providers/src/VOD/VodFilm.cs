/*
 * Holds one video-on-demand film: its metadata, cover links and series of playable files. It can
 * build a description text from those fields, along with offsets that mark each label in that
 * text. A film can be turned into an engine Channel that carries its ID and the device it came
 * from. A static history shared by all films lets the same file ID be opened at most once per
 * twenty seconds.
 */
using BaseTypes;
using JalmeTec;
using ProvidersEngine;
using System;
using System.Collections.Generic;
using System.Text;

namespace VOD
{
    /// <summary>
    /// One part or season of a film, grouping its playable files under a caption.
    /// </summary>
    public class VodSeries
    {
        public string Caption;
        public List<VodFilmFile> Files = new List<VodFilmFile>();
    }

    public class VodFilm
    {
        /// <summary>
        /// The device the film came from. The instance GetAsEngineChannel overload uses it to build
        /// the channel ID and tuner type.
        /// </summary>
        DeviceIDWT m_DeviceID;
        public VodFilm(DeviceIDWT devID) { m_DeviceID = devID; }


        public OttID ID = OttID.Empty();
        public string Caption, OrigenalCaption;
        public string ShortDescription, LongDescription;


        public string Country;
        public string ImdbRate, KinoPoiskRate;
        public string MpaaRate;
        public string Director;
        public string Scenario;
        public string Actors;
        public string Studio;
        public string Awards;

        public string SmallCoverUrl;
        public string BigCoverUrl;


        public int Year;
        public bool bParentControl;

        public DateTime DateInProviderBase = DateTime.MinValue;
        public int Index;
        public List<VodGenre> Genres = new List<VodGenre>();
        public List<VodSeries> Series = new List<VodSeries>();

        /// <summary>
        /// Details count as loaded once a long description is present; the base part counts as
        /// loaded once a caption is present.
        /// </summary>
        public bool IsDetailsComplited { get { return !string.IsNullOrEmpty(LongDescription); } }
        public bool IsBasePartComplited { get { return !string.IsNullOrEmpty(Caption); } }
        /// <summary>
        /// Prefers the long description and falls back to the short one. Returns an empty string
        /// rather than null when neither exists.
        /// </summary>
        public string MaxDescription
        {
            get
            {
                if (!string.IsNullOrEmpty(LongDescription)) return LongDescription;
                if (ShortDescription != null) return ShortDescription;
                return "";
            }
        }
        /// <summary>
        /// Returns the only file when the film has exactly one series holding exactly one file; in
        /// every other case returns null.
        /// </summary>
        public VodFilmFile SingleFile
        {
            get
            {
                if ((Series.Count == 1) && (Series[0].Files.Count == 1)) return Series[0].Files[0];
                return null;
            }
        }



        /// <summary>
        /// Appends the label, a space, the value and a blank line, and records two ints in zones:
        /// the label's start offset and its length. Example: if result has length 30 and the label
        /// is five characters long, zones gets 30 then 5.
        /// </summary>
        private void AddString(ref string result, List<int> zones, string locName, string v)
        {
            int i = result.Length;
            zones.Add(i);
            zones.Add(locName.Length);
            result += (locName + " " + v + "\n\n");
        }


        /// <summary>
        /// Builds the text in this order: the caption, then the original caption if it is set and
        /// differs, then a comma-separated genre line, then a labelled line for each non-empty
        /// field. zones is cleared first and receives offset/length pairs for the labels only; the
        /// caption and genre lines add no entries.
        /// </summary>
        public string CollectAdditionDescriptionText(List<int> zones)
        {
            zones.Clear();

            string result = Caption + "\n";
            if (!string.IsNullOrEmpty(OrigenalCaption))
                if (Caption != OrigenalCaption)
                    result += OrigenalCaption + "\n";


            result += "\n";

            if (Genres.Count > 0)
            {
                // After the first genre this flag is true, so every genre except the first is
                // preceded by a comma.
                bool first = false;
                foreach (VodGenre g in Genres)
                {
                    if (first) result += ", ";
                    first = true;
                    result += g.Caption;
                }
                result += "\n\n";
            }

            // The series count is written only when there is more than one series and Year is
            // non-zero.
            if ((Series.Count > 1) && (Year != 0)) AddString(ref result, zones,
                PEMain.st.GetString(EStrings.Vod_Series), Series.Count.ToString());

            if (Year != 0) AddString(ref result, zones,
                PEMain.st.GetString(EStrings.Vod_Year), Year.ToString());

            if (!string.IsNullOrEmpty(Country)) AddString(ref result, zones,
                PEMain.st.GetString(EStrings.Vod_Country), Country);

            if (!string.IsNullOrEmpty(Director)) AddString(ref result, zones,
                PEMain.st.GetString(EStrings.Vod_Director), Director);

            if (!string.IsNullOrEmpty(Scenario)) AddString(ref result, zones,
                PEMain.st.GetString(EStrings.Vod_Scenario), Scenario);


            if (!string.IsNullOrEmpty(Actors)) AddString(ref result, zones,
                PEMain.st.GetString(EStrings.Vod_Actors), Actors);

            if (!string.IsNullOrEmpty(Awards)) AddString(ref result, zones,
                PEMain.st.GetString(EStrings.Vod_Awards), Awards);

            // These two labels are literal strings, not localized resources.
            if (!string.IsNullOrEmpty(ImdbRate)) AddString(ref result, zones,
                "IMBd:", ImdbRate);

            if (!string.IsNullOrEmpty(KinoPoiskRate)) AddString(ref result, zones,
                "КиноПоиск:", KinoPoiskRate);

            return result;
        }

        /// <summary>
        /// Parallel lists: index i in the times list holds the last accepted open of the ID at
        /// index i. Both are static and so shared by all films; entries are only added or refreshed
        /// here.
        /// </summary>
        static List<OttID> m_OpenHistory = new List<OttID>();
        static List<DateTime> m_OpenHistoryTimes = new List<DateTime>();
        /// <summary>
        /// A new ID is recorded and accepted. A known ID is accepted, with its time reset, only if
        /// more than 20 seconds have passed since its last accepted open; otherwise it is rejected
        /// and its time is left unchanged. Example: opens at t=0, t=5 and t=25 return true, false
        /// and true.
        /// </summary>
        public static bool CheckIDinHistory(OttID fileID)
        {
            for (int i = 0; i < m_OpenHistory.Count; i++)
            {
                if (m_OpenHistory[i].Compare(fileID) == 0)
                {
                    if ((DateTime.UtcNow - m_OpenHistoryTimes[i]) > TimeSpan.FromSeconds(20))
                    {
                        m_OpenHistoryTimes[i] = DateTime.UtcNow;
                        return true;
                    }
                    else return false;
                }
            }
            m_OpenHistoryTimes.Add(DateTime.UtcNow);
            m_OpenHistory.Add(fileID);
            return true;
        }

        public Channel GetAsEngineChannel(OttID ottID) { return GetAsEngineChannel(ottID, Caption, m_DeviceID); }
        /// <summary>
        /// Builds a channel with a delayed URL, audio/video PIDs set through
        /// SetChannelFakeAudioVideoPids and H.264 video. The ChannelID pairs the OTT ID with the
        /// device ID, and the tuner type is copied from the device.
        /// </summary>
        public static Channel GetAsEngineChannel(OttID ottID, string caption, DeviceIDWT devID)
        {
            Channel nCh = new Channel()
            {
                m_Caption = caption,
                m_Url = Channel.GetDelayedUrl()
            };
            Tools.ItvFunctions.SetChannelFakeAudioVideoPids(nCh, true);
            nCh.m_VideoFormat = EVideoFormatType.H_264;
            nCh.m_ID = new ChannelID(ottID, devID.m_ID);
            nCh.m_TunerType = devID.m_TunerType;
            return nCh;
        }
        /// <summary>
        /// Matches genres by ID through IsSame, not by reference.
        /// </summary>
        public bool InGenre(VodGenre genre)
        {
            foreach (VodGenre g in Genres)
                if (g.IsSame(genre)) return true;
            return false;
        }
    }

    public class VodFilmFile
    {
        public OttID ID;
        public string Format;
        public string Caption;
        public int Tag;
        /// <summary>
        /// Falls back to Format when Caption is null or empty.
        /// </summary>
        public string GetCaptionOrFormat()
        {
            if (!string.IsNullOrEmpty(Caption)) return Caption;
            return Format;
        }
    }
}
