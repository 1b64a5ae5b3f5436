/*
 * Requests the full details of one VodFilm. Do checks that a session exists and sends the URL from
 * MakeUrl. ApplyResult parses the reply and copies genre captions from the VOD source's genre list
 * onto the parsed film. It then passes the film and any error to the caller's callback through the
 * sync controller. A failure passes a null film with the error.
 */
using VOD;

namespace Providers.OTTBase
{
    // This command used for requesting details description about any film/video-content

    internal class VodRequestFilmDetailsBaseCommand : ApiCommand
    {
        /// <summary>
        /// An optional callback. When it is null, results and errors are only logged or ignored.
        /// </summary>
        private VodSourceBase.OnReceiveFilmDetailsEventHandler ReceiveFilmDetails;
        protected VodFilm m_Film;

        internal VodRequestFilmDetailsBaseCommand(ApiManagerBase manager, VodSourceBase.OnReceiveFilmDetailsEventHandler proc, VodFilm film) : base(manager)
        {
            ReceiveFilmDetails = proc;
            m_Film = film;
        }

        protected virtual string MakeUrl()
        {
            return "";
        }

        public override bool Do()
        {
            if (!ApiManagerBase.IsSessionReady)
            {
                ApiManagerBase.m_Log.WriteLine("VodRequestFilmDetailsBaseCommand skiped. Session=0");
                bool repeat = false;
                OnError(ERROR_NOT_SESSION, ref repeat);
                return false;
            }

            string url = MakeUrl();
            ApiManagerBase.DownloadRouter(url, this);
            return true;
        }

        internal override string GetApiCommandCaption()
        {
            return "VodRequestFilmDetails";
        }

        public override void OnError(string err, ref bool repeat)
        {
            // The caller is notified with a null film before the base error handling runs.
            if (ReceiveFilmDetails != null)
                PEMain.st.InitParameters.SyncController.SyncController_BeginInvoke(ReceiveFilmDetails, null, err);
            base.OnError(err,ref repeat);
        }

        public override bool ApplyResult(string text, out bool repeat)
        {
            base.ApplyResult(text, out repeat);
            // Offline mode reads the saved debug XML; online, the reply is saved under
            // "VodRequestFilmDetails".
            if (OTTBase.ApiManagerBase.bOfflineMode)
                text = GetDebugXmlText();
            else
                SaveForDebug("VodRequestFilmDetails", text);

            string err;
            VodFilm paramFilm = ParseText(text, out err);
            if (!string.IsNullOrEmpty(err))
                ApiManagerBase.m_Log.WriteLine("VodRequestFilmDetails error!!! " + err);

            // Each parsed genre takes the caption of the first source genre for which IsSame is
            // true. Example: parsed genre X matches source entry "Comedy", so its Caption becomes
            // "Comedy". Genres with no match keep their own caption.
            if (paramFilm != null)
            {
                var genres = ApiManagerBase.ProviderExtApi_GetVodSource().IVodSource_GetGenres();

                foreach (VodGenre glGenre in paramFilm.Genres)
                {
                    foreach (VodGenre genre in genres)
                    {
                        if (genre.IsSame(glGenre))
                        {
                            glGenre.Caption = genre.Caption;
                            break;
                        }
                    }
                }

            }

            // The callback receives both the film and the error text. A film can therefore arrive
            // together with a non-empty error.
            if (ReceiveFilmDetails != null)
                PEMain.st.InitParameters.SyncController.SyncController_BeginInvoke(ReceiveFilmDetails, paramFilm, err);

            return true;
        }

        /// <summary>
        /// The default result is null with the error "not implemented".
        /// </summary>
        protected virtual VodFilm ParseText(string text, out string err)
        {
            err = "not implemented";
            return null;
        }
    }
}
