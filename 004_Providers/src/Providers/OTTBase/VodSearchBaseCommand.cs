/*
 * Searches VOD content by a text string. The command requires a ready session and sends the URL
 * from MakeUrl. It parses the reply into a list of VodFilm and returns it to the caller through
 * the same film callback used for genre lists, with the genre argument set to null. A failure
 * returns a null list with the error.
 */
using System.Collections.Generic;
using VOD;

namespace Providers.OTTBase
{
    // This command used for search VOD-content by string

    internal class VodSearchBaseCommand : ApiCommand
    {
        private VodSourceBase.OnReceiveFilmsEventHandler OnReceiveFilms;
        /// <summary>
        /// The search text. Subclasses read it in MakeUrl.
        /// </summary>
        protected string m_SearchLine;

        internal VodSearchBaseCommand(ApiManagerBase manager, VodSourceBase.OnReceiveFilmsEventHandler proc, string line) : base(manager)
        {
            OnReceiveFilms = proc;
            m_SearchLine = line;
        }

        protected virtual string MakeUrl()
        {
            return "";
        }

        public override bool Do()
        {
            if (!ApiManagerBase.IsSessionReady)
            {
                ApiManagerBase.m_Log.WriteLine("VodSearch skiped. Session=0");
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
            return "VodSearch";
        }

        public override void OnError(string err, ref bool repeat)
        {
            // Both the genre and the list are null here, because a search is not tied to any
            // genre.
            if (OnReceiveFilms != null)
                PEMain.st.InitParameters.SyncController.SyncController_BeginInvoke(OnReceiveFilms, null, null, err);
            base.OnError(err,ref repeat);
        }

        public override bool ApplyResult(string text, out bool repeat)
        {
            base.ApplyResult(text, out repeat);
            // Offline mode reads the saved debug XML; online, the reply is saved under
            // "VodSearch".
            if (OTTBase.ApiManagerBase.bOfflineMode)
                text = GetDebugXmlText();
            else
                SaveForDebug("VodSearch", text);

            string err;
            List<VodFilm> paramFilms = ParseText(text, out err);
            if (!string.IsNullOrEmpty(err))
                ApiManagerBase.m_Log.WriteLine("VodSearch error!!! " + err);

            // A null genre marks these films as search results. The callback runs even when
            // parsing reported an error.
            if (OnReceiveFilms != null)
                PEMain.st.InitParameters.SyncController.SyncController_BeginInvoke(OnReceiveFilms, null, paramFilms, err);

            return true;
        }

        /// <summary>
        /// The default returns null with the error "not implemented".
        /// </summary>
        protected virtual List<VodFilm> ParseText(string text, out string err)
        {
            err = "not implemented";
            return null;
        }
    }
}
