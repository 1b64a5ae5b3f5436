/*
 * Runs background tasks one at a time on a dedicated worker thread. AddTasks inserts them into a
 * queue kept sorted by sort index and skips duplicates by unique ID. ThreadProc takes the head of
 * the queue, or waits on the new-task and terminate events. DoTask downloads the task's URL into
 * its file and calls TryOfflineUpdate, then OnFinish, then Destroy. All queue and current-task
 * state is guarded by locking m_Queue.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BaseTypes;
using JalmeTec.AppUpdate;
using NoPCL;

namespace JalmeTec
{
    public class TaskManagerStartParams
    {
    }

    /// <summary>
    /// Runs the background tasks (downloads, provider and guide updates) one after another on its
    /// own thread, in the order of their sort index.
    /// </summary>
    public class TaskManager
    {
        /// <summary>
        /// The one shared manager instance; other classes log through it and add tasks to it.
        /// </summary>
        public static TaskManager _m = new TaskManager();

        public static TimeSpan DefaultUpdateInterval = TimeSpan.FromHours(24);

        public Tools.LogFile m_Log = new Tools.LogFile(null, null, false);

        /// <summary>
        /// Set while the manager stops; long tasks wait on it too.
        /// </summary>
        public ManualResetEvent m_evTermitate = new ManualResetEvent(false);
        /// <summary>
        /// Auto-reset, so a signal sent while a task runs stays set, and the worker's next wait
        /// returns at once and rechecks the queue.
        /// </summary>
        AutoResetEvent m_evNewTask = new AutoResetEvent(false);

        List<Task> m_Queue = new List<Task>();
        /// <summary>
        /// The task DoTask is running; kept so Stop can abort it and IsTaskPresent can treat it as
        /// a duplicate.
        /// </summary>
        Task m_Current;
        System.Threading.Thread m_Thread;

        public TaskManagerSettings Settings = new TaskManagerSettings();
        public NewVersionNotificator NewVersionNotificator = new NewVersionNotificator();

        /// <summary>
        /// Starts the worker thread; does nothing while it runs.
        /// </summary>
        public void Start(TaskManagerStartParams p)
        {
            lock (m_Queue)
            {
                if (m_Thread != null && m_Thread.IsAlive)
                    return;
                // The terminate event is reset before the thread starts; otherwise a manager
                // stopped earlier would leave its loop at once.
                m_evTermitate.Reset();
                m_Thread = new System.Threading.Thread(ThreadProc);
                m_Thread.Name = "TaskManager";
                m_Thread.IsBackground = true;
                m_Thread.Start();
            }
            m_Log.WriteLine("TaskManager started");
        }

        /// <summary>
        /// Stops the worker thread and waits for it to end; the queued tasks are dropped.
        /// </summary>
        public void Stop()
        {
            System.Threading.Thread t;
            lock (m_Queue)
            {
                t = m_Thread;
                // Setting the event under the lock ends ThreadProc's loop and wakes its wait, and
                // the running task is told to abort as well.
                m_evTermitate.Set();
                if (m_Current != null)
                    m_Current.Abort();
            }
            // The join happens outside the lock because the worker needs that lock to clear
            // m_Current, and Stop skips the join when it runs on the worker itself, where Join
            // would never return.
            if (t != null && t != System.Threading.Thread.CurrentThread)
                t.Join();
            lock (m_Queue)
            {
                foreach (Task task in m_Queue)
                    task.Destroy();
                m_Queue.Clear();
            }
            m_Log.WriteLine("TaskManager stopped");
        }

        public void AddTasks(List<Task> list)
        {
            lock (m_Queue)
            {
                foreach (Task t in list)
                {
                    // Duplicates are checked against both the queue and the running task. The
                    // duplicate is destroyed and not queued, so the task already waiting keeps its
                    // place.
                    if (IsTaskPresent(t.m_UniqClassID))
                    {
                        m_Log.WriteLine("Task already present: " + t.m_UniqClassID);
                        t.Destroy();
                        continue;
                    }
                    // Keeps the queue ordered by sort index, and by arrival within one index.
                    int i = m_Queue.Count;
                    // With queued sort indexes 1, 1, 3, a new task with index 2 goes to position
                    // 2, giving 1, 1, 2, 3. A new index 1 goes after both existing 1s.
                    while (i > 0 && m_Queue[i - 1].GetSortIndex() > t.GetSortIndex())
                        i--;
                    m_Queue.Insert(i, t);
                    m_Log.WriteLine("Add task: " + t.m_Caption);
                }
            }
            // One signal covers the whole list and is sent even when every task was a duplicate;
            // the worker then just finds nothing new.
            m_evNewTask.Set();
        }

        bool IsTaskPresent(string id)
        {
            // Tasks without a unique ID are never treated as duplicates.
            if (string.IsNullOrEmpty(id))
                return false;
            if (m_Current != null && m_Current.m_UniqClassID == id)
                return true;
            return m_Queue.Exists(t => t.m_UniqClassID == id);
        }

        void ThreadProc()
        {
            WaitHandle[] waits = new WaitHandle[] { m_evTermitate, m_evNewTask };
            while (!m_evTermitate.WaitOne(0))
            {
                Task task = null;
                lock (m_Queue)
                {
                    if (m_Queue.Count > 0)
                    {
                        task = m_Queue[0];
                        m_Queue.RemoveAt(0);
                        m_Current = task;
                    }
                }
                // With nothing queued, the worker sleeps until a task is added or the manager
                // stops; the loop condition then decides whether to go on.
                if (task == null)
                {
                    WaitHandle.WaitAny(waits);
                    continue;
                }
                DoTask(task);
                lock (m_Queue)
                    m_Current = null;
            }
        }

        void DoTask(Task task)
        {
            m_Log.WriteLine("Start task: " + task.m_Caption);
            List<Task> newTasks = new List<Task>();
            string err = null;
            bool ok = true;
            try
            {
                // A task with no URL skips the download and goes straight to its offline update; a
                // failed download skips the offline update.
                if (!string.IsNullOrEmpty(task.m_Url))
                {
                    ok = Download(task.m_Url, task.m_FileName, ref err);
                }
                if (ok)
                    ok = task.TryOfflineUpdate(newTasks, ref err);
            }
            catch (Exception ex)
            {
                ok = false;
                err = ex.Message;
            }

            // Failure counts as Aborted when the manager is stopping and as Error otherwise; only
            // Error can reach the user, and only when the task's force mode includes ShowError.
            Task.EResult result = ok ? Task.EResult.OK : (m_evTermitate.WaitOne(0) ? Task.EResult.Aborted : Task.EResult.Error);
            m_Log.WriteLine(string.Format("Finish task: {0} {1} {2}", task.m_Caption, result, err));
            if (result == Task.EResult.Error && (task.GetForceMode() & Task.EForceMode.ShowError) != 0)
                TaskReportManager._m.AddItem(true, task.GetUICaption(), task.MakeErrorText(err), task, null);
            try
            {
                // OnFinish gets the tasks that TryOfflineUpdate collected; its exceptions are
                // logged so the worker thread keeps running, and Destroy runs in every case.
                task.OnFinish(result, newTasks);
            }
            catch (Exception ex)
            {
                m_Log.WriteLine("OnFinish error: " + ex.Message);
            }
            task.Destroy();
        }

        /// <summary>
        /// Returns false with the exception message on any download failure. With a null file, the
        /// data is fetched and discarded, and the call still succeeds.
        /// </summary>
        bool Download(string url, PclFile file, ref string err)
        {
            MyWebClient wc = API.Owner.WebClient_Create();
            try
            {
                byte[] data = wc.DownloadData(url);
                if (file != null)
                    file.WriteAllBytes(data);
                return true;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
            finally
            {
                API.Owner.WebClient_Destroy(wc);
            }
        }
    }

    /// <summary>
    /// The providers' last update times, kept in the providers' ini.
    /// </summary>
    public class TaskManagerSettings
    {
        const string SECTION = "ProvidersLastUpdate";

        public DateTime GetProviderLastUpdateTimeUtc(DeviceID id, string subId)
        {
            // Key is the device ID as 8 upper-case hex digits followed by subId: All 255 with
            // subId "a" gives "000000FFa". A missing entry reads as DateTime.MinValue.
            return PEMain.st.peConfig.ReadDateTime(SECTION, string.Format("{0:X8}{1}", id.All, subId), DateTime.MinValue);
        }

        public void SetProviderLastUpdateTimeUtc(DeviceID id, string subId, DateTime utc)
        {
            PEMain.st.peConfig.WriteDateTime(SECTION, string.Format("{0:X8}{1}", id.All, subId), utc);
        }
    }

    /// <summary>
    /// Remembers, in the providers' ini, the newest version seen on the site and the version the
    /// user no longer wants to hear about.
    /// </summary>
    public class NewVersionNotificator
    {
        const string SECTION = "Update";

        /// <summary>
        /// A null prefix counts as empty, so the keys are then the bare names.
        /// </summary>
        string Prefix()
        {
            return PEMain.st.InitParameters.LastVersionOnSiteCfgPrefix ?? "";
        }

        public VersionInfo GetLastNotInterestingVersion()
        {
            // Until something is written, the running application version counts as the last
            // version not of interest.
            string v = PEMain.st.peConfig.ReadString(SECTION, Prefix() + "LastNotInterestingVersion", PEMain.st.InitParameters.ApplicationVersion);
            return new VersionInfo(v);
        }

        public void AfterReceiveNewVersionData(VersionParams p)
        {
            PEMain.st.peConfig.WriteString(SECTION, Prefix() + "LastVersionOnSite", p.Version);
        }
    }
}
