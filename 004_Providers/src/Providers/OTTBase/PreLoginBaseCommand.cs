/*
 * Runs a preliminary request before the regular login. If ParseResult accepts the reply, the sync
 * controller raises OnLoginFromUIThread. That handler sets the state to Loging and calls
 * ApiManagerBase.TryLogin. A rejected reply or a router error cancels the login.
 */
using BaseTypes;

namespace Providers.OTTBase
{
    // This command - temporary workaround for a provider-specific authentication
    // Use case: this command should try to obtain session with string username. If response = 1, then it should starts regular authentication.

    internal class PreLoginBaseCommand : ApiCommand
    {
        public override bool Do()
        {
            ApiManagerBase.m_Log.WriteLine("Preloging...");
            ApiManagerBase.m_SessionState = ApiManagerBase.ESessionState.PreLoging;
            ApiManagerBase.DownloadRouter(MakeUrl(), this);
            return true;
        }

        internal PreLoginBaseCommand(ApiManagerBase manager) : base(manager)
        {
            // Subscribing here means the event always has a handler when ApplyResult raises it.
            OnLoginFromUIThread += OnLoginFromUIThreadProc;
        }

        protected virtual string MakeUrl()
        {
            return "";
        }

        internal override string GetApiCommandCaption()
        {
            return "PreLogin";
        }

        private delegate void DoLoginFromUIThreadEventHandler();
        private event DoLoginFromUIThreadEventHandler OnLoginFromUIThread;

        void OnLoginFromUIThreadProc()
        {
            // The state is switched to Loging before TryLogin, so the login starts with the
            // correct state already set.
            ApiManagerBase.m_SessionState = ApiManagerBase.ESessionState.Loging;//New approach.(old one - do some extra action in proper functions )
            ApiManagerBase.TryLogin(this);
        }

        public override void OnError(string err, ref bool repeat)
        {
            base.OnError(err,ref repeat);
            ApiManagerBase.CancelLoging();
        }

        public override bool ApplyResult(string text, out bool repeat)
        {
            base.ApplyResult(text, out repeat);

            // Offline mode reads the saved debug XML; online, the reply is saved under "PreLogin".
            if (OTTBase.ApiManagerBase.bOfflineMode)
                text = GetDebugXmlText();
            else
                SaveForDebug("PreLogin", text);

            string err = "";
            // Only a true result continues to the real login. The parse error text is not used
            // either way.
            if (ParseResult(text, out err))
                PEMain.st.InitParameters.SyncController.SyncController_BeginInvoke(OnLoginFromUIThread);
            else ApiManagerBase.CancelLoging();

            return true;
        }

        /// <summary>
        /// The default returns false, so a subclass that does not override this method always ends
        /// in CancelLoging.
        /// </summary>
        protected virtual bool ParseResult(string text, out string err)
        {
            err = "";
            return false;
        }
    }
}
