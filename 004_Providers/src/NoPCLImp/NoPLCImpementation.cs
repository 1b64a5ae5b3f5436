/*
 * Implements the NoPCL abstraction for the desktop. It wraps System.Threading timers and threads,
 * System.Net web downloads and MD5 behind opaque handle objects whose Tag holds the real object.
 * Files, folders and string encoding are delegated to PclFileImp, PclFolderImp and MyCrypt. Init
 * installs one instance as API.Owner, which code such as TaskManager then uses for downloads and
 * temp files.
 */
using System;
using System.IO;
using System.Net;
using NoPCL;

namespace NoPCLImp
{
    /// <summary>
    /// The desktop implementation of NoPCL.INoPCL over System.IO, System.Threading and System.Net.
    /// </summary>
    public class NoPLCImpementation : INoPCL
    {
        /// <summary>
        /// May be called more than once; only the first call installs the implementation.
        /// </summary>
        public static void Init(object owner)
        {
            if (API.Owner != null)
                return;
            // The separator is set before Owner, so any code that sees Owner as non-null also sees
            // the separator.
            API.DirectorySeparatorChar = Path.DirectorySeparatorChar;
            API.Owner = new NoPLCImpementation();
        }

        class TimerState
        {
            internal System.Threading.Timer m_Timer;
            internal int m_IntervalMS;
            internal int m_DelayMS;
        }

        /// <summary>
        /// The timer is created disabled, with infinite due time and period; the interval and delay
        /// are only stored until Timer_Start applies them. The callback's state argument is
        /// ignored.
        /// </summary>
        public NoPCL.Timer Timer_Create(int intervalMS, SimpleEventHandler proc, int delayAfterMS = 0)
        {
            var st = new TimerState() { m_IntervalMS = intervalMS, m_DelayMS = delayAfterMS };
            st.m_Timer = new System.Threading.Timer(o => proc(), null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            return new NoPCL.Timer() { Tag = st };
        }

        public void Timer_Destroy(NoPCL.Timer timer)
        {
            ((TimerState)timer.Tag).m_Timer.Dispose();
        }

        /// <summary>
        /// Only the stored value changes; a running timer keeps its old period until the next
        /// Timer_Start.
        /// </summary>
        public void Timer_ChangeInterval(NoPCL.Timer timer, int intervalMS)
        {
            ((TimerState)timer.Tag).m_IntervalMS = intervalMS;
        }

        public void Timer_Start(NoPCL.Timer timer)
        {
            var st = (TimerState)timer.Tag;
            st.m_Timer.Change(st.m_DelayMS, st.m_IntervalMS);
        }

        public void Timer_Stop(NoPCL.Timer timer)
        {
            ((TimerState)timer.Tag).m_Timer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// Background threads do not keep the process alive; the thread is created but not started
        /// until Thread_Start.
        /// </summary>
        public NoPCL.Thread Thread_Create(SimpleEventHandler proc, string name, bool lowPriority)
        {
            var t = new System.Threading.Thread(() => proc());
            t.Name = name;
            t.IsBackground = true;
            if (lowPriority)
                t.Priority = System.Threading.ThreadPriority.BelowNormal;
            return new NoPCL.Thread() { Tag = t };
        }

        /// <summary>
        /// The Join result is dropped, so the caller cannot tell whether the thread ended or the
        /// wait timed out.
        /// </summary>
        public void Thread_WaitForFinish(NoPCL.Thread thread, TimeSpan delay)
        {
            ((System.Threading.Thread)thread.Tag).Join(delay);
        }

        public void Thread_Start(NoPCL.Thread thread)
        {
            ((System.Threading.Thread)thread.Tag).Start();
        }

        public bool Thread_IsAlive(NoPCL.Thread thread)
        {
            return ((System.Threading.Thread)thread.Tag).IsAlive;
        }

        /// <summary>
        /// Only the handle's reference is cleared; a running thread keeps running.
        /// </summary>
        public void Thread_Destroy(NoPCL.Thread thread)
        {
            thread.Tag = null;
        }

        public MyWebClient WebClient_Create()
        {
            return new MyWebClientImp();
        }

        /// <summary>
        /// Nothing to release, because MyWebClientImp disposes its WebClient within each download.
        /// </summary>
        public void WebClient_Destroy(MyWebClient client)
        {
        }

        public MyFileStream FileStream_Create(string filename, bool openForRead)
        {
            return new MyFileStreamImp(filename, openForRead);
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of the string, giving a 16-byte MD5 digest.
        /// </summary>
        public byte[] Crypt_ComputeMD5(string s)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(s));
        }

        public byte[] Crypt_EncodeString2Bytes(string s)
        {
            return MyCrypt.EncodeString2Bytes(s);
        }

        public string Crypt_EncodeString(string s)
        {
            return MyCrypt.EncodeString(s);
        }

        public string Crypt_DecodeStringFromBytes(byte[] buffer)
        {
            return MyCrypt.DecodeStringFromBytes(buffer);
        }

        public string Crypt_DecodeString(string s)
        {
            return MyCrypt.DecodeString(s);
        }

        public PclFolder Folder_Empty()
        {
            return PclFolderImp.Empty();
        }

        public PclFolder Folder_FromPath(string path)
        {
            return new PclFolderImp(path);
        }

        public PclFolder Folder_FromPath4Imp(string path)
        {
            return new PclFolderImp(path);
        }

        public PclFile File_GetTempFile()
        {
            return PclFileImp.GetTempFileName();
        }

        public PclFile File_FromUri(string fname)
        {
            return new PclFileImp(fname);
        }

        public System.Collections.IComparer GetCaseInsensitiveComparer()
        {
            return StringComparer.OrdinalIgnoreCase;
        }
    }

    /// <summary>
    /// A web client that goes through the proxy of the program's settings.
    /// </summary>
    class MyWebClientImp : MyWebClient
    {
        /// <summary>
        /// A new WebClient per call, disposed afterwards; when ProxySettings gives null, the
        /// WebClient keeps its own default proxy.
        /// </summary>
        public override byte[] DownloadData(string url)
        {
            using (var wc = new WebClient())
            {
                // The program's settings decide; an empty proxy means a direct connection.
                WebProxy proxy = ProxySettings.Get();
                if (proxy != null)
                    wc.Proxy = proxy;
                return wc.DownloadData(url);
            }
        }
    }
}
