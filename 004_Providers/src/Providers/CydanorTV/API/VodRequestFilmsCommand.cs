/*
 * Requests the film list for one genre, or for every known genre at once, and parses the reply
 * into VodFilm objects. ParseText tracks three levels: a top-level item is a film, and an item
 * inside it is a nested block whose ids and names are skipped. A film is finished when its item
 * closes and is kept only if it got an id. Descriptive fields go through the details command's
 * ParseCommonFields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Providers.CydanorTV;
using Providers.OTTBase;
using VOD;
using Providers.Devices;
using Tools;

namespace Providers.CydanorTV.API
{
    internal class VodRequestFilmsCommand : VodRequestFilmsBaseCommand
    {
        /// <summary>
        /// Root is outside any film, Channel inside a film's item, and Params inside an item nested
        /// in it.
        /// </summary>
        enum ELevel { Root, Channel, Params}

        internal VodRequestFilmsCommand(ApiManagerBase manager, VodSourceBase.OnReceiveFilmsEventHandler proc, VodGenre g)
            : base(manager, proc, g)
        {
        }

        protected override string MakeUrl()
        {
            string genres = "";
            // For the all-genres entry, the IDs of every genre from the VOD source are joined with
            // |; for example, genres 3 and 7 give genre=3|7. Otherwise only this genre's ID is
            // sent.
            if (Genre.IsAll)
            {
                foreach (VodGenre g in ApiManagerBase.ProviderExtApi_GetVodSource().IVodSource_GetGenres())
                {
                    if (genres != "")
                        genres += "|";
                    genres += g.ID;
                }
            }
            else
                genres = Genre.ID;
            // type=last and nums=10000 are sent with every list request.
            return string.Format("{0}/vod_list?&{1}={2}&type=last&genre={3}&nums={4}",
                                ApiManagerBase.GetProviderType().ApiServerUrl,
                                ApiManagerBase.m_Session.m_SidName, ApiManagerBase.m_Session.m_SID,
                                genres, 10000);
        }

        protected override List<VodFilm> ParseText(string text, out string err)
        {
            List<VodFilm> res = new List<VodFilm>();
            err = "";
            ELevel level = ELevel.Root;
            try
            {
                // Every film is created with the same VOD device id from VirtualDevID; a new
                // object replaces it after each finished film.
                VodFilm film = new VodFilm(VirtualDevID.g_CydanorVodDeviceID);
                using (StringReader sr = new StringReader(text))
                using (XmlReader reader = MyFileFunctions.CreateXmlReader(sr))
                {
                    while (reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                {
                                    string name = CfgString.ToLower(reader.Name);
                                    switch (name)
                                    {
                                        // An item opens a film at Root and a nested block at
                                        // Channel; at Params a further item leaves the level
                                        // unchanged.
                                        case "item":
                                            switch (level)
                                            {
                                                case ELevel.Root:
                                                    level = ELevel.Channel;
                                                    break;
                                                case ELevel.Channel:
                                                    level = ELevel.Params;
                                                    break;
                                            }
                                            break;
                                        case "id":
                                            // Only the id at film level is the film's; ids in
                                            // nested items are skipped.
                                            if (level == ELevel.Channel)
                                                film.ID = new BaseTypes.OttID(BaseTypes.EOttIdType.Film, reader.ReadString());
                                            break;
                                        case "name":
                                            // A name at film level is the caption; names in nested
                                            // items are skipped, like ids.
                                            if(level == ELevel.Channel)
                                                film.Caption = ApiCommand.DecodeFromXml(reader.ReadString());
                                            break;
                                        case "error":
                                            err = ((ApiManager)ApiManagerBase).ErrorXmlHelper(reader);
                                            break;
                                        default:
                                            // Every other element, nested or not, goes to
                                            // ParseCommonFields and lands on the current film.
                                            VodRequestFilmDetailsCommand.ParseCommonFields(ApiManagerBase, film, reader);
                                            break;
                                    }
                                }
                                break;
                            case XmlNodeType.EndElement:
                                string tName = CfgString.ToLower(reader.Name);
                                if (tName == "item")
                                {
                                    switch (level)
                                    {
                                        case ELevel.Channel:
                                            // A film whose id never arrived is dropped. The object
                                            // is replaced either way, so no fields carry over to
                                            // the next film.
                                            if (!film.ID.IsEmpty)
                                                res.Add(film);
                                            film = new VodFilm(VirtualDevID.g_CydanorVodDeviceID);
                                            level = ELevel.Root;
                                            break;
                                        case ELevel.Params:
                                            level = ELevel.Channel;
                                            break;
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            catch
            {
                err = "Crash in VodSearchCommand Xml parser";
                ApiManagerBase.m_Log.WriteLine(err);
            }
            // A parser crash or an error reply discards the films already collected and returns
            // null.
            if (!string.IsNullOrEmpty(err))
                return null;
            return res;
        }
    }
}
