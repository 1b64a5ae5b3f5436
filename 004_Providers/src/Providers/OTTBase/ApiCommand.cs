using System;

namespace Providers.OTTBase
{
    /// <summary>
    /// One request of a service's API. Do() builds the address and hands it to the manager's
    /// router (DownloadRouter); the router downloads it and gives the reply to ApplyResult, or the
    /// failure to OnError. A command that sets repeat is done again (the next step).
    /// </summary>
    internal abstract class ApiCommand
    {
        protected const string ERROR_NOT_SESSION = "No session";
        protected ApiManagerBase ApiManagerBase;
        /// <summary>
        /// The address the router downloads next for this command; set by DownloadRouter.
        /// </summary>
        internal string m_RouterUrl;
        internal bool m_bRouterAborted;

        protected ApiCommand(ApiManagerBase manager)
        {
            ApiManagerBase = manager;
        }

        public abstract bool Do();

        public virtual bool ApplyResult(string text, out bool repeat)
        {
            repeat = false;
            return true;
        }

        public virtual void OnError(string err, ref bool repeat)
        {
            ApiManagerBase.m_Log.WriteLine(GetApiCommandCaption() + " error: " + err);
        }

        internal virtual string GetApiCommandCaption()
        {
            return GetType().Name;
        }

        protected virtual string GetUiCaption()
        {
            return GetApiCommandCaption();
        }

        /// <summary>
        /// The reply parsed in offline mode (ApiManagerBase.bOfflineMode) in place of a download.
        /// </summary>
        protected virtual string GetDebugXmlText()
        {
            return "";
        }

        /// <summary>
        /// Each reply goes to the manager's log under its name.
        /// </summary>
        protected void SaveForDebug(string name, string text)
        {
            ApiManagerBase.m_Log.WriteLine(name + ": " + text);
        }

        /// <summary>
        /// Links go to the fast queue; lists and guides to the slow one, so a channel opens while
        /// a guide downloads.
        /// </summary>
        internal virtual bool IsForFastStack()
        {
            return true;
        }

        internal virtual void OnProgress(int ProgressPercentage)
        {
        }

        public static string DecodeFromXml(string s)
        {
            return System.Net.WebUtility.HtmlDecode(s);
        }

        /// <summary>
        /// Whole seconds since 1970-01-01 UTC.
        /// </summary>
        public static long ConvertToUnixTimestampS(DateTime utc)
        {
            return (long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }
    }
}
