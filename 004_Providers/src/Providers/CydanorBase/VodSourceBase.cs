/*
 * Base implementation of IVodSource whose virtual members supply defaults for derived sources to
 * override. Initialization reports success, while film and detail requests and opening by film ID
 * report false. Sort types and genres come back null, and downloads default to the ".mp4"
 * extension. The caption and the busy state both come from the ApiManagerBase passed to the
 * constructor. The films list is created once and kept for the object's lifetime.
 */
using System.Collections.Generic;

using BaseTypes;
using Logging;
using PrimitiveExtensions;
using VOD;

namespace Providers.CydanorBase
{
    internal class VodSourceBase : IVodSource
    {
        /// <summary>
        /// Starts null, and the base IVodSource_RequestInitData does not store the owner it
        /// receives.
        /// </summary>
        protected IVodSourceOwner Owner;
        protected ApiManagerBase ApiManagerBase;

        /// <summary>
        /// The accessor is non-virtual and returns this same instance on every call, so all callers
        /// share one list.
        /// </summary>
        private VodFilmsList Films = new VodFilmsList();

        #region Constructor

        internal VodSourceBase(ApiManagerBase apiBase)
        {
            Owner = null;
            ApiManagerBase = apiBase;
        }

        #endregion

        #region IVodSource methods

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
            return ApiManagerBase.GetProviderName();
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
            // The null check makes this return false when no API manager was supplied.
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

        #region events

        internal delegate void OnReceiveFilmDetailsEventHandler(VodFilm films, string err);
        internal delegate void OnReceiveFilmsEventHandler(VodGenre g, List<VodFilm> films, string err);
        #endregion
    }
}
