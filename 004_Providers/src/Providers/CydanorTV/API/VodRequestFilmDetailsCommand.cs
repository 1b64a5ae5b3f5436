/*
 * Fetches and parses one film's full details. MakeUrl asks vod_info for m_Film's ID. ParseText
 * walks the XML reply with a small level state machine: it writes the caption, genres, big cover
 * and common fields straight into m_Film and collects the video items in AllFilmFiles. After the
 * walk, CollectFilmsToSeries groups those files into m_Film.Series by their num tag.
 * ParseCommonFields is shared with the film list command, so both read the same descriptive
 * fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Providers.CydanorTV;
using Providers.OTTBase;
using VOD;
using Tools;

namespace Providers.CydanorTV.API
{
    internal class VodRequestFilmDetailsCommand : VodRequestFilmDetailsBaseCommand
    {
        /// <summary>
        /// Tracks which nested item the reader is in. Channel is the film itself and Params an item
        /// directly inside it; Files/File, Images/Image and Genres/Genre are the lists and their
        /// entries. Element names alone are ambiguous, so id, name and url are read by level.
        /// </summary>
        enum ELevel { Root, Channel, Params, Files, File, Images, Image, Genres, Genre }

        /// <summary>
        /// Holds the files of one parse before grouping; it is cleared at the start of each
        /// ParseText, so a repeated call starts empty.
        /// </summary>
        List<VodFilmFile> AllFilmFiles = new List<VodFilmFile>();

        internal VodRequestFilmDetailsCommand(ApiManagerBase manager, VodSourceBase.OnReceiveFilmDetailsEventHandler proc, VodFilm f)
            : base(manager, proc, f)
        {
        }

        protected override string MakeUrl()
        {
            return string.Format("{0}/vod_info?id={1}&{2}={3}", ApiManagerBase.GetProviderType().ApiServerUrl,
                                                    m_Film.ID.AsString(),
                                                    ApiManagerBase.m_Session.m_SidName, ApiManagerBase.m_Session.m_SID);
        }

        protected override VodFilm ParseText(string text, out string err)
        {
            ELevel level = ELevel.Root;
            // resFilm is the same object as m_Film, so the details are written into the film given
            // to the constructor.
            VodFilm resFilm = m_Film;
            VodFilmFile vodFilmFile = new VodFilmFile();
            AllFilmFiles.Clear();
            VodGenre vodGenre = new VodGenre("", "");
            // Clearing series, genres and big cover first stops a second call from adding to or
            // keeping values of the previous one.
            m_Film.Series.Clear();
            m_Film.Genres.Clear();
            m_Film.BigCoverUrl = "";
            err = "";
            try
            {
                using (StringReader sr = new StringReader(text))
                using (XmlReader reader = MyFileFunctions.CreateXmlReader(sr))
                {
                    while (reader.Read())
                    {
                        string name;
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                name = CfgString.ToLower(reader.Name);
                                switch (name)
                                {
                                    // Both a film element and a first item open the film level, so
                                    // a reply wrapped either way is read alike.
                                    case "film":
                                        if(level == ELevel.Root)
                                            level = ELevel.Channel;
                                        break;
                                    case "item":
                                        // An item moves one level down from the current list or
                                        // film; at Params, File, Image or Genre the level stays as
                                        // it is.
                                        switch (level)
                                        {
                                            case ELevel.Root:
                                                level = ELevel.Channel;
                                                break;
                                            case ELevel.Files:
                                                level = ELevel.File;
                                                break;
                                            case ELevel.Genres:
                                                level = ELevel.Genre;
                                                break;
                                            case ELevel.Images:
                                                level = ELevel.Image;
                                                break;
                                            case ELevel.Channel:
                                                level = ELevel.Params;
                                                break;
                                        }
                                        break;
                                    case "videos":
                                        level = ELevel.Files;
                                        break;
                                    case "images":
                                        level = ELevel.Images;
                                        break;
                                    case "genres":
                                        level = ELevel.Genres;
                                        break;
                                    // An id counts only inside a file or genre item; ids anywhere
                                    // else are skipped.
                                    case "id":
                                        switch (level)
                                        {
                                            case ELevel.File:
                                                // Each file gets an OttID of type File, the kind
                                                // GetUrlCommand turns into a vod_geturl request.
                                                vodFilmFile.ID = new BaseTypes.OttID(BaseTypes.EOttIdType.File, reader.ReadString());
                                                break;
                                            case ELevel.Genre:
                                                vodGenre.ID = reader.ReadString();
                                                break;
                                        }
                                        break;
                                    case "name":
                                        switch (level)
                                        {
                                            case ELevel.Channel:
                                                // At film level, name is the film caption; inside a
                                                // genre item it names the genre.
                                                m_Film.Caption = ApiCommand.DecodeFromXml(reader.ReadString());
                                                break;
                                            case ELevel.Genre:
                                                vodGenre.Caption = ApiCommand.DecodeFromXml(reader.ReadString());
                                                break;
                                        }
                                        break;
                                    case "title":
                                        if (level == ELevel.File)
                                            vodFilmFile.Caption = ApiCommand.DecodeFromXml(reader.ReadString());
                                        break;
                                    case "format":
                                        if (level == ELevel.File)
                                            vodFilmFile.Format = reader.ReadString();
                                        break;
                                    case "num":
                                        if (level == ELevel.File)
                                            vodFilmFile.Tag = MyStrings.SafeToInt(reader.ReadString());
                                        break;
                                    case "url":
                                        // Only the first image url becomes the big cover, with the
                                        // logos root put in front of the text from the reply.
                                        if (level == ELevel.Image && string.IsNullOrEmpty(m_Film.BigCoverUrl))
                                            m_Film.BigCoverUrl = ApiManagerBase.GetProviderType().GetLogosRootUrl() + ApiCommand.DecodeFromXml(reader.ReadString());
                                        break;
                                    case "error":
                                        err = ((ApiManager)ApiManagerBase).ErrorXmlHelper(reader);
                                        break;
                                    // Any other element, at any level, goes to ParseCommonFields,
                                    // which writes into the film itself and skips names it does
                                    // not handle.
                                    default:
                                        ParseCommonFields(ApiManagerBase, m_Film, reader);
                                        break;
                                }
                                break;
                            case XmlNodeType.EndElement:
                                name = CfgString.ToLower(reader.Name);
                                switch (name)
                                {
                                    // Closing tags move the level back up, mirroring the start
                                    // tags, so a file or genre is finished just when its item
                                    // closes.
                                    case "film":
                                        if(level == ELevel.Channel)
                                            level = ELevel.Root;
                                        break;
                                    case "item":
                                        switch (level)
                                        {
                                            case ELevel.Params:
                                                level = ELevel.Channel;
                                                break;
                                            case ELevel.File:
                                                // The finished file is queued and a new object
                                                // started, so the next item does not overwrite the
                                                // one just stored.
                                                AllFilmFiles.Add(vodFilmFile);
                                                vodFilmFile = new VodFilmFile();
                                                level = ELevel.Files;
                                                break;
                                            case ELevel.Image:
                                                level = ELevel.Images;
                                                break;
                                            case ELevel.Genre:
                                                // Genres whose IsEmpty is true are dropped rather
                                                // than added.
                                                if(!vodGenre.IsEmpty)
                                                    m_Film.Genres.Add(vodGenre);
                                                vodGenre = new VodGenre("", "");
                                                level = ELevel.Genres;
                                                break;
                                        }
                                        break;
                                    case "videos":
                                        level = ELevel.Channel;
                                        break;
                                    case "images":
                                        level = ELevel.Channel;
                                        break;
                                }
                                break;
                        }
                    }
                }
                // Grouping runs only after the whole reply is read, because files with the same
                // tag may lie far apart.
                CollectFilmsToSeries();
            }
            catch
            {
                err = "Crash in VodRequestFilmDetailsCommand Xml parser";
                ApiManagerBase.m_Log.WriteLine(err);
            }
            // A crash or an error reply gives null, not a partly filled film, though m_Film has
            // already been changed.
            if (!string.IsNullOrEmpty(err))
                return null;
            return resFilm;
        }

        /// <summary>
        /// Empties AllFilmFiles into m_Film.Series, looking at the first file's Tag each time. A
        /// Tag above zero starts a series captioned by that file and pulls in every file with the
        /// same Tag, clearing their captions. Zero or less adds that file to the last series,
        /// creating an untitled one if none exists. Example: tags 1, 1, 0, 2 give one series of
        /// both tag-1 files plus the tag-0 file, then a second series for tag 2.
        /// </summary>
        private void CollectFilmsToSeries()
        {
            while (AllFilmFiles.Count > 0)
            {
                int tag = AllFilmFiles[0].Tag;
                if (tag > 0)
                { // new series
                    VodSeries vodSeries = new VodSeries();
                    vodSeries.Caption = AllFilmFiles[0].Caption;
                    for (int i = 0; i < AllFilmFiles.Count; i++)
                    {
                        if (tag == AllFilmFiles[i].Tag)
                        {
                            vodSeries.Files.Add(AllFilmFiles[i]);
                            AllFilmFiles[i].Caption = "";
                            // RemoveAt followed by i-- keeps i on the element that moved into the
                            // freed slot, so no match is skipped. The first file always matches
                            // itself, so each pass removes at least one file and the loop ends.
                            AllFilmFiles.RemoveAt(i--);
                        }
                    }
                    m_Film.Series.Add(vodSeries);
                }
                else
                { // add to last series (or new series)
                    if (m_Film.Series.Count == 0)
                    {
                        m_Film.Series.Add(new VodSeries());
                    }
                    m_Film.Series[m_Film.Series.Count - 1].Files.Add(AllFilmFiles[0]);
                    AllFilmFiles.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Reads one descriptive field at the reader's current element into film and returns true,
        /// or returns false for a name it does not handle; both callers shown ignore the result.
        /// </summary>
        internal static bool ParseCommonFields(ApiManagerBase ApiManagerBase, VodFilm film, XmlReader reader)
        {
            switch (CfgString.ToLower(reader.Name))
            {
                case "name_orig":
                    film.OrigenalCaption = ApiCommand.DecodeFromXml(reader.ReadString());
                    break;
                case "description":
                    film.ShortDescription = ApiCommand.DecodeFromXml(reader.ReadString());
                    break;
                case "poster":
                    // The poster text gets the logos root in front of it, as the big cover does.
                    film.SmallCoverUrl = ApiManagerBase.GetProviderType().GetLogosRootUrl() + ApiCommand.DecodeFromXml(reader.ReadString());
                    break;
                case "year":
                    film.Year = MyStrings.SafeToInt(reader.ReadString());
                    break;
                case "rate_imdb":
                    film.ImdbRate = reader.ReadString();
                    // A rate of exactly 0.000 is blanked, so an unrated film shows no IMDb value.
                    if (film.ImdbRate == "0.000")
                        film.ImdbRate = "";
                    break;
                case "rate_kinopoisk":
                    film.KinoPoiskRate = ApiCommand.DecodeFromXml(reader.ReadString());
                    break;
                case "rate_mpaa":
                    film.MpaaRate = ApiCommand.DecodeFromXml(reader.ReadString());
                    break;
                case "country":
                    film.Country = ApiCommand.DecodeFromXml(reader.ReadString());
                    break;
                case "director":
                    film.Director = ApiCommand.DecodeFromXml(reader.ReadString());
                    break;
                case "scenario":
                    film.Scenario = ApiCommand.DecodeFromXml(reader.ReadString());
                    break;
                case "actors":
                    film.Actors = ApiCommand.DecodeFromXml(reader.ReadString());
                    break;
                case "studio":
                    film.Studio = ApiCommand.DecodeFromXml(reader.ReadString());
                    break;
                case "awards":
                    film.Awards = ApiCommand.DecodeFromXml(reader.ReadString());
                    break;
                case "password_protect":
                    // Only the text 1 turns parental control on; any other value turns it off.
                    film.bParentControl = reader.ReadString() == "1";
                    break;
                default:
                    return false;
            }
            return true;
        }
    }
}
