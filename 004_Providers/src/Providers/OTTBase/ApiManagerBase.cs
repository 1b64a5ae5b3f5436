using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using BaseTypes;

namespace Providers.OTTBase
{
    /// <summary>
    /// The API of one online service: routes its commands over the program's web client, one at a
    /// time on each of two queues (a fast one for links, a slow one for lists and guides), and
    /// holds the session: pre-login, login, session; a command that finds no session (none yet,
    /// expired, or dropped on the server's relogin answer) waits for a new login first.
    /// </summary>
    internal abstract class ApiManagerBase : IProviderExtApi
    {
        public enum ESessionState { None, PreLoging, Loging, Session }

        public static bool bOfflineMode;

        internal Tools.LogFile m_Log = new Tools.LogFile(null, null, false);
        internal ESessionState m_SessionState = ESessionState.None;
        internal Session m_Session = new Session();
        internal SessionSettings m_SessionSettings = new SessionSettings();
        internal string m_LastGetUrlState = "";

        readonly object m_Lock = new object();
        class Stack
        {
            internal Queue<ApiCommand> Commands = new Queue<ApiCommand>();
            internal ApiCommand Current;
            internal Thread Thread;
        }
        Stack m_Fast = new Stack(), m_Slow = new Stack();
        LoginBaseCommand m_PendingLogin;
        internal string m_LoginError = "";

        internal bool IsSessionReady
        {
            get { return m_SessionState == ESessionState.Session && !m_Session.IsEmpty && !m_Session.IsTimeOut; }
        }

        public abstract OTTBaseProviderType GetProviderType();
        protected abstract void SetProviderType(OTTBaseProviderType prov);
        internal abstract DeviceID GetVodDeviceID();
        protected abstract LoginBaseCommand MakeLoginCommand();
        protected virtual PreLoginBaseCommand MakePreLoginCommand()
        {
            return null;
        }
        protected abstract LogoutBaseCommand MakeLogoutCommand();
        protected abstract GetUrlBaseCommand MakeGetUrlCommand(GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi);
        protected abstract GetSettingsBaseCommand MakeGetSettingsCommand(OTTBaseProvider.OnReceiveSettinsEventHandler proc);
        protected abstract SetSettingsBaseCommand MakeSetSettingsCommand(SessionSettings ss, bool bUpdateListAfterSettings);

        public virtual bool ProviderExtApi_IsNeedLogin()
        {
            return true;
        }
        public virtual bool ProviderExtApi_IsNeedPassword()
        {
            return true;
        }
        public virtual VOD.IVodSource ProviderExtApi_GetVodSource()
        {
            return null;
        }
        /// <summary>
        /// The settings as the last session reported them.
        /// </summary>
        public virtual SessionSettings ProviderExtApi_GetStaticWayServerSettings()
        {
            return m_SessionSettings;
        }
        /// <summary>
        /// Sends what differs from the session's settings; false when nothing differs.
        /// </summary>
        public virtual bool ProviderExtApi_ChangeServerSettingsIfNeed(SessionSettings ss)
        {
            SetSettingsBaseCommand c = MakeSetSettingsCommand(ss, true);
            if (c == null)
                return false;
            PushAndStepRouter(c);
            return true;
        }
        /// <summary>
        /// Asks the server for its settings; proc gets them.
        /// </summary>
        public void ProviderExtApi_RequestSettings(OTTBaseProvider.OnReceiveSettinsEventHandler proc)
        {
            GetSettingsBaseCommand c = MakeGetSettingsCommand(proc);
            if (c != null)
                PushAndStepRouter(c);
        }

        /// <summary>
        /// Binds the manager to the (new) provider type; the session of an earlier type is dropped.
        /// </summary>
        internal void Start(OTTBaseProviderType pt)
        {
            lock (m_Lock)
            {
                SetProviderType(pt);
                m_Log = new Tools.LogFile(PEMain.st.InitParameters.LogsPath, pt.GetType().Name + ".log", true);
                m_Session = new Session();
                m_SessionState = ESessionState.None;
            }
        }

