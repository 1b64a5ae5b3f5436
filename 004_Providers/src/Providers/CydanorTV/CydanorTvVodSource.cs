/*
 * VOD catalogue source for Cydanor TV. Each request builds a command bound to the shared Cydanor
 * API manager and pushes it onto the manager's router. The command later calls one of the private
 * receivers, which forward the result to the owner. Genres are cached after a successful request,
 * so the server is asked for init data only while the cache is empty. Within this class Owner is
 * assigned only in IVodSource_RequestInitData, and every receiver uses it.
 */
using System.Collections.Generic;
using Providers.CydanorTV.API;
using VOD;
using BaseTypes;
using Providers.Devices;
using ProvidersEngine;
using Providers.OTTBase;

namespace Providers.CydanorTV
{

    internal class CydanorTvVodSource : VodSourceBase
    {
        private List<VodGenre> m_Genres = new List<VodGenre>();
        private VodFilmsList Films = new VodFilmsList();

        internal CydanorTvVodSource()
            : base(ApiManager.g_CydanorApi)
        {
        }

        public override bool IVodSource_RequestInitData(IVodSourceOwner owner)
        {
            Owner = owner;
            // With genres already cached, the owner is told at once, with a null error and no
            // server round trip.
            if (m_Genres.Count > 0)
            {
                Owner.IVodSourceOwner_InitDataReceived(null);
            }
            else
            {
                Providers.CydanorTV.API.VodRequestGenresCommand c = new Providers.CydanorTV.API.VodRequestGenresCommand(
                            ApiManagerBase,
                            GenreReceiver);
                ApiManagerBase.PushAndStepRouter(c);
            }
            return true;
        }

        /// <summary>
        /// A null list becomes empty. As a result, GetGenres never returns null, and the next
        /// RequestInitData asks the server again.
        /// </summary>
        private void GenreReceiver(List<VodGenre> genres, string err)
        {
            m_Genres = genres;
            if (m_Genres == null)
            {
                m_Genres = new List<VodGenre>();
            }

            Owner.IVodSourceOwner_InitDataReceived(err);
        }

        private void FilmsReceiver(VodGenre g, List<VodFilm> films, string err)
        {
            Owner.IVodSourceOwner_FilesReceived(g, films, err);
        }

        private void FilmDetailsReceiver(VodFilm film, string err)
        {
            Owner.IVodSourceOwner_FileDetailsReceived(film, err);
        }

        /// <summary>
        /// Returns true as soon as the command is queued; the films arrive later through
        /// FilmsReceiver.
        /// </summary>
        public override bool IVodSource_ReuqestFilms(VodGenre g)
        {
            VodRequestFilmsCommand c = new VodRequestFilmsCommand(ApiManagerBase, FilmsReceiver, g);
            ApiManagerBase.PushAndStepRouter(c);
            return true;
        }

        public override bool IVodSource_RequestDetails(VodFilm film)
        {
            VodRequestFilmDetailsCommand c = new VodRequestFilmDetailsCommand(ApiManagerBase, FilmDetailsReceiver, film);
            ApiManagerBase.PushAndStepRouter(c);
            return true;
        }

        public override DeviceID IVodSource_GetDeviceID()
        {
            return VirtualDevID.g_CydanorVodDeviceID.m_ID;
        }

        /// <summary>
        /// Built anew on each call, with captions taken from the localized string table.
        /// </summary>
        public override List<VodSortType> IVodSource_GetSortTypes()
        {
            return new List<VodSortType>
            {
                new VodSortType(VodSortType.Types.ByCaption, PEMain.st.GetString(EStrings.Vod_SortByCaption))
                , new VodSortType(VodSortType.Types.ByIMDb, PEMain.st.GetString(EStrings.Vod_SortByIMDb))
                , new VodSortType(VodSortType.Types.ByKinoPoisk, PEMain.st.GetString(EStrings.Vod_SortByKinoPoisk))
                , new VodSortType(VodSortType.Types.ByYear, PEMain.st.GetString(EStrings.Vod_SortByYear))
            };
        }

        public override List<VodGenre> IVodSource_GetGenres()
        {
            return m_Genres;
        }

        public override bool IVodSource_IsPossibleOpenByFilmID()
        {
            return false;
        }

    }
}
