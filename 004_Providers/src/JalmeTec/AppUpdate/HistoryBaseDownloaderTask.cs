/*
 * Base for the task that fetches the update-history text. TaskManager downloads the URL into a
 * temp file and then calls TryOfflineUpdate. That method reads the lines and hands them to the
 * subclass's ParseHistoryText. Subclasses report a version they found through
 * BeginInvokeNewVersionEvent, which passes the callback given at construction to the
 * SyncController.
 */
using System;
using System.Collections.Generic;
using NoPCL;

namespace JalmeTec.AppUpdate
{
    /// <summary>
    /// Downloads the update-history text and hands its lines to ParseHistoryText.
    /// </summary>
    public abstract class HistoryBaseDownloaderTask : Task
    {
        public delegate void NewVersionEventHandler(VersionParams p);

        EForceMode m_ForceMode;
        NewVersionEventHandler m_OnVersionFromSiteEvent;
        protected object csOnVersionFromSiteEvent = new object();

        /// <summary>
        /// The URL goes to the base Task, which TaskManager downloads into m_FileName. The fixed
        /// unique ID means only one history task can be queued or running at a time.
        /// </summary>
        public HistoryBaseDownloaderTask(EForceMode mode, string url, NewVersionEventHandler ev)
            : base(url)
        {
            m_ForceMode = mode;
            m_OnVersionFromSiteEvent = ev;
            m_Caption = "History";
            m_UniqClassID = "HistoryDownloader";
            // A fresh temp file is the download target; it is what TryOfflineUpdate reads.
            m_FileName = API.Owner.File_GetTempFile();
        }

        public override EForceMode GetForceMode()
        {
            return m_ForceMode;
        }

        /// <summary>
        /// Lets a subclass skip building version data when no callback was supplied.
        /// </summary>
        protected bool IsNoOnVersionFromSiteEvent()
        {
            return m_OnVersionFromSiteEvent == null;
        }

        protected void BeginInvokeNewVersionEvent(VersionParams p)
        {
            PEMain.st.InitParameters.SyncController.SyncController_BeginInvoke(m_OnVersionFromSiteEvent, p);
        }

        /// <summary>
        /// Runs after the download succeeded. If the file cannot be read as lines, this returns
        /// false with an error text, and ParseHistoryText is not called.
        /// </summary>
        public override bool TryOfflineUpdate(List<Task> newTasks, ref string ErrorOrNull)
        {
            string[] lines = m_FileName.ReadAllLines();
            if (lines == null)
            {
                ErrorOrNull = "No history text";
                return false;
            }
            ParseHistoryText(lines);
            return true;
        }

        protected abstract void ParseHistoryText(string[] text);
    }
}
