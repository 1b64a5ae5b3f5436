/*
 * Fetches session settings from the server and applies them. Do declines with ERROR_NOT_SESSION
 * when no session is ready; otherwise it hands the URL from MakeUrl, together with this command,
 * to DownloadRouter. ApplyResult takes the reply text, runs the base handling, and substitutes the
 * debug text in offline mode or saves the reply for debugging otherwise. It then parses the text
 * with ParseText, stores the settings in the manager and raises the settings callback. MakeUrl and
 * ParseText are placeholders that subclasses override; the two protected helpers let a subclass
 * parse and apply in separate steps.
 */
using System;

namespace Providers.OTTBase
{
    class GetSettingsBaseCommand : ApiCommand
    {
        /// <summary>
        /// Callback that receives the parsed settings; when it is null, the settings are only
        /// stored in the manager.
        /// </summary>
        private OTTBaseProvider.OnReceiveSettinsEventHandler OnReceiveSettins;
        internal GetSettingsBaseCommand(ApiManagerBase manager,
            OTTBaseProvider.OnReceiveSettinsEventHandler proc)
            : base(manager)
        {
            OnReceiveSettins = proc;
        }

        protected virtual string MakeUrl()
        {
            return "";
        }

        public override bool Do()
        {
            if (!ApiManagerBase.IsSessionReady)
            {
                ApiManagerBase.m_Log.WriteLine("GetSettingsCommanad skiped. Session=0");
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
            return "GetSettings";
        }

        protected SessionSettings ApplyResultHelper(string text)
        {
            bool retry;
            // The base retry flag is ignored; this command never asks to repeat.
            base.ApplyResult(text, out retry);

            if (ApiManagerBase.bOfflineMode)
            {
                text = GetDebugXmlText();
            }
            else
            {
                SaveForDebug("GetSettings", text);
            }

            string err;
            SessionSettings ss = ParseText(text, out err);
            // A parse failure is only logged; the null result then makes ApplyResultIfNeed do
            // nothing.
            if (ss == null)
            {
                ApiManagerBase.m_Log.WriteLine("GetSettings error!!! " + err);
            }
            return ss;
        }

        protected void ApplyResultIfNeed(SessionSettings ss)
        {
            if (ss != null)
            {
                ApiManagerBase.ApplySettings(ss);
                if (OnReceiveSettins != null)
                {
                    // The callback is queued through the sync controller instead of being called
                    // directly, with the settings as its single argument.
                    PEMain.st.InitParameters.SyncController.SyncController_BeginInvoke(OnReceiveSettins, new object[] { ss });
                }
            }
        }

        public override bool ApplyResult(string text, out bool repeat)
        {
            // Returns true and never repeats, even when parsing fails.
            repeat = false;
            SessionSettings ss = ApplyResultHelper(text);
            ApplyResultIfNeed(ss);
            return true;
        }

        protected virtual SessionSettings ParseText(string text, out string err)
        {
            err = "not implemented";
            return null;
        }

    }


}
