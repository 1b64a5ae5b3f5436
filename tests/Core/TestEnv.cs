using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BaseTypes;
using ProvidersEngine;

namespace Tests.Core
{
    /// <summary>
    /// A fresh data folder and the providers engine initialised over it, as the service does.
    /// </summary>
    class TestEnv : IDisposable
    {
        public string Root;
        public string Logs;
        public ServiceBackApi BackApi = new ServiceBackApi();

        public TestEnv()
        {
            Root = Path.Combine(Path.GetTempPath(), "tvtest-" + Guid.NewGuid().ToString("N"));
            Logs = Path.Combine(Root, "Logs");
            Directory.CreateDirectory(Logs);
            NoPCLImp.NoPLCImpementation.Init(null);
            NoPCL.PclFolder root = NoPCL.API.Owner.Folder_FromPath(Root);
            // As the service: the engine (its stand-in, stubs/engine) first, then the providers
            // engine over the service's back API.
            var pre = new ProgDvbEngine.CPreinitialization { m_bNoGraphMode = true, m_ConfigFileName = Path.Combine(Root, "ProgDVBEngine.ini"), m_ConfigPath2 = Root, m_LogsPath = Logs };
            ProgDvbEngine.Engine.Preinitialization(pre);
            ProgDvbEngine.Engine.Start2(IntPtr.Zero, new InlineSync(), false);
            ProvidersEngineInterface.Init(new InitParameters()
            {
                ChannelList = new ChList.ChannelList(ChList.ChannelList.GetDefaultChannelsPath2(root)),
                BackApi = BackApi,
                SyncController = new InlineSync(),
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
            p.ChannelList = new ChList.ChannelList(ChList.ChannelList.GetDefaultChannelsPath2(p.ApplicationDataPath));
            ProvidersEngineInterface.Init(p, null);
            StartSources();
        }

        public void Dispose()
        {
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
        public ServiceBackApi() : base(new NetSchedulerService.EngineAndProvidersManager()) { }
        public new void AsyncShowProviderLoginErrorMessageBox(Providers.Provider prov)
        {
            Interlocked.Increment(ref LoginErrors);
            base.AsyncShowProviderLoginErrorMessageBox(prov);
        }
    }

    class InlineSync : ISyncController
    {
        public void SyncController_BeginInvoke(Delegate method, params object[] args) { method.DynamicInvoke(args); }
        public void SyncController_Invoke(Delegate method, object[] args) { method.DynamicInvoke(args); }
        public object SyncController_Invoke2(Delegate method, object[] args) { return method.DynamicInvoke(args); }
    }
}
