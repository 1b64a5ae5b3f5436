/*
 * Collects reports that background tasks produce for the user. AddItem appends an entry under a
 * lock on m_Items and echoes it to the task log. OnReceiveNewVersionData keeps the newest version
 * data. TaskManager.DoTask adds error items here for tasks whose force mode requests it.
 */
using System.Collections.Generic;
using JalmeTec.AppUpdate;

namespace JalmeTec
{
    /// <summary>
    /// Collects what the background tasks report to the user: errors, results and new versions.
    /// </summary>
    public class TaskReportManager
    {
        public static TaskReportManager _m = new TaskReportManager();

        public class Item
        {
            public bool m_bIsError;
            public string m_Caption;
            public string m_Text;
            public object m_Source;
            public object m_Tag;
        }

        public List<Item> m_Items = new List<Item>();
        public VersionParams m_NewVersion;

        /// <summary>
        /// The list is locked because reports arrive from the task worker thread; readers of
        /// m_Items should take the same lock.
        /// </summary>
        public void AddItem(bool isError, string caption, string text, object source, object tag)
        {
            lock (m_Items)
                m_Items.Add(new Item() { m_bIsError = isError, m_Caption = caption, m_Text = text, m_Source = source, m_Tag = tag });
            TaskManager._m.m_Log.WriteLine((isError ? "Report error: " : "Report: ") + caption + " " + text);
        }

        /// <summary>
        /// Stored without locking and replaces any earlier value; p must not be null, and an empty
        /// version is stored but not logged.
        /// </summary>
        public void OnReceiveNewVersionData(VersionParams p)
        {
            m_NewVersion = p;
            if (!string.IsNullOrEmpty(p.Version))
                TaskManager._m.m_Log.WriteLine("New version: " + p.Version);
        }
    }
}
