/*
 * Holds per-session state for an OTT provider API: a Session with its identifiers, token and UTC
 * expiry, and SessionSettings with the selected bitrate, HTTP caching, source server and time
 * zone, plus the lists of values each may take. The current bitrate and source server are found by
 * matching the selected value against those lists, so a selection missing from its list yields
 * null. SetSettingsFrom copies another settings object into this one and keeps this object's own
 * list instances.
 */
using System;
using System.Collections.Generic;
using BaseTypes;
using VOD;

namespace Providers.OTTBase
{
    //сессия, используется в IApiBase
    class Session
	{
		internal bool IsEmpty { get { return string.IsNullOrEmpty(m_SID); } }
		/// <summary>
		/// The session counts as expired once fewer than three seconds remain; with the default end
		/// of DateTime.MaxValue it never expires.
		/// </summary>
		internal bool IsTimeOut { get { return m_UtcEndOfSession < DateTime.UtcNow + TimeSpan.FromSeconds(3); } }

        internal string m_SID = "";
        internal string m_SidName = "";//sid_name
        internal string m_Portal = "";
        internal string m_Token = "";
        internal DateTime m_UtcEndOfSession = DateTime.MaxValue;
    }

    //информация об установленных сессионных настройках
    public class SessionSettings
    {
        //возвращает текущее состояние сессионного битрейта
        public Bitrate CurrentBitrate
        {
            get
            {
                // The first entry whose value equals m_Bitrate wins; with the default m_Bitrate of
                // 0 and no zero-valued entry, the result is null.
                foreach (Bitrate br in m_Bitrates)
                    if (br.m_Value == m_Bitrate)
                        return br;

                return null;
            }
        }

        public class Bitrate
        {
            public int m_Value = 0;
            public string ID;
            public string Caption = "";

            public string GuiCaption
            {
                get
                {
                    // For example, a value of 2500 with caption HD gives "2500 [HD]", and an empty
                    // caption gives just "2500".
                    if (string.IsNullOrEmpty(Caption))
                        return "" + m_Value;

                    return string.Format("{0} [{1}]", m_Value, Caption);
                }
            }
        }

        public int m_Bitrate = 0;
        public int m_HttpCaching = 0;
        public List<Bitrate> m_Bitrates = new List<Bitrate>();

        //возвращает текущее состояние сессионного источника трафика
        public SourceServer CurrentSourceServer
        {
            get 
            { 
                // Matching is by address, not by ID; the first match wins.
                foreach (SourceServer ss in m_SourceServerValues)
                    if (ss.Addr == m_SourceServer)
                        return ss;

                return null;
            }
        }

        public class SourceServer
        {
            public string ID;
            public string Caption = "";
            public string Addr = "";
        }

        public string m_SourceServer = "";
        public List<SourceServer> m_SourceServerValues = new List<SourceServer>();
        public List<int> m_HttpCachingValues = new List<int>();

        public TimeSpan m_TimeZone = TimeSpan.MinValue;

        public List<TimeSpan> m_TimeZoneValues = new List<TimeSpan>();

        public void SetSettingsFrom(SessionSettings ss)
        {
            m_Bitrate = ss.m_Bitrate;
            m_HttpCaching = ss.m_HttpCaching;
            m_SourceServer = ss.m_SourceServer;
            m_TimeZone = ss.m_TimeZone;

            // The lists are cleared and refilled rather than reassigned, so anyone holding these
            // list references sees the new contents; the element objects are shared with ss, not
            // copied.
            m_Bitrates.Clear();
            m_Bitrates.AddRange(ss.m_Bitrates);
            m_SourceServerValues.Clear();
            m_SourceServerValues.AddRange(ss.m_SourceServerValues);
            m_HttpCachingValues.Clear();
            m_HttpCachingValues.AddRange(ss.m_HttpCachingValues);
            m_TimeZoneValues.Clear();
            m_TimeZoneValues.AddRange(ss.m_TimeZoneValues);

        }
    }
}
