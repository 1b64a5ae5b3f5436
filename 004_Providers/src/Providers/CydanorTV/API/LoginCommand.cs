/*
 * Logs in: MakeUrl sends the escaped login and password together with a fixed soft id. ParseResult
 * turns the XML reply into a Session holding the sid value (m_SID) and the name of its URL
 * parameter (m_SidName); the other commands here append that pair to their URLs. The same reply
 * text is then parsed a second time for settings, which are applied to the manager before the
 * Session is returned.
 */
using System;
using System.IO;
using System.Xml;
using Providers.CydanorTV;
using Providers.OTTBase;
using Tools;

namespace Providers.CydanorTV.API
{
    internal class LoginCommand : LoginBaseCommand
    {
        const string AppID = "YOUR_SOFT_ID";
        internal LoginCommand(ApiManagerBase manager)
            : base(manager)
        {
        }
        protected override string MakeUrl()
        {
            // Login and password go through EscapeDataString, so characters such as & or = in them
            // cannot split the query.
            return string.Format("{0}/login?login={1}&pass={2}&device=all&settings=all&softid={3}",
                                ApiManagerBase.GetProviderType().ApiServerUrl, Uri.EscapeDataString(ApiManagerBase.GetLogin()), Uri.EscapeDataString(ApiManagerBase.GetPassword()), AppID);
        }

        protected override string GetDebugXmlText()
        {
            return "";
        }

        /// <summary>
        /// Virtual so a subclass can change how error text is taken from the reply. By default it
        /// forwards to ApiManager's helper, which needs ApiManagerBase to be an ApiManager.
        /// </summary>
        protected virtual string ErrorXmlHelper(XmlReader reader)
        {
            return ((ApiManager)ApiManagerBase).ErrorXmlHelper(reader);
        }

        protected override Session ParseResult(string text, out string err)
        {
            // A null or empty reply gives no Session and a generic error text.
            if (string.IsNullOrEmpty(text))
            {
                err = "Error!";
                return null;
            }
            err = "";
            Session res = new Session();
            try
            {
                using (StringReader sr = new StringReader(text))
                using (XmlReader reader = MyFileFunctions.CreateXmlReader(sr))
                {
                    while (reader.Read())
                    {
                        if (reader.IsStartElement())
                        {
                            string name = CfgString.ToLower(reader.Name);
                            switch (name)
                            {
                                case "sid":
                                    res.m_SID = reader.ReadString();
                                    break;
                                case "sid_name":
                                    res.m_SidName = reader.ReadString();
                                    break;
                                case "error":
                                    // An error element fills err, but parsing goes on and the
                                    // Session is still returned.
                                    err = ErrorXmlHelper(reader);
                                    break;
                            }
                        }
                    }
                }
                // XmlReader is forward-only and the first loop used it up, so ParseSettingsXml
                // needs a new reader over the same text.
                using (StringReader sr = new StringReader(text))
                using (XmlReader reader = MyFileFunctions.CreateXmlReader(sr))
                {
                    string sres = "";
                    SessionSettings ss = GetSettingsCommand.ParseSettingsXml(reader, out sres, (ApiManager)ApiManagerBase, null);
                    // Settings are applied only when the parser returned some; sres is not
                    // examined.
                    if (ss != null)
                    {
                        ApiManagerBase.ApplySettings(ss);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception discards the partly filled Session and returns null, with the
                // exception text written to the log.
                err = "Crash in LoginCommand Xml parser";
                ApiManagerBase.m_Log.WriteLine("Crash in LoginCommand Xml parser " + ex.ToString());
                return null;
            }
            return res;
        }
    }
}
