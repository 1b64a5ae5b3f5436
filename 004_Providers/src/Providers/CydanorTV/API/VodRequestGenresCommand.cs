/*
 * Requests the service's film genres and turns the XML reply into VodGenre objects. MakeUrl builds
 * the address from the provider type's API server and the session's sid name and value. ParseText
 * walks the reply one start element at a time: each item element starts a new genre, and the id
 * and name elements after it fill that newest genre. An error element or a parser exception makes
 * the whole result null, with err holding the reason.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Providers.OTTBase;
using VOD;
using Tools;

namespace Providers.CydanorTV.API
{
    /// <summary>
    /// The film genres: {api}/vod_genres?{sid_name}={sid}, a reply of items with id and name.
    /// </summary>
    internal class VodRequestGenresCommand : VodRequestGenresBaseCommand
    {
        internal VodRequestGenresCommand(ApiManagerBase manager, OnReceiveGenresEventHandler proc)
            : base(manager, proc)
        {
        }

        protected override string MakeUrl()
        {
            // With SidName S and SID 42 the address is {server}/vod_genres?S=42.
            return string.Format("{0}/vod_genres?{1}={2}", ApiManagerBase.GetProviderType().ApiServerUrl,
                ApiManagerBase.m_Session.m_SidName, ApiManagerBase.m_Session.m_SID);
        }

        protected override List<VodGenre> ParseText(string text, out string err)
        {
            List<VodGenre> res = new List<VodGenre>();
            err = "";
            try
            {
                // g is the genre being filled; an id or name that comes before the first item is
                // dropped because g is still null.
                VodGenre g = null;
                using (StringReader sr = new StringReader(text))
                using (XmlReader reader = MyFileFunctions.CreateXmlReader(sr))
                {
                    while (reader.Read())
                    {
                        if (!reader.IsStartElement())
                            continue;
                        // Element names pass through CfgString.ToLower first, which is why the
                        // cases below are written in lower case.
                        switch (CfgString.ToLower(reader.Name))
                        {
                            case "item":
                                // The genre is added at once with empty fields, so an item without
                                // an id or name stays empty and is filtered out at the end.
                                g = new VodGenre("", "");
                                res.Add(g);
                                break;
                            case "id":
                                if (g != null)
                                    g.ID = reader.ReadString();
                                break;
                            case "name":
                                if (g != null)
                                    g.Caption = ApiCommand.DecodeFromXml(reader.ReadString());
                                break;
                            case "error":
                                // Parsing goes on after an error element, but a non-empty text
                                // from ErrorXmlHelper makes the method return null.
                                err = ((ApiManager)ApiManagerBase).ErrorXmlHelper(reader);
                                break;
                        }
                    }
                }
            }
            catch
            {
                // Any exception, malformed XML included, replaces err with this fixed message,
                // which is also logged.
                err = "Crash in VodRequestGenresCommand Xml parser";
                ApiManagerBase.m_Log.WriteLine(err);
            }
            // An error discards the genres read so far, so the caller gets null rather than a
            // partial list.
            if (!string.IsNullOrEmpty(err))
                return null;
            // Only genres that are not IsEmpty are returned.
            return res.FindAll(g => !g.IsEmpty);
        }
    }
}
