using System;
using System.Collections.Generic;
using System.Threading;
using NoPCL;

namespace JalmeTec
{
    /// <summary>
    /// One unit of background work for the TaskManager: an optional URL that is downloaded into
    /// m_FileName first, then TryOfflineUpdate on the task manager's thread.
    /// </summary>
    public abstract class Task
    {
        [Flags]
        public enum EForceMode
        {
            None = 0,
            /// <summary>
            /// Report "nothing new" to the user as well.
            /// </summary>
            ShowNoResult = 1,
            /// <summary>
            /// Report a failure to the user.
            /// </summary>
            ShowError = 2,
        }

        /// <summary>
        /// Queued tasks run in this order; tasks of one index run in the order they were added.
        /// </summary>
        public enum ESortIndex
        {
            First,
            ChannelCategories,
            Normal,
            Last,
        }

        public enum EResult
        {
            OK,
            Error,
            Aborted,
        }

        public string m_Caption = "";
        /// <summary>
        /// A task whose ID is already queued or running is not added again.
        /// </summary>
        public string m_UniqClassID = "";
        public string m_Url;
        public PclFile m_FileName;
        public bool m_bIsServiceTask;

        internal ManualResetEvent m_evFinished = new ManualResetEvent(false);

        public Task(string url)
        {
            m_Url = url;
        }

        public virtual ESortIndex GetSortIndex()
        {
            return ESortIndex.Normal;
        }

        public virtual EForceMode GetForceMode()
        {
            return EForceMode.None;
        }

        public virtual string GetUICaption()
        {
            return m_Caption;
        }

        /// <summary>
        /// The work of the task, after its URL (if any) was downloaded into m_FileName. Tasks
        /// added to newTasks are queued after it.
        /// </summary>
        public abstract bool TryOfflineUpdate(List<Task> newTasks, ref string ErrorOrNull);

        /// <summary>
        /// The provider whose guide a guide task updates.
        /// </summary>
        internal virtual Providers.Provider GetProviderForGuide()
        {
            return null;
        }

        internal virtual bool IsGuide()
        {
            return false;
        }

        internal virtual bool IsBeforeChannelList()
        {
            return false;
        }

        /// <summary>
        /// Text shown when the download or the update failed.
        /// </summary>
        internal virtual string MakeErrorText(string err)
        {
            return err;
        }

        /// <summary>
        /// Called on the task manager's thread when the task is done; queues the follow-up tasks.
        /// </summary>
        public virtual void OnFinish(EResult result, List<Task> newTasks)
        {
            if (newTasks != null && newTasks.Count > 0)
                TaskManager._m.AddTasks(newTasks);
            DoOnFinish();
        }

        public virtual void Abort()
        {
        }

        /// <summary>
        /// Frees what the task holds, such as its temporary file.
        /// </summary>
        public virtual void Destroy()
        {
            SafeDeleteFile(m_FileName);
        }

        /// <summary>
        /// Marks the task as finished for whoever waits for it.
        /// </summary>
        protected void DoOnFinish()
        {
            m_evFinished.Set();
        }

        public static void SafeDeleteFile(PclFile file)
        {
            try
            {
                if (file != null && file.IsExists())
                    file.DeleteFile();
            }
            catch
            {
            }
        }
    }
}
