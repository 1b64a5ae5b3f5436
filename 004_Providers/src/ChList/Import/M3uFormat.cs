/*
 * Parses an M3U playlist line by line into channels. The header line fills the list's caption and
 * guide address. #EXTINF, #EXTGRP and #EXTVLCOPT lines are held until the next line that is not a
 * comment; that line is taken as the stream URL, and MakeChannel turns it into a channel.
 * GetAttribute and GetCaption pull attribute values and the caption out of the held #EXTINF line.
 * Each channel gets an increasing index and an IPTV ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BaseTypes;
using NoPCL;
using Tools;

namespace ChList.Import
{
    /// <summary>
    /// Reads M3U playlists (#EXTM3U, #EXTINF with its attributes, #EXTGRP, #EXTVLCOPT) into IPTV
    /// channels. HTTP headers of a stream are packed into its URL after a '|'.
    /// </summary>
    public class M3uFormat
    {
        public class M3uFileInfo
        {
            public string m_Caption = "";
            /// <summary>
            /// The guide (XMLTV) address the list names in its header, or "".
            /// </summary>
            public string m_XmlTvUrl = "";
            public List<Channel> m_Channels = new List<Channel>();
        }

        /// <summary>
        /// Value of name="value" (or name=value) in an #EXTM3U or #EXTINF line, or null.
        /// </summary>
        static string GetAttribute(string line, string name)
        {
            // Only the line is lowered, so the caller must pass name in lowercase. Because the
            // search needs a leading space, an attribute at the very start of the line is not
            // found.
            int i = CfgString.ToLower(line).IndexOf(" " + name + "=");
            if (i < 0)
                return null;
            // Skips the space, the name and '='. For example, in #EXTINF:-1 tvg-logo="a.png",X the
            // index moves to the opening quote, and the value read is a.png.
            i += name.Length + 2;
            if (i < line.Length && line[i] == '"')
            {
                int end = line.IndexOf('"', i + 1);
                // If the quote is never closed, the value is the rest of the line.
                return end < 0 ? line.Substring(i + 1) : line.Substring(i + 1, end - i - 1);
            }
            // An unquoted value ends at the next space or comma.
            int sp = line.IndexOfAny(new char[] { ' ', ',' }, i);
            return sp < 0 ? line.Substring(i) : line.Substring(i, sp - i);
        }

        /// <summary>
        /// The caption after the first comma that is not inside quotes.
        /// </summary>
        static string GetCaption(string line)
        {
            // Quotes switch this flag, so a comma inside a value such as group-title="A,B" is not
            // taken as the caption separator.
            bool quote = false;
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '"')
                    quote = !quote;
                else if (line[i] == ',' && !quote)
                    return line.Substring(i + 1).Trim();
            }
            // With no unquoted comma the caption is empty. MakeChannel then falls back to tvg-name
            // or the URL.
            return "";
        }

        public static M3uFileInfo Import(PclFile file, DeviceIDWT devID)
        {
            M3uFileInfo info = new M3uFileInfo();
            string[] lines = file.ReadAllLines();
            if (lines == null)
                return info;

            string extinf = null, group = null, userAgent = null, referer = null;
            ushort index = 0;
            foreach (string raw in lines)
            {
                // A byte-order mark at the start is removed, so #EXTM3U is still recognised on the
                // first line.
                string line = raw.TrimStart('\uFEFF').Trim();
                if (line.Length == 0)
                    continue;
                if (line.StartsWith("#EXTM3U"))
                {
                    // url-tvg wins over x-tvg-url. If the header has neither, the previous value
                    // stays.
                    info.m_XmlTvUrl = GetAttribute(line, "url-tvg") ?? GetAttribute(line, "x-tvg-url") ?? info.m_XmlTvUrl;
                    info.m_Caption = GetAttribute(line, "name") ?? info.m_Caption;
                }
                else if (line.StartsWith("#EXTINF"))
                    extinf = line;
                else if (line.StartsWith("#EXTGRP:"))
                    group = line.Substring(8).Trim();
                else if (line.StartsWith("#EXTVLCOPT:http-user-agent="))
                    userAgent = line.Substring(27);
                else if (line.StartsWith("#EXTVLCOPT:http-referrer="))
                    referer = line.Substring(25);
                else if (!line.StartsWith("#"))
                {
                    // A URL line with no #EXTINF before it produces no channel, but it still
                    // clears the held state.
                    if (extinf != null)
                    {
                        // group-title in #EXTINF wins over an #EXTGRP line.
                        string g = GetAttribute(extinf, "group-title") ?? group ?? "";
                        // index counts only the channels actually added, starting at 0. Because it
                        // is a ushort, it wraps to 0 after 65535.
                        info.m_Channels.Add(MakeChannel(extinf, line, g, userAgent, referer, devID, index++));
                    }
                    extinf = group = userAgent = referer = null;
                }
            }
            return info;
        }

        static Channel MakeChannel(string extinf, string url, string group, string userAgent, string referer, DeviceIDWT devID, ushort index)
        {
            Channel ch = new Channel();
            ch.m_Caption = GetCaption(extinf);
            if (ch.m_Caption.Length == 0)
                ch.m_Caption = GetAttribute(extinf, "tvg-name") ?? url;
            // For example, a user agent "VLC 3" gives url|User-Agent=VLC%203. A referrer is then
            // added after '&'.
            string headers = "";
            if (!string.IsNullOrEmpty(userAgent))
                headers += "User-Agent=" + Uri.EscapeDataString(userAgent);
            if (!string.IsNullOrEmpty(referer))
                headers += (headers.Length > 0 ? "&" : "") + "Referer=" + Uri.EscapeDataString(referer);
            ch.m_Url = headers.Length > 0 ? url + "|" + headers : url;
            ch.m_LogoUrl = GetAttribute(extinf, "tvg-logo");
            ch.m_NetworkName = group;
            ch.m_ProviderName = group;
            // The flag passed is false only when the radio attribute is exactly "true" in
            // lowercase.
            ItvFunctions.SetChannelFakeAudioVideoPids(ch, GetAttribute(extinf, "radio") != "true");
            ch.m_IndexInSourceList = index;
            // catchup-days wins over tvg-rec. A missing value, or one of 0 or less, leaves
            // catch-up off.
            int days = MyStrings.SafeToInt(GetAttribute(extinf, "catchup-days") ?? GetAttribute(extinf, "tvg-rec") ?? "0");
            if (days > 0)
            {
                ch.ArchiveRecordTime = TimeSpan.FromDays(days);
                ch.m_CatchupType = ECatchupType.Default;
                string source = GetAttribute(extinf, "catchup-source");
                if (!string.IsNullOrEmpty(source))
                {
                    ch.m_TextDescription = new ChannelDescription();
                    ch.m_TextDescription.m_CatchupSource = source;
                }
            }
            ch.m_ID.SetIptvID(devID.m_ID.All, ch.m_Caption, url, group, 0xABCD);
            // m_DevID is assigned after SetIptvID, so it ends up as devID.m_ID whatever that call
            // set.
            ch.m_ID.m_DevID = devID.m_ID;
            ch.m_TunerType = devID.m_TunerType;
            return ch;
        }
    }
}
