/*
 * Builds the settings request and parses the server's settings XML into a SessionSettings. MakeUrl
 * forms a get_settings URL from the provider's API server and the current session id. ParseText
 * wraps the reply in readers and hands it to the static ParseSettingsXml, which LoginCommand also
 * reuses on the login reply. ParseSettingsXml walks the nodes once and tracks a nesting level, so
 * an item, id or title is only taken as a media server field inside the media_servers list.
 */
using System.IO;
using System.Xml;

using Providers.OTTBase;
using Tools;
using System;

namespace Providers.SyneNia.API
{
    class GetSettingsCommand : GetSettingsBaseCommand
    {
        internal GetSettingsCommand(ApiManagerBase m, OTTBaseProvider.OnReceiveSettinsEventHandler proc)
            : base(m, proc)
        { }

        /// <summary>
        /// Records which list the reader is inside, so that generic element names such as item, id
        /// and title are read by context.
        /// </summary>
        enum ELevel
        {
            none,
            timeshift,
            http_caching,
            stream_server,
            stream_server_item,
            bitrate,
        }
		protected override string MakeUrl()
		{
			return String.Format ("{0}/get_settings?sid={1}",
				ApiManagerBase.GetProviderType().ApiServerUrl,
				ApiManagerBase.m_Session.m_SID);
		}

		protected override SessionSettings ParseText( string text, out string err )
        {
		    SessionSettings res = null;
			err = "";
		    try
		    {
				using (StringReader sr = new StringReader(text))
		        {
						using (XmlReader reader = MyFileFunctions.CreateXmlReader (sr))
					{
							// Passes the manager's current settings, so values the reply does not
							// mention are kept; any exception gives null and a generic error text.
							res = ParseSettingsXml (reader, out err, (ApiManager)ApiManagerBase, ApiManagerBase.m_SessionSettings);
		            }
		        }
		    }
		    catch
		    {
				err = "Crash in parser!!!";
				ApiManagerBase.m_Log.WriteLine ("Crash in GetUrlCommand Xml parser");
		    }

		    return res;
        }

		internal static SessionSettings ParseSettingsXml( XmlReader reader, out string err, ApiManager m, SessionSettings oldSettings)
		{
			err = "";
			ELevel currentLevel = ELevel.none;
			SessionSettings.SourceServer srv = new SessionSettings.SourceServer();
			SessionSettings.Bitrate bitRate = new SessionSettings.Bitrate();
			// A given oldSettings is updated in place and returned, so the caller's object changes
			// even if an error element aborts later.
			SessionSettings ss = oldSettings == null ? new SessionSettings () : oldSettings;

			while (reader.Read ())
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					string name = CfgString.ToLower (reader.Name);
					// A name element's text replaces the element name, so
					// <name>media_servers</name> is handled like a media_servers element.
					if( name == "name" ) {
						name = reader.ReadString();
					}
					switch (name)
					{
					case "error":
						err = m.ErrorXmlHelper (reader);
						// An error element ends the walk with null, but writes already made to ss
						// stay.
						return null;
					case "media_servers":
						// The old server list is cleared when the new one starts, so an error reply keeps it.
						ss.m_SourceServerValues.Clear ();
						currentLevel = ELevel.stream_server;
						break;
					case "media_server_id":
						ss.m_SourceServer = reader.ReadString ();
						break;
					case "title":
						if (currentLevel == ELevel.stream_server_item)
							srv.Caption = reader.ReadString ();
						break;
					case "item":
						switch (currentLevel)
						{
						case ELevel.timeshift:
							ss.m_TimeZoneValues.Add(TimeSpan.FromHours(MyStrings.SafeToInt (reader.ReadString ())));
							break;
						case ELevel.http_caching:
							ss.m_HttpCachingValues.Add(MyStrings.SafeToInt (reader.ReadString ()));
							break;
						case ELevel.stream_server:
							// The first item under media_servers moves to item level, which lasts
							// until media_servers closes, so every later item also collects its
							// title and id.
							currentLevel = ELevel.stream_server_item;
							break;
						}
						break;
					case "id":
						if (currentLevel == ELevel.stream_server_item)
						{
							srv.ID = reader.ReadString ();
							// The server id doubles as its address.
							srv.Addr = srv.ID;
						}
						break;
					}
					break;
				case XmlNodeType.EndElement:
					switch(CfgString.ToLower (reader.Name))
					{
					case "media_servers":
						currentLevel = ELevel.none;
						break;
					case "item":
						switch (currentLevel)
						{
						case ELevel.stream_server_item:
							// Closing an item stores the collected server and starts a fresh one,
							// so fields cannot carry into the next entry.
							ss.m_SourceServerValues.Add (srv);
							srv = new SessionSettings.SourceServer();
							break;
						case ELevel.bitrate:
							if (!string.IsNullOrEmpty (bitRate.ID))
							{
                                ss.m_Bitrates.Add(bitRate);
								bitRate = new SessionSettings.Bitrate();
							}
							break;
						}
						break;
					}
					break;
				}
			}
			return ss;
		}
    }
}
