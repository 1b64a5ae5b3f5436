using System;
using NoPCL;

namespace Tools
{
    /// <summary>
    /// Appends time-stamped lines to one file in the logs folder. Without a folder, or when not
    /// enabled, nothing is written.
    /// </summary>
    public class LogFile
    {
        PclFile m_File;
        bool m_bEnabled;

        public LogFile(PclFolder folder, string fileName, bool enabled)
        {
            m_bEnabled = enabled && folder != null && !folder.IsEmpty();
            if (m_bEnabled)
                m_File = folder.OpenFileInfo(fileName);
        }

        public bool IsLogEnabled
        {
            get { return m_bEnabled; }
        }

        public void WriteLine(string text)
        {
            if (!m_bEnabled)
                return;
            lock (this)
            {
                try
                {
                    m_File.AppendUtfText(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + text + Environment.NewLine);
                }
                catch
                {
                }
            }
        }
    }

    /// <summary>
    /// The log of the program's starts; each instance notes one start.
    /// </summary>
    public class StartupLog : LogFile
    {
        public static StartupLog _mWR;

        public StartupLog(PclFolder folder, string fileName, bool enabled)
            : base(folder, fileName, enabled)
        {
            WriteLine("Start " + System.Diagnostics.Process.GetCurrentProcess().Id);
        }
    }
}
