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
        public TestBackApi BackApi = new TestBackApi();

        public TestEnv()
        {
            Root = Path.Combine(Path.GetTempPath(), "tvtest-" + Guid.NewGuid().ToString("N"));
            Logs = Path.Combine(Root, "Logs");
            Directory.CreateDirectory(Logs);
            NoPCLImp.NoPLCImpementation.Init(null);
            NoPCL.PclFolder root = NoPCL.API.Owner.Folder_FromPath(Root);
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

    class InlineSync : ISyncController
    {
        public void SyncController_BeginInvoke(Delegate method, params object[] args) { method.DynamicInvoke(args); }
        public void SyncController_Invoke(Delegate method, object[] args) { method.DynamicInvoke(args); }
        public object SyncController_Invoke2(Delegate method, object[] args) { return method.DynamicInvoke(args); }
    }

    /// <summary>
    /// The program side of the providers engine, as a host without user interface gives it.
    /// </summary>
    class TestBackApi : IProviderEngineBackApi
    {
        public string GetLocString(EStrings v) { return v.ToString(); }
        public void ErrorBeep() { }
        public void ActionList_ClipDownloadDialog(string url) { }
        public void StartNotNetworkDevices(List<BaseEngine.DeviceInfo.DevDllNameID> list) { }
        /// <summary>
        /// The DVB devices the engine reports as started.
        /// </summary>
        public List<BaseEngine.DeviceInfo.DeviceInfo> Devices = new List<BaseEngine.DeviceInfo.DeviceInfo>();
        public List<BaseEngine.DeviceInfo.DeviceInfo> GetNotNetworkDeviceList(bool onlyStarted) { return new List<BaseEngine.DeviceInfo.DeviceInfo>(Devices); }
        public void AddCustomMetaProviders(List<Providers.Devices.NetProviders.MetaProvider> list) { }
        public void DoScanProviders(List<Providers.Provider> providers) { }
        public BaseEngine.SubChannelsUrlCollection GetSubChannelUrlCollecttion(DeviceID devID) { return null; }
        public void GetForcedDevices(List<DeviceIDWT> forceEnabledList) { }
        public Channel GetCurrentChannel() { return null; }
        public void StopCurrentChannel() { }
        public void RefreshCurrentChannel() { }
        public bool ShowScanAfterUpdateDialog(string text) { return false; }
        public void ShowErrorMessageBox(string text) { }
        public void ShowOptionsAfterErro(EOptionsPages page) { }
        public int LoginErrors;
        public void AsyncShowProviderLoginErrorMessageBox(Providers.Provider prov) { System.Threading.Interlocked.Increment(ref LoginErrors); }
        static NoPCL.PclFile F(string fname) { return NoPCL.API.Owner.File_FromUri(fname); }
        public List<Channel> Win_ChList_Load2(string fname, string psw, ref bool request_sort) { return ChList.File.ChannelsReader.Load(F(fname)); }
        public List<Channel> Win_ChList_RawLoad2(string fname) { return ChList.File.ChannelsReader.LoadRaw(F(fname)); }
        public void Win_ChList_SaveChannelList2(string fname, List<Channel> list, string psw) { ChList.File.ChannelsReader.Save(F(fname), list); }
        public bool Win_ChList_QuickSaveChannelUnsafe2(string fname, Channel ch, int index) { return ChList.File.ChannelsReader.QuickSaveChannelUnsafe(F(fname), ch, index); }
        public Encoding Win_GetTextFileEncoding(string fname) { return Encoding.UTF8; }
        public Encoding Win_GetBytesArrayEncoding(byte[] block, Encoding defEncoding) { return defEncoding; }
        public bool Win_ChList_LoadTree(string file_name, ref bool it_is_old_format, out BaseTypes.ChannelsTreeFormat.TreeParams p, List<BaseTypes.ChannelsTreeFormat.TreeNode> l, List<ETunerTypes> types) { return ChList.File.ChannelsReader.LoadTree(F(file_name), out p, l); }
        public void Win_ChList_SaveTree(string file_name, BaseTypes.ChannelsTreeFormat.TreeParams p, List<BaseTypes.ChannelsTreeFormat.TreeNode> list) { ChList.File.ChannelsReader.SaveTree(F(file_name), p, list); }
        public BaseEngine.ProxyParams GetProxyParams(bool forInternet) { return null; }
        public List<string> GetRecordDirectores() { return new List<string>(); }
        public NoPCL.PclFolder GetRecordDirectoryAndAsk() { return NoPCL.API.Owner.Folder_Empty(); }
    }
}
