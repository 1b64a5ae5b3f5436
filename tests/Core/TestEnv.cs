using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using BaseTypes;
using ProvidersEngine;

namespace Tests.Core
{
    /// <summary>
    /// A fresh data folder and the providers engine initialised over it, as the service does:
    /// the service's EngineAndProvidersManager is the sync controller, and its queue is drained
    /// on a thread of its own as the service's run loop drains it.
    /// </summary>
    class TestEnv : IDisposable
    {
        public string Root;
        public string Logs;
        public NetSchedulerService.EngineAndProvidersManager Manager = new NetSchedulerService.EngineAndProvidersManager();
        public ServiceBackApi BackApi;
        Thread m_RunThread;
        volatile bool m_bStop;

        public TestEnv()
        {
            Root = Path.Combine(Path.GetTempPath(), "tvtest-" + Guid.NewGuid().ToString("N"));
            Logs = Path.Combine(Root, "Logs");
            Directory.CreateDirectory(Logs);
            NoPCLImp.NoPLCImpementation.Init(null);
            // The service's data folder (ServiceTools keeps it once found) is this one.
            typeof(NetSchedulerService.ServiceTools).GetField("m_ProgDvbDataPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Root + Path.DirectorySeparatorChar);
            BackApi = new ServiceBackApi(Manager);
            m_RunThread = new Thread(() => { while (!m_bStop) if (!Manager.TryAsycList()) Thread.Sleep(10); }) { IsBackground = true };
            m_RunThread.Start();
            // As the service: the engine (its stand-in, stubs/engine) first, then the providers
            // engine over the service's back API.
            var pre = new ProgDvbEngine.CPreinitialization { m_bNoGraphMode = true, m_ConfigFileName = Path.Combine(Root, "ProgDVBEngine.ini"), m_ConfigPath2 = Root, m_LogsPath = Logs };
            ProgDvbEngine.Engine.Preinitialization(pre);
            ProgDvbEngine.Engine.Start2(IntPtr.Zero, Manager, false);
            ProvidersEngineInterface.Init(new InitParameters()
            {
                ChannelList = new NetSchedulerService.ChannelListService(),
                BackApi = BackApi,
                SyncController = Manager,
                LogsPath = NoPCL.API.Owner.Folder_FromPath(Logs),
                ApplicationDataPath = NoPCL.API.Owner.Folder_FromPath(Root),
                ApplicationRootPath = NoPCL.API.Owner.Folder_FromPath(Root),
                ApplicationName = "Test",
                ApplicationVersion = "1.0",
                LastVersionOnSiteCfgPrefix = "test",
            }, null);
            StartSources();
        }

        /// <summary>
        /// What the service does after Init: the task manager and the TV sources start.
        /// </summary>
        void StartSources()
        {
            JalmeTec.TaskManager._m.Start(new JalmeTec.TaskManagerStartParams());
            Providers.TvSourcesManager._m.StartDevicesAndUpdateTuners();
            Providers.TvSourcesManager._m.StartupInitSettingsAndUpdateProvidersIfNeed_FromStartApplication(new MyDialogOwner());
        }

        /// <summary>
        /// Starts the providers engine again over the same folder, as at the next engine start.
        /// </summary>
        public void Restart()
        {
            InitParameters p = PEMain.st.InitParameters;
            ProvidersEngineInterface.Done();
            ((ChList.Storage.ChannelsStorage)ChList.ChannelList._m).Unload();
            p.ChannelList = new NetSchedulerService.ChannelListService();
            ProvidersEngineInterface.Init(p, null);
            StartSources();
        }

        public void Dispose()
        {
            m_bStop = true;
            m_RunThread.Join();
            ProvidersEngineInterface.Done();
            ProgDvbEngine.Engine.Stop();
            ProgDvbEngine.Engine.Finalization();
            try { Directory.Delete(Root, true); } catch { }
        }

        /// <summary>
        /// Serves one fixed answer over HTTP on 127.0.0.1 until disposed; returns its base URL.
        /// </summary>
        public static HttpListener Serve(Func<string, string> answer, out string baseUrl)
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            baseUrl = "http://127.0.0.1:" + port + "/";
            var http = new HttpListener();
            http.Prefixes.Add(baseUrl);
            http.Start();
            new Thread(() =>
            {
                while (http.IsListening)
                {
                    try
                    {
                        var ctx = http.GetContext();
                        byte[] body = Encoding.UTF8.GetBytes(answer(ctx.Request.Url.PathAndQuery));
                        ctx.Response.OutputStream.Write(body, 0, body.Length);
                        ctx.Response.Close();
                    }
                    catch { }
                }
            }) { IsBackground = true }.Start();
            return http;
        }
    }

    /// <summary>
    /// The service's back API, counting the login errors it is told of (the service shows none).
    /// </summary>
    class ServiceBackApi : NetSchedulerService.ServiceBackApiImplementation, IProviderEngineBackApi
    {
        public int LoginErrors;
        public ServiceBackApi(NetSchedulerService.EngineAndProvidersManager m) : base(m) { }
        public new void AsyncShowProviderLoginErrorMessageBox(Providers.Provider prov)
        {
            Interlocked.Increment(ref LoginErrors);
            base.AsyncShowProviderLoginErrorMessageBox(prov);
        }
    }
}
