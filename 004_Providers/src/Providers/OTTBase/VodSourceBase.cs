/*
 * Default IVodSource implementation for OTT providers whose members are mostly virtual: the
 * request and lookup methods report nothing available (false or null), init data reports success,
 * and the caption comes from the provider type of the ApiManagerBase passed in. The film list is a
 * single instance created with the object and returned on every call. Busy state is delegated to
 * the API manager. Two delegates describe callbacks that deliver the films of a genre, or the
 * details of a film, together with an error string.
 */
using System.Collections.Generic;
using VOD;
using BaseTypes;

namespace Providers.OTTBase 
{
    /// <summary>
    /// базовый класс, который обновляет (заполняет) удаленным контентом объекты VodGenre и VodFilm
    /// Смысл класса в заполнении базы каталога (жанры и фильмы в них)
    /// </summary>
    internal class VodSourceBase : IVodSource
    {
        #region debug section IVodSource

        protected IVodSourceOwner Owner;
        protected ApiManagerBase ApiManagerBase;
        VodFilmsList Films = new VodFilmsList();

        internal VodSourceBase(ApiManagerBase apiBase)
        {
            // Owner starts null, and nothing in this class assigns it.
            Owner = null;
            ApiManagerBase = apiBase;
        }

        public virtual bool IVodSource_RequestInitData(IVodSourceOwner owner)
        {
            return true;
        }

        public virtual bool IVodSource_ReuqestFilms(VodGenre g)
        {
            return false;
        }

        public virtual string IVodSource_GetCaption()
        {
            return ApiManagerBase.GetProviderType().GetCaption();
        }

        public virtual bool IVodSource_RequestDetails(VodFilm film)
        {
            return false;
        }

        public virtual DeviceID IVodSource_GetDeviceID()
        {
            return DeviceID.Empty();
        }

        public virtual List<VodSortType> IVodSource_GetSortTypes()
        {
            return null;
        }

        public virtual List<VodGenre> IVodSource_GetGenres()
        {
            return null;
        }

        public VodFilmsList IVodSource_GetFilmsList()
        {
            return Films;
        }

        public bool IVodSource_IsAnyProcesses()
        {
            // With no API manager, this reports no running processes instead of throwing.
            return ApiManagerBase != null && ApiManagerBase.IsAnyProcesses();
        }

        public virtual bool IVodSource_IsPossibleOpenByFilmID()
        {
            return false;
        }

        public virtual string IVodSource_GetDefaultExtForDownload()
        {
            return ".mp4";
        }
        #endregion

        internal delegate void OnReceiveFilmsEventHandler(VodGenre g, List<VodFilm> films, string err);
        internal delegate void OnReceiveFilmDetailsEventHandler(VodFilm films, string err);
    }
}
