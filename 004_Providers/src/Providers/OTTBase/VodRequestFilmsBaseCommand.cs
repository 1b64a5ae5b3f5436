/*
 * Fetches the list of films for one VodGenre. The command requires a ready session, then sends the
 * URL from MakeUrl. It parses the reply into a list of VodFilm and returns the genre, the list and
 * any error to the caller's callback through the sync controller. A failure returns the genre with
 * a null list and the error.
 */
using System.Collections.Generic;
using VOD;

namespace Providers.OTTBase
{
    // This command used for getting list film for the specified genres

    internal class VodRequestFilmsBaseCommand : ApiCommand
    {
        /// <summary>
        /// An optional callback, invoked with the genre, the films and the error.
        /// </summary>
        private VodSourceBase.OnReceiveFilmsEventHandler OnReceiveFilms;
        protected VodGenre Genre;

        internal VodRequestFilmsBaseCommand(ApiManagerBase manager, VodSourceBase.OnReceiveFilmsEventHandler proc, VodGenre g) : base(manager)
        {
            OnReceiveFilms = proc;
            Genre = g;
        }

        protected virtual string MakeUrl()
        {
            return "";
        }

        public override bool Do()
        {
            if (!ApiManagerBase.IsSessionReady)
            {
                ApiManagerBase.m_Log.WriteLine("VodRequestFilms skiped. Session=0");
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
            return "VodRequestFilms";
        }

        public override void OnError(string err, ref bool repeat)
        {
            // The genre is still passed on error, so the receiver can tell which request failed.
            if (OnReceiveFilms != null)
                PEMain.st.InitParameters.SyncController.SyncController_BeginInvoke(OnReceiveFilms, Genre, null, err);
            base.OnError(err,ref repeat);
        }

        public override bool ApplyResult(string text, out bool repeat)
        {
            base.ApplyResult(text, out repeat);
            // Offline mode reads the saved debug XML; online, the reply is saved under
            // "VodRequestFilms".
            if (OTTBase.ApiManagerBase.bOfflineMode)
                text = GetDebugXmlText();
            else
                SaveForDebug("VodRequestFilms", text);

            string err;
            List<VodFilm> paramFilms = ParseText(text, out err);
            if (!string.IsNullOrEmpty(err))
                ApiManagerBase.m_Log.WriteLine("VodRequestFilms error!!! " + err);

            // The callback runs even when parsing reported an error. The list may then be null or
            // partial.
            if (OnReceiveFilms != null)
                PEMain.st.InitParameters.SyncController.SyncController_BeginInvoke(OnReceiveFilms, Genre, paramFilms, err);

            return true;
        }

        /// <summary>
        /// The default returns null with the error "not implemented", so every provider must
        /// override it.
        /// </summary>
        protected virtual List<VodFilm> ParseText(string text, out string err)
        {
            err = "not implemented";
            return null;
        }
    }
}
