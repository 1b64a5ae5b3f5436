/*
 * VOD catalogue source for Rodina TV, built like the Cydanor one. Requests become commands pushed
 * onto the router of the static RodinaTVApiManager._m, and private receivers pass the results on
 * to the owner. Genres are cached once received, so repeated init requests are answered locally.
 * Within this class Owner is assigned only in IVodSource_RequestInitData, and the receivers rely
 * on it.
 */
using System.Collections.Generic;
using VOD;
using BaseTypes;
using Providers.Devices;
using ProvidersEngine;
using Providers.OTTBase;

namespace Providers.RodinaTV
{

    internal class RodinaTvVodSource : VodSourceBase
    {
        private List<VodGenre> m_Genres = new List<VodGenre>();

        internal RodinaTvVodSource()
            : base(RodinaTVApiManager._m)
        {
        }

        public override bool IVodSource_RequestInitData(IVodSourceOwner owner)
        {
            Owner = owner;
            // A non-empty cache answers immediately with a null error.
            if (m_Genres.Count > 0)
            {
                Owner.IVodSourceOwner_InitDataReceived(null);
            }
            else
            {
                Providers.RodinaTV.VodRequestGenresCommand c = new Providers.RodinaTV.VodRequestGenresCommand(GenreReceiver);
                // Uses the static manager directly; it is the same object given to the base
                // constructor.
                Providers.RodinaTV.RodinaTVApiManager._m.PushAndStepRouter(c);
            }
            return true;
        }

        private void GenreReceiver(List<VodGenre> genres, string err)
        {
            // A null list, which the genre parser returns on any error, is replaced by an empty
            // one. GetGenres then never returns null, and the next init request tries the server
            // again.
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
        /// Queues the request and returns true at once; the films come back through FilmsReceiver.
        /// </summary>
        public override bool IVodSource_ReuqestFilms(VodGenre g)
        {
            Providers.RodinaTV.VodRequestFilmsCommand c = new Providers.RodinaTV.VodRequestFilmsCommand(FilmsReceiver, g);
            RodinaTVApiManager._m.PushAndStepRouter(c);
            return true;
        }

        public override bool IVodSource_RequestDetails(VodFilm film)
        {
            Providers.RodinaTV.VodRequestFilmDetailsCommand c = new Providers.RodinaTV.VodRequestFilmDetailsCommand(FilmDetailsReceiver, film);
            Providers.RodinaTV.RodinaTVApiManager._m.PushAndStepRouter(c);
            return true;
        }

        public override DeviceID IVodSource_GetDeviceID()
        {
            return VirtualDevID.g_RodinaVodDeviceID.m_ID;
        }

        /// <summary>
        /// Same choices as Cydanor's list plus sorting by date in the provider base, rebuilt with
        /// localized captions on each call.
        /// </summary>
        public override List<VodSortType> IVodSource_GetSortTypes()
        {
            return new List<VodSortType>
            {
                new VodSortType(VodSortType.Types.ByCaption, PEMain.st.GetString(EStrings.Vod_SortByCaption))
                , new VodSortType(VodSortType.Types.ByIMDb, PEMain.st.GetString(EStrings.Vod_SortByIMDb))
                , new VodSortType(VodSortType.Types.ByKinoPoisk, PEMain.st.GetString(EStrings.Vod_SortByKinoPoisk))
                , new VodSortType(VodSortType.Types.ByYear, PEMain.st.GetString(EStrings.Vod_SortByYear))
                , new VodSortType(VodSortType.Types.ByDateInProviderBase, PEMain.st.GetString(EStrings.Vod_SortByDateInProviderBase))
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
