/*
 * Sends changed stream settings, the source server and the bitrate, to the provider portal and
 * reports whether the server refused them. The Need* checks compare the requested settings in
 * m_Settings with the values in the manager's session settings. The constructor uses these checks
 * to report whether an update is needed, and MakeUrl sends only the changed settings. ParseResult
 * rolls the requested values back when the server replies with a message.
 */
using System;
using System.IO;
using System.Xml;

namespace Providers.RodinaTV
{
    class SetSettingsCommand : OTTBase.SetSettingsBaseCommand
    {
        /// <summary>
        /// True only when a server is selected and it differs from the one in the current session
        /// settings.
        /// </summary>
        protected bool NeedUpdateSourceSercer()
        {
            return (m_Settings.CurrentSourceServer != null && ApiManagerBase.m_SessionSettings.m_SourceServer != m_Settings.m_SourceServer);
        }

        protected bool NeedUpdateBitrate()
        {
            return (m_Settings.CurrentBitrate != null && ApiManagerBase.m_SessionSettings.m_Bitrate != m_Settings.m_Bitrate);
        }
        
        /// <summary>
        /// True when caching values exist and the chosen caching differs from the session's.
        /// </summary>
        protected bool NeedUpdateCache()
        {
            return (m_Settings.m_HttpCachingValues != null && ApiManagerBase.m_SessionSettings.m_HttpCaching != m_Settings.m_HttpCaching);
        }


        internal SetSettingsCommand(OTTBase.SessionSettings ss,out bool needUdate, bool bUpdateListAfterSettings) :
            base(RodinaTVApiManager._m, ss, bUpdateListAfterSettings)
        {
            // needUdate reflects only the server and bitrate checks, the two settings MakeUrl
            // sends.
            needUdate = NeedUpdateBitrate() || NeedUpdateSourceSercer();
        }
 
        protected override string MakeUrl()
        {
            string keys = "";
            string values = "";

            // Changed settings become parallel key and value lists joined by '|'. If both change,
            // the query ends key=dc|bitrate&value=<server id>|<bitrate id>; if neither changes,
            // both lists stay empty.
            if (NeedUpdateSourceSercer())
            {
                keys = "dc";
                values = m_Settings.CurrentSourceServer.ID;
            }

            if (NeedUpdateBitrate())
            {
                if (keys != "")
                {
                    keys += "|";
                    values += "|";
                }
                
                keys += "bitrate";
                values += m_Settings.CurrentBitrate.ID;
            }

            return string.Format("{0}?token={1}&query=set_settings&key={2}&value={3}",
                ApiManagerBase.m_Session.m_Portal,
                ApiManagerBase.m_Session.m_Token,
                keys,
                values);
        }

        protected override string ParseResult(string text)
        {
            string message = null;
            try
            {
                using (StringReader sreader = new StringReader(text))
                using (XmlReader reader = Tools.MyFileFunctions.CreateXmlReader(sreader))
                while (reader.Read())
                {
                    // Unlike the other parsers, this one counts any element named message, at any
                    // depth and without a name attribute.
                    if (reader.IsStartElement())
                    {
                        string param = Tools.CfgString.ToLower(reader.Name);
                        if (param == "message")
                        {
                            message = reader.ReadString();
                            ApiManagerBase.m_Log.WriteLine(message);
                        }
                    }
                }
            }
            catch
            {
                message = "Crash in parser!!!";
                ApiManagerBase.m_Log.WriteLine(message);
            }

            // On a message or a crash, the requested bitrate and server are reset to the session's
            // current values so that m_Settings matches what the server still uses. A null return
            // means success.
            if (!string.IsNullOrEmpty(message))
            {
                m_Settings.m_Bitrate = ApiManagerBase.m_SessionSettings.m_Bitrate;
                m_Settings.m_SourceServer = ApiManagerBase.m_SessionSettings.m_SourceServer;
            }

            return message;
        }
    }
}