        internal string GetLogin()
        {
            return GetProviderType().m_Login ?? "";
        }
        internal string GetPassword()
        {
            return GetProviderType().m_Password ?? "";
        }
        /// <summary>
        /// Empty when the service asks none (forHash: the same text, to be hashed).
        /// </summary>
        internal string GetParentPassword(bool forHash)
        {
            return GetProviderType().IsRequestParentPassword() ? GetProviderType().m_ParentPassword ?? "" : "";
        }

        /// <summary>
        /// Queues a request for the channel's link; the answer goes to resultApi. A service whose
        /// links need no request writes the link into the channel at once.
        /// </summary>
        internal bool GetUrl(GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi, bool forceNewSession)
        {
            if (forceNewSession)
                DropSession();
            GetUrlBaseCommand c = MakeGetUrlCommand(prms, resultApi);
            if (c == null)
                return !string.IsNullOrEmpty(prms.CopyOfChannel.m_Url);
            PushAndStepRouter(c);
            return true;
        }

        internal void PushAndStepRouter(ApiCommand c)
        {
            Stack s = c.IsForFastStack() ? m_Fast : m_Slow;
            lock (m_Lock)
            {
                s.Commands.Enqueue(c);
                if (s.Thread == null)
                {
                    s.Thread = new Thread(() => RouterThread(s)) { IsBackground = true, Name = GetType().Name };
                    s.Thread.Start();
                }
                Monitor.PulseAll(m_Lock);
            }
        }

        /// <summary>
        /// Removes a command from its queue, or stops it after its current download.
        /// </summary>
        internal void AbortStackCurrentTaskRouter(ApiCommand c)
        {
            lock (m_Lock)
            {
                c.m_bRouterAborted = true;
                foreach (Stack s in new Stack[] { m_Fast, m_Slow })
                {
                    if (s.Commands.Contains(c))
                        s.Commands = new Queue<ApiCommand>(new List<ApiCommand>(s.Commands).FindAll(x => x != c));
                }
            }
        }

        internal bool IsAnyProcesses()
        {
            lock (m_Lock)
                return m_Fast.Current != null || m_Slow.Current != null || m_Fast.Commands.Count > 0 || m_Slow.Commands.Count > 0;
        }

        void RouterThread(Stack s)
        {
            while (true)
            {
                ApiCommand c;
                lock (m_Lock)
                {
                    while (s.Commands.Count == 0)
                        Monitor.Wait(m_Lock);
                    c = s.Current = s.Commands.Dequeue();
                }
                try
                {
                    Execute(c, true);
                }
                catch (Exception ex)
                {
                    m_Log.WriteLine("Crash in " + c.GetApiCommandCaption() + ": " + ex);
                }
                lock (m_Lock)
                    s.Current = null;
            }
        }

        /// <summary>
        /// Runs a command with all its steps: its address is downloaded and the reply applied.
        /// </summary>
        void Execute(ApiCommand c, bool needSession)
        {
            bool repeat;
            do
            {
                repeat = false;
                if (needSession)
                    TryLoginIfNeed();
                c.m_RouterUrl = null;
                if (c.m_bRouterAborted || !c.Do() || string.IsNullOrEmpty(c.m_RouterUrl))
                    return;
                string text = "";
                NoPCL.MyWebClient wc = NoPCL.API.Owner.WebClient_Create();
                try
                {
                    if (!bOfflineMode)
                        text = Encoding.UTF8.GetString(wc.DownloadData(c.m_RouterUrl));
                }
                catch (Exception ex)
                {
                    m_Log.WriteLine(c.GetApiCommandCaption() + " download error: " + ex.Message);
                    if (!c.m_bRouterAborted)
                        c.OnError(ex.Message, ref repeat);
                    continue;
                }
                finally
                {
                    NoPCL.API.Owner.WebClient_Destroy(wc);
                }
                if (!c.m_bRouterAborted)
                    c.ApplyResult(text, out repeat);
            } while (repeat && !c.m_bRouterAborted);
        }

