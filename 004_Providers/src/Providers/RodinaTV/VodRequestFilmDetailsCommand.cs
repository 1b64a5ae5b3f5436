/*
 * Fetches the full description of one film and writes it into the film object the command was
 * created with. The XML reply is read as a stream, and ELevel tracks which array the reader is
 * inside. This lets the same item names, such as title or number, land on the film, a genre, a
 * series or a file. Closing row and array tags commit the pending genre, series or file and move
 * the level back up. The result is that same film object, or null when the server sent a message
 * or parsing failed.
 */
using System;
using System.IO;
using System.Xml;
using VOD;

namespace Providers.RodinaTV
{
    class VodRequestFilmDetailsCommand : OTTBase.VodRequestFilmDetailsBaseCommand
    {
        internal VodRequestFilmDetailsCommand(OTTBase.VodSourceBase.OnReceiveFilmDetailsEventHandler proc, VodFilm f) :
            base(RodinaTVApiManager._m, proc, f)
        {
        }
        
        protected override string MakeUrl()
        {
            // The film id goes in as the fid value; the session must already hold a portal and a
            // token from login.
            return string.Format("{0}?token={1}&query=get_cinema_desc&key=fid&value={2}",
                ApiManagerBase.m_Session.m_Portal, ApiManagerBase.m_Session.m_Token, m_Film.ID.AsString());
        }

