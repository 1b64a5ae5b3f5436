/*
 * Requests the cinema genre list from the Rodina portal and parses the reply into VodGenre
 * objects. The reply holds row elements whose item children are told apart by a name attribute.
 * One genre is collected per row and kept only if it got a number. A message item or a parser
 * exception turns the whole result into null with err set.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using VOD;

namespace Providers.RodinaTV
{
    internal class VodRequestGenresCommand : Providers.OTTBase.VodRequestGenresBaseCommand
    {
        internal VodRequestGenresCommand(Providers.OTTBase.VodRequestGenresBaseCommand.OnReceiveGenresEventHandler proc)
            : base(Providers.RodinaTV.RodinaTVApiManager._m, proc)
        {
        }

        /// <summary>
        /// Portal and token come from the session; portal P and token T give
        /// "P?token=T&amp;query=get_cinema_genres".
        /// </summary>
        protected override string MakeUrl()
        {
            return string.Format("{0}?token={1}&query=get_cinema_genres",
                ApiManagerBase.m_Session.m_Portal,
                ApiManagerBase.m_Session.m_Token);
        }

        protected override List<VodGenre> ParseText(string text, out string err)
        {
            List<VodGenre> Values = new List<VodGenre>();
            err = "";
            try
            {
                // One genre object is filled across the items of a row and replaced by a new one
                // only after it has been added.
                VodGenre g = new VodGenre("", "");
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
                                            // Only the first attribute is checked, and only when
                                            // it is called name; its value is lowercased, so
                                            // "Title" and "title" match. An item without that
                                            // attribute leaves name empty and is ignored.
                                            if (reader.HasAttributes)
                                            {
                                                reader.MoveToAttribute(0);
                                                string name = "";
                                                if (Tools.CfgString.ToLower(reader.Name) == "name")
                                                {
                                                    name = Tools.CfgString.ToLower(reader.Value);
                                                }
                                                // Returns from the attribute to the item element so
                                                // that ReadString reads the item's text.
                                                reader.MoveToElement();

                                                switch (name)
                                                {
                                                    case "title":
                                                        // The title is passed through the base command's
                                                        // DecodeFromXml; the number is stored as read.
                                                        g.Caption = DecodeFromXml(reader.ReadString());
                                                        break;
                                                    case "number":
                                                        g.ID = reader.ReadString();
                                                        break;
                                                    // A message item marks a server-side error. Parsing
                                                    // goes on, but the final check returns null.
                                                    case "message":
                                                        err = reader.ReadString();
                                                        ApiManagerBase.m_Log.WriteLine("Error in VodRequestGenresCommand Xml parser :" + err);
                                                        break;
                                                }
                                            }
                                            break;
                                    }
                                    break;
                                case XmlNodeType.EndElement:
                                    switch (Tools.CfgString.ToLower(reader.Name))
                                    {
                                        // At each row end, the genre is kept only if it has a
                                        // number. For example, a row with number 5 and title Drama
                                        // adds genre "5"/"Drama", while a row without a number
                                        // adds nothing.
                                        case "row":
                                            if (g.ID != "")
                                            {
                                                Values.Add(g);
                                                g = new VodGenre("", "");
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
                err = "Crash in VodRequestGenresCommand Xml parser";
                ApiManagerBase.m_Log.WriteLine(err);
            }

            // Any error, whether from a message item or a crash, discards the genres already
            // collected.
            if (!string.IsNullOrEmpty(err))
            {
                return null;
            }

            return Values;
        }
    }
}
