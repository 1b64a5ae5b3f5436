using System.Collections.Generic;


namespace VOD
{
    /// <summary>
    /// Request methods return bool, while their results come back through the IVodSourceOwner
    /// callbacks.
    /// </summary>
    public interface IVodSource
    {
        bool IVodSource_RequestInitData(IVodSourceOwner owner);
        bool IVodSource_ReuqestFilms(VodGenre g);
        bool IVodSource_RequestDetails(VodFilm film);
        BaseTypes.DeviceID IVodSource_GetDeviceID();
        string IVodSource_GetCaption();
        VodFilmsList IVodSource_GetFilmsList();
        List<VodSortType> IVodSource_GetSortTypes();
        List<VodGenre> IVodSource_GetGenres();
        bool IVodSource_IsAnyProcesses();
        bool IVodSource_IsPossibleOpenByFilmID();
        string IVodSource_GetDefaultExtForDownload();
    }


    /// <summary>
    /// Each callback matches one IVodSource request and carries an err string beside the received
    /// data.
    /// </summary>
    public interface IVodSourceOwner
    {
        void IVodSourceOwner_InitDataReceived(string err);
        void IVodSourceOwner_FilesReceived(VodGenre g, List<VodFilm> list,string err);
        void IVodSourceOwner_FileDetailsReceived(VodFilm film, string err);
    }

    /// <summary>
    /// Mirrors the owner's three stages for the user interface; the files stage reports only an
    /// error string, with no genre or list.
    /// </summary>
    public interface IVodUI
    {
        void IVodUI_AfterStarted(string err);
        void IVodUI_FilesReceived(string err);
        void IVodUI_FileDetailsReceived(VodFilm film, string err);
    }
}
