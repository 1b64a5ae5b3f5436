/*
 * Fetches the full settings list for the current session from the API server and turns the XML
 * reply into a SessionSettings object. MakeUrl builds the request from the provider's server URL
 * and the session id. ParseText wraps the reply text in an XML reader and hands it to
 * ParseSettingsXml, which walks the nodes once, filling current values and lists of choices. Any
 * exception while parsing is swallowed: the result is then null and err holds a fixed message.
 */
using System;
using System.IO;
using System.Xml;
using Providers.OTTBase;

namespace Providers.CydanorTV.API
{
    internal class GetSettingsCommand : GetSettingsBaseCommand
    {
        internal GetSettingsCommand(ApiManagerBase m, OTTBaseProvider.OnReceiveSettinsEventHandler proc)
            : base(m, proc)
        {
        }

        /// <summary>
        /// The session id is sent as a query parameter whose name also comes from the session,
        /// giving "&lt;server&gt;/settings?var=all&amp;&lt;sid name&gt;=&lt;sid&gt;".
        /// </summary>
        protected override string MakeUrl()
        {
            return string.Format("{0}/settings?var=all&{1}={2}",
                ApiManagerBase.GetProviderType().ApiServerUrl,
                ApiManagerBase.m_Session.m_SidName,
                ApiManagerBase.m_Session.m_SID);
        }

        /// <summary>
        /// A null result comes back in two cases: the parser met an error element (err holds the
        /// server message) or the parser threw (err holds the fixed crash text).
        /// </summary>
        protected override SessionSettings ParseText(string text, out string err)
        {
            SessionSettings res = null;
            err = "";

            try
            {
                using (StringReader sr = new StringReader(text))
                {
                    using (XmlReader reader = Tools.MyFileFunctions.CreateXmlReader(sr))
                    {
                        res = ParseSettingsXml(reader, out err, (ApiManager)ApiManagerBase, ApiManagerBase.m_SessionSettings);
                    }
                }
            }
            catch
            {
                // Any exception lands here, malformed XML included; res stays null.
                err = "Crash in parser!!!";
                ApiManagerBase.m_Log.WriteLine("Crash in GetUrlCommand Xml parser");
            }

            return res;
        }


        /// <summary>
        /// Tracks which settings block the parser is inside, so generic child tags such as value,
        /// item, val or title reach the right field; stream_server_item means the parser is inside
        /// one server entry of the stream_server list.
        /// </summary>
        private enum ELevel
        {
            none = 0,
            timeshift,
            http_caching,
            stream_server,
            stream_server_item,
            bitrate
        }

        /// <summary>
        /// Single forward pass: a block tag sets level, child tags read their text into the field
        /// for that level, and end tags either reset level or commit a finished list entry. ssrv
        /// and bit each collect one list entry and are swapped for fresh objects once added.
        /// </summary>
        internal static SessionSettings ParseSettingsXml(XmlReader reader, out string err, ApiManager m, SessionSettings oldSettings)
        {
            err = "";
            ELevel level = ELevel.none;
            SessionSettings.SourceServer ssrv = new SessionSettings.SourceServer();
            SessionSettings.Bitrate bit = new SessionSettings.Bitrate();
            SessionSettings Values = new SessionSettings();

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // An element called name is switched on by its text, so
                        // <name>timeshift</name> enters the timeshift block just as a <timeshift>
                        // element would. ReadString leaves the reader on that element's end tag,
                        // and the next Read steps past it, so the loop never sees that end tag.
                        string name = Tools.CfgString.ToLower(reader.Name);
                        if (name == "name") name = reader.ReadString();
                        switch (name)
                        {
                            case "error":
                                // ErrorXmlHelper reads on to the end of the document, so nothing
                                // after the error element is parsed.
                                err = m.ErrorXmlHelper(reader);
                                return null;
                            case "timeshift":
                                level = ELevel.timeshift;
                                break;
                            case "stream_server":
                                level = ELevel.stream_server;
                                break;
                            case "http_caching":
                                level = ELevel.http_caching;
                                break;
                            case "bitrate":
                                level = ELevel.bitrate;
                                break;
                            case "value":
                                switch (level)
                                {
                                    case ELevel.timeshift:
                                        // The value is in whole hours; for example, "3" becomes a
                                        // three-hour TimeSpan.
                                        Values.m_TimeZone = TimeSpan.FromHours(Tools.MyStrings.SafeToInt(reader.ReadString()));
                                        break;
                                    case ELevel.stream_server:
                                        Values.m_SourceServer = reader.ReadString();
                                        break;
                                    case ELevel.bitrate:
                                        Values.m_Bitrate = Tools.MyStrings.SafeToInt(reader.ReadString());
                                        break;
                                    case ELevel.http_caching:
                                        Values.m_HttpCaching = Tools.MyStrings.SafeToInt(reader.ReadString());
                                        break;
                                }
                                break;
                            case "val":
                                if (level == ELevel.bitrate)
                                {
                                    // The bitrate number doubles as its ID; for example, val 1500
                                    // gives ID "1500".
                                    bit.m_Value = Tools.MyStrings.SafeToInt(reader.ReadString());
                                    bit.ID = bit.m_Value.ToString();
                                }
                                break;
                            case "title":
                                if (level == ELevel.bitrate)
                                {
                                    bit.Caption = reader.ReadString();
                                }
                                break;
                            case "item":
                                switch (level)
                                {
                                    case ELevel.timeshift:
                                        // Timeshift and http_caching items carry their value as
                                        // text. Reading it also consumes the item's end tag, so
                                        // these items never reach the EndElement branch.
                                        Values.m_TimeZoneValues.Add(TimeSpan.FromHours(Tools.MyStrings.SafeToInt(reader.ReadString())));
                                        break;
                                    case ELevel.stream_server:
                                        // A server item has child elements (ip, descr), so its
                                        // text is not read here. The level change lets those
                                        // children and the item's end tag be recognised. Level
                                        // stays stream_server_item across later items until a
                                        // stream_server end tag resets it.
                                        level = ELevel.stream_server_item;
                                        break;
                                    case ELevel.http_caching:
                                        Values.m_HttpCachingValues.Add(Tools.MyStrings.SafeToInt(reader.ReadString()));
                                        break;
                                }
                                break;
                            case "ip":
                                if (level == ELevel.stream_server_item)
                                {
                                    ssrv.Addr = reader.ReadString();
                                }
                                break;
                            case "descr":
                                if (level == ELevel.stream_server_item)
                                {
                                    ssrv.Caption = reader.ReadString();
                                }
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        switch (Tools.CfgString.ToLower(reader.Name))
                        {
                            case "timeshift":
                            case "stream_server":
                            case "http_caching":
                            case "bitrate":
                                // Closing any of the four blocks returns to none, so value and
                                // item tags outside a block are ignored.
                                level = ELevel.none;
                                break;
                            case "item":
                                switch (level)
                                {
                                    // Commits the server entry built from ip and descr, then
                                    // starts a fresh object so the next entry is not the same
                                    // instance.
                                    case ELevel.stream_server_item:
                                        Values.m_SourceServerValues.Add(ssrv);
                                        ssrv = new SessionSettings.SourceServer();
                                        break;
                                    case ELevel.bitrate:
                                        // A bitrate item that had no val has an empty ID and is
                                        // skipped.
                                        if (!string.IsNullOrEmpty(bit.ID))
                                        {
                                            Values.m_Bitrates.Add(bit);
                                            bit = new SessionSettings.Bitrate();
                                        }
                                        break;
                                }
                                break;
                        }
                        break;
                }

            }

            return Values;
        }
    }
}