        internal void DownloadRouter(string url, ApiCommand c)
        {
            m_Log.WriteLine(c.GetApiCommandCaption());
            c.m_RouterUrl = url;
        }

        /// <summary>
        /// Logs in when there is no live session, and waits for the outcome. True when a session
        /// is ready.
        /// </summary>
        internal virtual bool TryLoginIfNeed()
        {
            lock (m_Lock)
            {
                if (IsSessionReady)
                    return true;
                bool starter = m_SessionState == ESessionState.None || m_SessionState == ESessionState.Session;
                if (starter)
                {
                    m_Session = new Session();
                    m_SessionState = ESessionState.Loging;
                    m_LoginError = "";
                }
                DateTime end = DateTime.UtcNow.AddMinutes(1);
                ApiCommand first = starter ? (ApiCommand)MakePreLoginCommand() ?? MakeLoginCommand() : null;
                while (true)
                {
                    if (first == null && m_PendingLogin != null && starter)
                    {
                        first = m_PendingLogin;
                        m_PendingLogin = null;
                    }
                    if (first != null)
                    {
                        Monitor.Exit(m_Lock);
                        try
                        {
                            Execute(first, false);
                        }
                        finally
                        {
                            Monitor.Enter(m_Lock);
                        }
                        first = null;
                        continue;
                    }
                    if (m_SessionState == ESessionState.Session || m_SessionState == ESessionState.None || DateTime.UtcNow > end)
                        break;
                    Monitor.Wait(m_Lock, 200);
                }
                if (m_SessionState != ESessionState.Session)
                    m_SessionState = ESessionState.None;
                return IsSessionReady;
            }
        }

        /// <summary>
        /// The pre-login succeeded: the login follows.
        /// </summary>
        internal void TryLogin(ApiCommand from)
        {
            lock (m_Lock)
            {
                m_PendingLogin = MakeLoginCommand();
                Monitor.PulseAll(m_Lock);
            }
        }

        /// <summary>
        /// The login's outcome. A failed one is told to the program (the login error message).
        /// </summary>
        internal void ApplyLoginSession(Session session, string err)
        {
            bool ok = session != null && !session.IsEmpty && string.IsNullOrEmpty(err);
            lock (m_Lock)
            {
                if (ok)
                {
                    m_Session = session;
                    m_SessionState = ESessionState.Session;
                }
                else
                {
                    m_LoginError = string.IsNullOrEmpty(err) ? "Login error" : err;
                    m_SessionState = ESessionState.None;
                }
                Monitor.PulseAll(m_Lock);
            }
            m_Log.WriteLine(ok ? "Session " + session.m_SID : "Login failed: " + m_LoginError);
            if (!ok)
                PEMain.st.BackApi.AsyncShowProviderLoginErrorMessageBox(GetProviderType().GetTvProvider());
        }

        internal void CancelLoging()
        {
            lock (m_Lock)
            {
                if (m_SessionState != ESessionState.Session)
                    m_SessionState = ESessionState.None;
                Monitor.PulseAll(m_Lock);
            }
        }

        /// <summary>
        /// The server has ended the session: the next command logs in again.
        /// </summary>
        internal void DropSession()
        {
            lock (m_Lock)
            {
                if (m_SessionState == ESessionState.Session)
                    m_SessionState = ESessionState.None;
            }
        }

        /// <summary>
        /// A parser may have filled the session's own settings in place.
        /// </summary>
        internal void ApplySettings(SessionSettings ss)
        {
            if (ss != m_SessionSettings)
                m_SessionSettings.SetSettingsFrom(ss);
        }
    }
}
