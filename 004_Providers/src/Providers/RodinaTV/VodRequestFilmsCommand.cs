/*
 * Requests the film list of one genre, or of all genres, from the provider portal and builds a
 * list of VodFilm objects from the XML reply. MakeUrl asks for up to 10000 films from offset 0,
 * sorted by publication date. ParseText reads named item elements into the current film and adds
 * that film to the list at each closing row tag. The result is null when the server sends a
 * message or the parser throws.
 */
using System;
using System.IO;
using System.Xml;
using VOD;

namespace Providers.RodinaTV
{
    class VodRequestFilmsCommand : OTTBase.VodRequestFilmsBaseCommand
    {
        internal VodRequestFilmsCommand(OTTBase.VodSourceBase.OnReceiveFilmsEventHandler proc, VodGenre g) :
            base(RodinaTVApiManager._m, proc, g)
        {
        }

        protected override string MakeUrl()
        {
            // Keys and values are matching '|' lists. For genre 7 the query reads
            // key=offset|count|sort|num_genre&value=0|10000|pubdate|7; for the all-genres entry
            // the genre pair is left out.
            return string.Format("{0}?token={1}&query=get_cinema_films&key=offset|count|sort{2}&value=0|10000|pubdate{3}",
                ApiManagerBase.m_Session.m_Portal, ApiManagerBase.m_Session.m_Token, 
                (Genre.IsAll) ? "" : "|num_genre", (Genre.IsAll) ? "" : ("|" + Genre.ID));
        }

        protected override System.Collections.Generic.List<VodFilm> ParseText(string text, out string err)
        {
            // Index numbers the films in reply order, starting at 1.
            int index = 1;
            System.Collections.Generic.List<VodFilm> films = new System.Collections.Generic.List<VodFilm>();

            err = "";
            try
            {
                // Every film is created with the RodinaTV VOD virtual device id.
                VodFilm f = new VodFilm(Providers.Devices.VirtualDevID.g_RodinaVodDeviceID);
                using (StringReader sreader = new StringReader(text))
                using (XmlReader reader = Tools.MyFileFunctions.CreateXmlReader(sreader))
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            {
                                switch (Tools.CfgString.ToLower(reader.Name))
                                {
                                    case "item":
                                        {
                                            if (reader.HasAttributes)
                                            {
                                                // The first attribute must be name; its value picks
                                                // which film field receives the element text.
                                                reader.MoveToAttribute(0);
                                                string param = "";
                                                if (Tools.CfgString.ToLower(reader.Name) == "name")
                                                {
                                                    param = Tools.CfgString.ToLower(reader.Value);
                                                }
                                                reader.MoveToElement();
                                                switch (param)
                                                {
                                                    // Text fields pass through DecodeFromXml, year is
                                                    // converted with SafeToInt, and the ratings stay as
                                                    // text.
                                                    case "title":
                                                        f.Caption = OTTBase.ApiCommand.DecodeFromXml(reader.ReadString());
                                                        break;
                                                    case "fid":
                                                        f.ID = new BaseTypes.OttID(BaseTypes.EOttIdType.Film, reader.ReadString());
                                                        break;
                                                    case "year":
                                                        f.Year = Tools.MyStrings.SafeToInt(reader.ReadString());
                                                        break;

                                                    case "small_cover":
                                                        f.SmallCoverUrl = OTTBase.ApiCommand.DecodeFromXml(reader.ReadString());
                                                        break;

                                                    case "small_desc":
                                                        f.ShortDescription = OTTBase.ApiCommand.DecodeFromXml(reader.ReadString());
                                                        break;

                                                    case "imdb_rate":
                                                        f.ImdbRate = reader.ReadString();
                                                        break;

                                                    case "kp_rate":
                                                        f.KinoPoiskRate = reader.ReadString();
                                                        break;

                                                    // A message makes the whole result null after the
                                                    // loop, even if films were already collected.
                                                    case "message":
                                                        {
                                                            err = reader.ReadString();
                                                            ApiManagerBase.m_Log.WriteLine("Error in VodSearchCommand Xml parser :" + err);
                                                        }
                                                        break;

                                                    // Unknown item names are only logged with their
                                                    // text.
                                                    default:
                                                        ApiManagerBase.m_Log.WriteLine(param + " = " + reader.ReadString());
                                                        break;
                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                            break;
                        case XmlNodeType.EndElement:
                            {
                                switch (Tools.CfgString.ToLower(reader.Name))
                                {
                                    case "row":
                                        {
                                            // A row without a fid is not added and takes no index.
                                            // The same film object stays current, so its fields
                                            // carry into the next row.
                                            if (!f.ID.IsEmpty)
                                            {
                                                f.Index = index++;
                                                films.Add(f);
                                                // A new object is needed because the list keeps a
                                                // reference to the film just added.
                                                f = new VodFilm(Providers.Devices.VirtualDevID.g_RodinaVodDeviceID);
                                            }
                                        }
                                        break;
                                }
                            }
                            break;
                    }
                }
            }
            catch
            {
                // On an exception, the films read so far are discarded and null is returned.
                err = "Crash in VodSearchCommand Xml parser";
                ApiManagerBase.m_Log.WriteLine(err);
            }

            if (!string.IsNullOrEmpty(err))
            {
                return null;
            }
            return films;
        }
    }
}
