/*
 * Searches the Rodina cinema catalogue for a word and parses the reply into a list of VodFilm
 * entries. MakeUrl puts the session portal, the token and the escaped search line into the query.
 * ParseText walks row elements whose item children are keyed by a name attribute, fills one film
 * per row and keeps it if it received a film id. A message item or an exception makes the result
 * null with err set; unknown item names are only logged.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Providers.Devices;
using BaseTypes;
using VOD;

namespace Providers.RodinaTV
{
    internal class VodSearchCommand : Providers.OTTBase.VodSearchBaseCommand
    {
        /// <summary>
        /// line is the text to search for; proc is the callback that receives the films.
        /// </summary>
        internal VodSearchCommand(Providers.OTTBase.VodSourceBase.OnReceiveFilmsEventHandler proc
            , string line)
            : base(RodinaTVApiManager._m, proc, line)
        {
        }

        /// <summary>
        /// Asks for a search by word: key=word, with the search line as the value.
        /// </summary>
        protected override string MakeUrl()
        {
            // The search line is escaped, so spaces, '&' or '=' in it stay part of the value.
            return string.Format("{0}?token={1}&query=get_cinema_search_info&key=word&value={2}",
                ApiManagerBase.m_Session.m_Portal,
                ApiManagerBase.m_Session.m_Token,
                System.Uri.EscapeDataString(m_SearchLine));
        }

        protected override List<VodFilm> ParseText(string text, out string err)
        {
            List<VodFilm> Values = new List<VodFilm>();
            err = "";
            try
            {
                // Each film is tied to Rodina's VOD device ID; one object collects all items of a
                // row.
                VodFilm f = new VodFilm(VirtualDevID.g_RodinaVodDeviceID);
                using (StringReader sr = new StringReader(text))
                {
                    using (XmlReader reader = Tools.MyFileFunctions.CreateXmlReader(sr))
                    {
                        while (reader.Read())
                        {
                            switch (reader.NodeType)
                            {
                                case XmlNodeType.Element:
                                    switch (Tools.CfgString.ToLower(reader.Name))
                                    {
                                        case "item":
                                            if (reader.HasAttributes)
                                            {
                                                // Only the first attribute counts, and only when it
                                                // is called name; lowercasing makes the match
                                                // case-insensitive. Items without it are skipped.
                                                reader.MoveToAttribute(0);
                                                string name = "";
                                                if (Tools.CfgString.ToLower(reader.Name) == "name")
                                                {
                                                    name = Tools.CfgString.ToLower(reader.Value);
                                                }
                                                reader.MoveToElement();

                                                switch (name)
                                                {
                                                    case "title":
                                                        f.Caption = reader.ReadString();
                                                        break;
                                                    case "fid":
                                                        // The fid text becomes a film-type OttID, and that
                                                        // ID decides at the row end whether the film is
                                                        // kept.
                                                        f.ID = new OttID(EOttIdType.Film, reader.ReadString());
                                                        break;
                                                    case "year":
                                                        f.Year = Tools.MyStrings.SafeToInt(reader.ReadString());
                                                        break;
                                                    case "small_cover":
                                                        f.SmallCoverUrl = reader.ReadString();
                                                        break;
                                                    case "small_desc":
                                                        f.ShortDescription = reader.ReadString();
                                                        break;
                                                    case "message":
                                                        err = reader.ReadString();
                                                        ApiManagerBase.m_Log.WriteLine("Error in VodSearchCommand Xml parser :" + err);
                                                        break;
                                                    // Unknown fields are read and logged as "name =
                                                    // value", which also moves the reader past them.
                                                    default:
                                                        ApiManagerBase.m_Log.WriteLine(name + " = " + reader.ReadString());
                                                        break;
                                                }
                                            }
                                            break;
                                    }
                                    break;
                                case XmlNodeType.EndElement:
                                    switch (Tools.CfgString.ToLower(reader.Name))
                                    {
                                        case "row":
                                            // A row adds its film only when a fid has set the ID;
                                            // for example, fid 42 with a title and year 1999 gives
                                            // one film, and a row without fid adds nothing.
                                            if (!f.ID.IsEmpty)
                                            {
                                                Values.Add(f);
                                                f = new VodFilm(VirtualDevID.g_RodinaVodDeviceID);
                                            }
                                            break;
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch
            {
                err = "Crash in VodSearchCommand Xml parser";
                ApiManagerBase.m_Log.WriteLine(err);
            }

            // On any error, all films collected so far are dropped and null is returned.
            if (!string.IsNullOrEmpty(err))
            {
                return null;
            }

            return Values;
        }
    }
}
