/*
 * Connects a VOD source with an optional UI. It starts the source, forwards its genre and sort
 * lists, and receives the source's callbacks. Received films are stored in the source's own list
 * before the UI is notified. A genre that is already cached is answered at once without a new
 * request. Every UI notification is skipped when no UI was given.
 */
using BaseTypes;
using Providers.Devices;
using System.Collections.Generic;

namespace VOD
{
    public class VodManager : IVodSourceOwner
    {
        IVodSource VodSource;
        IVodUI VodUI;

        /// <summary>
        /// A channel belongs to VOD when its device ID equals the ID of either of the two virtual
        /// VOD devices.
        /// </summary>
        public static bool IsVodChannelID(ChannelID id)
        {
            return
                (id.m_DevID.Compare(VirtualDevID.g_CydanorVodDeviceID.m_ID) == 0) ||
                (id.m_DevID.Compare(VirtualDevID.g_RodinaVodDeviceID.m_ID) == 0);
        }
        /// <summary>
        /// Sets .mp4 as the extension in every case, even when the result is false.
        /// </summary>
        public static bool IsVodRecordOverDownloadClip(ChannelID id,out string defaultExt)
        {
            defaultExt = ".mp4";
            return IsVodChannelID(id);
        }

        public VodManager(IVodSource source, IVodUI ui)
        {
            VodSource = source;
            VodUI = ui;
        }
        /// <summary>
        /// Only issues the init request; the result arrives later through
        /// IVodSourceOwner_InitDataReceived. True is returned regardless.
        /// </summary>
        public bool AsyncStart()
        {
            VodSource.IVodSource_RequestInitData(this);
            return true;
        }
        public void Stop()
        {

        }

        public List<VodSortType> GetSortTypes()
        {
            return VodSource.IVodSource_GetSortTypes();
        }

        public List<VodGenre> GetGenres()
        {
            return VodSource.IVodSource_GetGenres();
        }



        /// <summary>
        /// When the genre is already cached, the UI gets FilesReceived with a null error straight
        /// away and the source is not asked.
        /// </summary>
        public bool ReuqestFilmsOrFromBase(VodGenre g)
        {
            if (VodSource.IVodSource_GetFilmsList().IsGenrePresent(g))
            {
                if (VodUI != null) VodUI.IVodUI_FilesReceived(null);
                return true;
            }
            return VodSource.IVodSource_ReuqestFilms(g);
        }

        public bool RequestDetails(VodFilm film)
        {
            return VodSource.IVodSource_RequestDetails(film);
        }
        public void IVodSourceOwner_InitDataReceived(string err)
        {
            if (VodUI != null) VodUI.IVodUI_AfterStarted(err);
        }
        /// <summary>
        /// The list is updated before the UI is told, so a UI that queries the list sees the new
        /// films.
        /// </summary>
        public void IVodSourceOwner_FilesReceived(VodGenre g, List<VodFilm> list, string err)
        {
            VodSource.IVodSource_GetFilmsList().UpdateList(g, list);
            if (VodUI != null) VodUI.IVodUI_FilesReceived(err);
        }
        public void IVodSourceOwner_FileDetailsReceived(VodFilm film, string err)
        {
            if (VodUI != null) VodUI.IVodUI_FileDetailsReceived(film, err);
        }

        /// <summary>
        /// True while logos are downloading or while the source reports any running process.
        /// </summary>
        public bool IsProcessIndicator
        {
            get
            {
                if (JalmeTec.LogosDownloader._m.IsProcessIndicator) return true;
                return VodSource.IVodSource_IsAnyProcesses();
            }
        }
    }
}
