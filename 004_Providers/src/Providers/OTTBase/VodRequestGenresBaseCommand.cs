/*
 * Fetches the list of VOD genres. The command requires a ready session and sends the URL from
 * MakeUrl. It parses the reply into a list of VodGenre and returns the list and any error to the
 * caller's callback through the sync controller. A failure returns a null list with the error.
 */
using VOD;
using System.Collections.Generic;

namespace Providers.OTTBase
{
    // This function used for obtaining list VOD genre links

    internal class VodRequestGenresBaseCommand : ApiCommand
    {
        /// <summary>
        /// The callback signature for this command: the genres, which are null on failure, and an
        /// error string.
        /// </summary>
        internal delegate void OnReceiveGenresEventHandler(List<VodGenre> genres, string err);
        private OnReceiveGenresEventHandler OnReceiveGenres;

        internal VodRequestGenresBaseCommand(ApiManagerBase manager, OnReceiveGenresEventHandler proc) : base(manager)
        {
            OnReceiveGenres = proc;
        }

        protected virtual string MakeUrl()
        {
            return "";
        }

        public override bool Do()
        {
            if (!ApiManagerBase.IsSessionReady)
            {
                ApiManagerBase.m_Log.WriteLine("VodRequestGenres skiped. Session=0");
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
            return "VodRequestGenres";
        }

        public override void OnError(string err, ref bool repeat)
        {
            // The caller gets a null list before the base class handles the error.
            if (OnReceiveGenres != null)
                PEMain.st.InitParameters.SyncController.SyncController_BeginInvoke(OnReceiveGenres, null, err);
            base.OnError(err,ref repeat);
        }

        public override bool ApplyResult(string text, out bool repeat)
        {
            base.ApplyResult(text, out repeat);
            // Offline mode reads the saved debug XML; online, the reply is saved under
            // "VodRequestGenres".
            if (OTTBase.ApiManagerBase.bOfflineMode)
                text = GetDebugXmlText();
            else
                SaveForDebug("VodRequestGenres", text);

            string err;
            List<VodGenre> paramGenres = ParseText(text, out err);
            if (!string.IsNullOrEmpty(err))
                ApiManagerBase.m_Log.WriteLine("VodRequestGenres error!!! " + err);

            // The list and the error are both passed on. A non-empty error does not prevent the
            // callback from running.
            if (OnReceiveGenres != null)
                PEMain.st.InitParameters.SyncController.SyncController_BeginInvoke(OnReceiveGenres, paramGenres, err);

            return true;
        }

        /// <summary>
        /// The default returns null with the error "not implemented".
        /// </summary>
        protected virtual List<VodGenre> ParseText(string text, out string err)
        {
            err = "not implemented";
            return null;
        }
    }
}