        protected override VodFilm ParseText(string text, out string err)
        {
            // f is the command's own film, so every field set below is written straight into the
            // caller's object.
            VodFilm f = m_Film;
            // g, ff and s collect the current genre, quality file and series until their row
            // closes.
            VodGenre g = new VodGenre("", "");
            VodFilmFile ff = new VodFilmFile();
            VodSeries s = new VodSeries();
            // The series list is rebuilt from the reply, so old entries are dropped first; this
            // happens even if the parse later fails.
            m_Film.Series.Clear();
            err = "";

            // Channel stands for the top level, where items describe the film itself.
            ELevel el = ELevel.Channel;

            try
            {
                using (StringReader sreader = new StringReader(text))
                using (XmlReader reader = Tools.MyFileFunctions.CreateXmlReader(sreader))
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:

                            switch (Tools.CfgString.ToLower(reader.Name))
                            {
                                // An array's name attribute sets the level for the items inside
                                // it; an array with any other name leaves the level unchanged.
                                case "array":
                                {
                                   reader.MoveToAttribute(0);
                                   string param = "";
                                   if (Tools.CfgString.ToLower(reader.Name) == "name")
                                   {
                                       param = Tools.CfgString.ToLower(reader.Value);
                                   }
                                   if (reader.MoveToNextAttribute())
                                   {
                                       int items_count = Tools.MyStrings.SafeToInt(reader.Value);
                                   }
                                   reader.MoveToElement();
                                   switch (param)
                                   {
                                       case "genres":
                                           el = ELevel.Genres;
                                           break;

                                       case "files":
                                           el = ELevel.Files;
                                           break;

                                       case "actors":
                                           el = ELevel.Actors;
                                           break;

                                       case "producers":
                                           el = ELevel.Producers;
                                           break;

                                       case "qualities":
                                           el = ELevel.Qualities;
                                           break;
                                   }
                                }
                                break;

                                // Only items whose first attribute is name are read; the element
                                // text is taken with ReadString after moving back from the
                                // attribute.
                                case "item":
                                {
                                    if (reader.HasAttributes)
                                    {
                                        reader.MoveToAttribute(0);
                                        string param = "";
                                        if (Tools.CfgString.ToLower(reader.Name) == "name")
                                        {
                                            param = Tools.CfgString.ToLower(reader.Value);
                                        }
                                        reader.MoveToElement();
                                        switch (param)
                                        {
                                            case "title":
                                                // title means something different at each level and
                                                // is not stored at the Qualities level.
                                                switch (el)
                                                {
                                                    case ELevel.Channel:
                                                        f.Caption = reader.ReadString();
                                                        break;
                                                    case ELevel.Genres:
                                                        g.Caption = reader.ReadString();
                                                        break;
                                                    case ELevel.Files:
                                                        s.Caption = reader.ReadString();
                                                        break;
                                                    // Actor and producer titles are trimmed and joined
                                                    // with ', ', so the titles ' A ' and then 'B' give
                                                    // 'A, B'.
                                                    case ELevel.Actors:
                                                        if (!string.IsNullOrEmpty(f.Actors))
                                                        {
                                                            f.Actors += ", ";
                                                        }
                                                        f.Actors += reader.ReadString().Trim();
                                                        break;
                                                    case ELevel.Producers:
                                                        if (!string.IsNullOrEmpty(f.Director))
                                                        {
                                                            f.Director += ", ";
                                                        }
                                                        f.Director += reader.ReadString().Trim();
                                                        break;

                                                }
                                                break;

                                            // These fields are stored at any level, and their text
                                            // passes through DecodeFromXml first.
                                            case "orig_title":
                                                f.OrigenalCaption = OTTBase.ApiCommand.DecodeFromXml(reader.ReadString());
                                                break;
                                            case "full_desc":
                                                f.LongDescription = OTTBase.ApiCommand.DecodeFromXml(reader.ReadString());
                                                break;
                                            case "big_cover":
                                                f.BigCoverUrl = OTTBase.ApiCommand.DecodeFromXml(reader.ReadString());
                                                break;
                                            case "country":
                                                f.Country = OTTBase.ApiCommand.DecodeFromXml(reader.ReadString());
                                                break;
                                            // A date such as 2010-05-17 splits into three parts
                                            // and becomes that day, and other shapes are skipped.
                                            // Parts that the DateTime constructor rejects throw an
                                            // exception that lands in the catch below, which makes
                                            // the whole result null.
                                            case "pub_date":
                                                string[] pub_date = reader.ReadString().Split(new char[] { '-' });
                                                if (pub_date.Length == 3)
                                                {
                                                    f.DateInProviderBase = new DateTime(Tools.MyStrings.SafeToInt(pub_date[0]), Tools.MyStrings.SafeToInt(pub_date[1]), Tools.MyStrings.SafeToInt(pub_date[2]));
                                                }
                                                break;
                                            // number is a genre id only inside the genres array;
                                            // anywhere else its text is not read.
                                            case "number":
                                                if (el == ELevel.Genres)
                                                {
                                                    g.ID = reader.ReadString();
                                                }
                                                break;

                                            // A file id and its quality count only inside the
                                            // qualities array, which sits inside a files row.
                                            case "lid":
                                                if (el == ELevel.Qualities)
                                                {
                                                    ff.ID = new BaseTypes.OttID(BaseTypes.EOttIdType.File, reader.ReadString());
                                                }
                                                break;

                                            case "quality_number":
                                                if (el == ELevel.Qualities)
                                                {
                                                    ff.Format = reader.ReadString();
                                                }
                                                break;

                                            // A server message makes the method return null after
                                            // the loop.
                                            case "message":
                                            {
                                                err = reader.ReadString();
                                                ApiManagerBase.m_Log.WriteLine("Error in VodSearchCommand Xml parser :" + err);
                                            }
                                                break;

                                            // Unknown items are logged with their text and
                                            // otherwise ignored.
                                            default:
                                                ApiManagerBase.m_Log.WriteLine(param + " = " + reader.ReadString());
                                                break;
                                        }
                                    }
                                }
                                break;
                            }
                            break;

                        case XmlNodeType.EndElement:
                            switch (Tools.CfgString.ToLower(reader.Name))
                            {
                                // Closing an array steps one level up. Qualities return to Files
                                // because they are nested in a files row; all other arrays go back
                                // to the top.
                                case "array":
                                    switch (el)
                                    {
                                        case ELevel.Genres:
                                        case ELevel.Actors:
                                        case ELevel.Producers:
                                        case ELevel.Files:
                                            el = ELevel.Channel;
                                            break;
                                        case ELevel.Qualities:
                                            el = ELevel.Files;
                                            break;
                                    }
                                    break;
                                // Closing a row commits what was built for the current level and
                                // starts a fresh object for the next row.
                                case "row":
                                {
                                    if(el == ELevel.Files)
                                    {
                                        // Trace for files > row > (title, qualities > row > lid,
                                        // quality_number): each quality row adds its file to s,
                                        // and closing the qualities array returns to Files. The
                                        // end of the files row then adds s, with its files, to the
                                        // film.
                                        m_Film.Series.Add(s);
                                        s = new VodSeries();
                                    }
                                    else if (el == ELevel.Qualities)
                                    {
                                        // A quality row without an lid is dropped.
                                        if (!ff.ID.IsEmpty)
                                        {
                                            s.Files.Add(ff);
                                        }
                                        ff = new VodFilmFile();
                                    }
                                    else if (el == ELevel.Genres)
                                    {
                                        // A genre is added only if no existing genre IsSame; the
                                        // new empty VodGenre receives the next row.
                                        if (!f.Genres.Exists(x => x.IsSame(g))) f.Genres.Add(g);
                                        g = new VodGenre("", "");
                                    }
                                }
                                break;
                            }
                            break;

                    }
                }
            }
            catch
            {
                // Any exception, including a rejected date, is reported through err and makes the
                // result null.
                err = "Crash in VodSearchCommand Xml parser";
                ApiManagerBase.m_Log.WriteLine(err);
            }

            if (!string.IsNullOrEmpty(err))
            {
                return null;
            }
            return f;
        }

        /// <summary>
        /// Which array the reader is currently inside; Channel is the film itself, and Qualities
        /// lies inside Files.
        /// </summary>
        private enum ELevel
        {
            Channel,
            Genres,
            Actors,
            Files,
            Producers,
            Qualities,
        }
    }
}
