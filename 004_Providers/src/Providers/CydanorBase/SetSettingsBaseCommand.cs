/*
 * Holds a session's current settings and their allowed values, and sends new settings to the
 * server in one or more request steps. Each run of Do sends one request built by MakeUrl.
 * ApplyResult checks the reply with ParseResult, raises m_Step and sets repeat until GetStepsCount
 * steps are done. After the last step the new values are copied into the manager's session
 * settings, a channel list refresh may be queued, and a channel of this provider that was current
 * at construction is selected again. An error reply stops the sequence without committing
 * anything.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Providers.CydanorBase
{
	/// <summary>
	/// Current setting values alongside the lists of values the user may choose from.
	/// </summary>
	public class SessionSettings
	{
        public TimeSpan m_TimeZone = TimeSpan.MinValue;
        public List<TimeSpan> m_TimeZoneValues = new List<TimeSpan>();
        public class Bitrate
        {
            public int m_Value;
            public string ID;
            public string Caption = "";
            /// <summary>
            /// For example, m_Value 1500 with Caption "HD" gives "1500 [HD]"; with no caption it
            /// gives "1500".
            /// </summary>
            public string GuiCaption
            {
                get
                {
                    if (!string.IsNullOrEmpty(Caption))
                    {
                        return string.Format("{0} [{1}]", m_Value, Caption);
                    }
                    return m_Value.ToString();
                }
            }
        }
        public class SourceServer
        {
            public string ID;
            public string Caption = "";
            public string Addr = "";
        }


        /// <summary>
        /// Returns the first list entry whose m_Value equals m_Bitrate, or null when none matches.
        /// </summary>
        public Bitrate CurrentBitrate
        {
            get
            {
                foreach (Bitrate br in m_Bitrates)
                {
                    if (br.m_Value == m_Bitrate)
                    {
                        return br;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// The current server is found by comparing Addr with m_SourceServer; the first match wins,
        /// and the result is null when none matches.
        /// </summary>
        public SourceServer CurrentSourceServer
        {
            get
            {
                foreach (SourceServer br in m_SourceServerValues)
                {
                    if (br.Addr == m_SourceServer)
                    {
                        return br;
                    }
                }
                return null;
            }
        }

        public List<Bitrate> m_Bitrates = new List<Bitrate>();
        public int m_Bitrate;

        public string m_SourceServer = "";
        public List<SourceServer> m_SourceServerValues = new List<SourceServer>();

        public List<int> m_HttpCachingValues = new List<int>();
        public int m_HttpCaching;

        /// <summary>
        /// Copies the current values and refills the bitrate and server lists with the same entry
        /// objects from ss; m_TimeZoneValues and m_HttpCachingValues are left untouched.
        /// </summary>
        public void SetSettingsFrom(SessionSettings ss)
        {
            this.m_Bitrate = ss.m_Bitrate;
            this.m_HttpCaching = ss.m_HttpCaching;
            m_SourceServer = ss.m_SourceServer;
            m_TimeZone = ss.m_TimeZone;

            m_Bitrates.Clear();
            m_Bitrates.AddRange(ss.m_Bitrates);

            m_SourceServerValues.Clear();
            m_SourceServerValues.AddRange(ss.m_SourceServerValues);
        }
	}

	internal class SetSettingsBaseCommand : ApiCommand
	{
		protected SessionSettings m_Settings;
		protected int m_Step;
	    /// <summary>
	    /// Channel to select again once the settings are applied; it stays empty when no channel
	    /// needs it.
	    /// </summary>
	    private BaseTypes.ChannelID m_ResetThisChannel = new BaseTypes.ChannelID();
	    private bool m_bUpdateListAfterSettings;
		
	    internal SetSettingsBaseCommand(ApiManagerBase manager, SessionSettings ss, bool bUpdateListAfterSettings)
			: base(manager)
		{
			m_Settings = ss;
		    m_bUpdateListAfterSettings = bUpdateListAfterSettings;
            // если в планере играет ТВ и мы ставим ссылку на другой сервер - то галимый vlc начинает загрузку всего плейлиста
		    m_ResetThisChannel.SetEmpty();
            // && binds tighter than ||, so the channel is remembered when its device ID matches
            // the TV provider (if one exists) or the VOD provider (if one exists); a channel of
            // any other provider leaves the ID empty.
            BaseTypes.Channel currCh = PEMain.st.BackApi.GetCurrentChannel();
            if (currCh != null)
            {
                if (this.ApiManagerBase.GetProviderType().GetTvProvider() != null && currCh.m_ID.m_DevID.Compare(this.ApiManagerBase.GetProviderType().GetTvProvider().GetDeviceID()) == 0 
                || this.ApiManagerBase.GetProviderType().GetVodProvider() != null && currCh.m_ID.m_DevID.Compare(this.ApiManagerBase.GetProviderType().GetVodProvider().GetDeviceID()) == 0)
                {
                    m_ResetThisChannel = currCh.m_ID;
                }
            }
		}

		/// <summary>
		/// With the default of 0, the first successful reply already finishes, because m_Step
		/// becomes 1.
		/// </summary>
		protected virtual int GetStepsCount() { return 0; }
		protected virtual string MakeUrl()
		{
			return "";
		}

		/// <summary>
		/// m_Step is protected so an overridden MakeUrl can vary the request from one step to the
		/// next.
		/// </summary>
		public override bool Do()
		{
			if (!ApiManagerBase.IsSessionReady)
			{
				ApiManagerBase.m_Log.WriteLine("SetSettingsCommand skiped. Session=0");
				OnError(ERROR_NOT_SESSION);
				return false;
			}

			string url = MakeUrl();
			ApiManagerBase.DownloadRouter(url, this);

			return true;
		}

		public override string GetCaption()
		{
			return "SetSettings";
		}

		public override bool ApplyResult(string text, out bool repeat)
		{
			base.ApplyResult(text, out repeat);

			if (CydanorBase.ApiManagerBase.bOfflineMode)
			{
				text = GetDebugXmlText();
			}
			else
			{
				SaveForDebug("SetSettings", text);
			}

		    // An error reply ends the command: the rejected settings are not committed, so the
		    // session keeps the values the server holds.
		    string err = ParseResult(text);
			if (!string.IsNullOrEmpty(err))
			{
				ApiManagerBase.m_Log.WriteLine("SetSettins: ERROR :" + err);
				return true;
			}


			// With GetStepsCount 3, the first two replies set repeat and the third commits,
			// because m_Step reaches 3.
			++m_Step;
			if (m_Step >= GetStepsCount())
			{
                // finish
				ApiManagerBase.m_Log.WriteLine("SetSettins: OK");
				// The settings are committed only here, after every step has succeeded.
				ApiManagerBase.m_SessionSettings.SetSettingsFrom(m_Settings);
                if (m_bUpdateListAfterSettings)
                {
                    ChannelListBaseCommand list = ApiManagerBase.MakeChannelListCommand();
                    List<JalmeTec.Task> l = new List<JalmeTec.Task>();
                    l.Add(new JalmeTec.CustomByProviderTask(list));
                    JalmeTec.TaskManager._m.AddTasks(l);
                }
			    // An empty ID means no channel of this provider was current when the command was
			    // built.
			    if (!m_ResetThisChannel.IsEmpty())
			    {
			        PEMain.st.BackApi.SetCurrentChannel(m_ResetThisChannel, true);
			    }
			}
			else
			{
                // repeat
				repeat = true;
			}

			return true;
		}


        /// <summary>
        /// The default returns null, meaning no error, so every reply counts as a success.
        /// </summary>
        protected virtual string ParseResult(string text)
        {
            return null;
        }
	}
}
