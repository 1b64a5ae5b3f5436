/*
 * Supplies the callbacks the providers engine needs from its host. Device, channel-file, proxy and
 * record-directory requests are forwarded to the engine, ChListFile and NetFunctions. UI requests
 * such as beeps, dialogs and message boxes do nothing or only write a log. Localized strings are
 * simply enum names. The two channel-switching methods do nothing while any recording runs, so
 * scheduled recordings keep their tuner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BaseTypes;
using BaseEngine;
using Providers;
using ChFormat;
using ProgDvbEngine;
using ProvidersEngine;
using ChList;


namespace NetSchedulerService
{
    class ServiceBackApiImplementation : IProviderEngineBackApi
    {
        EngineAndProvidersManager _EngineAndProvidersManager;
        internal ServiceBackApiImplementation(EngineAndProvidersManager p)
        {
            _EngineAndProvidersManager = p;
        }

        /// <summary>
        /// Nothing is translated; the enum member name is returned as is.
        /// </summary>
        public string GetLocString(EStrings v)
        {
            return v.ToString();
        }
        
        public void ErrorBeep()
        {
        }
        public void ActionList_ClipDownloadDialog(string url)
        {
        }
        public void StartNotNetworkDevices(List<BaseEngine.DeviceInfo.DevDllNameID> list)
        {
            Engine.StartDevices(list);
        }
        public List<BaseEngine.DeviceInfo.DeviceInfo> GetNotNetworkDeviceList(bool onlyStarted)
        {
            List<BaseEngine.DeviceInfo.DeviceInfo> list = new List<BaseEngine.DeviceInfo.DeviceInfo>();
            // DeviceFunctions fills a fresh list, and onlyStarted is passed through unchanged.
            DeviceFunctions.GetList(list, onlyStarted);
            return list;
        }
        public BaseEngine.SubChannelsUrlCollection GetSubChannelUrlCollecttion(BaseTypes.DeviceID devID)
        { return DeviceFunctions.GetSubChannelUrlCollecttion(devID); }

        public void AddCustomMetaProviders(List<Providers.Devices.NetProviders.MetaProvider> list)
        { }
        public void GetForcedDevices(List<DeviceIDWT> forceEnabledList)
        {}



        public Channel GetCurrentChannel()
        {
            return Engine.GetCurrentChannel();
        }
        /// <summary>
        /// Stopping goes through the same path as switching, using a default-constructed ChannelID
        /// and keeping the current tunings.
        /// </summary>
        public void StopCurrentChannel()
        {
            if (ProgDvbEngine.Record.API.IsAnyRecording())
                return;

            EngineAndProvidersManager.SetCurrentChannel(new ChannelID(), ESetChildChannelMode.KeepingCurrentTunings);
        }
        /// <summary>
        /// Re-sets the current channel by its own ID, which runs the provider URL refresh again. It
        /// does nothing if there is no current channel.
        /// </summary>
        public void RefreshCurrentChannel()
        {
            if (ProgDvbEngine.Record.API.IsAnyRecording())
                return;

            Channel ch = Engine.GetCurrentChannel();
            if (ch != null)
            {
                EngineAndProvidersManager.SetCurrentChannel(ch.m_ID, ESetChildChannelMode.KeepingCurrentTunings);
            }
        }

        public void DoScanProviders(List<Provider> providers) { }
        public bool ShowScanAfterUpdateDialog(string text) { return false; }
        public void ShowErrorMessageBox(string text)
        {
            ServiceTools.Log("ErrorMessageBox: " + text);
        }
        public void ShowOptionsAfterErro(ProvidersEngine.EOptionsPages page)
        { }
        public void AsyncShowProviderLoginErrorMessageBox(Providers.Provider prov)
        {}



        public List<BaseTypes.Channel> Win_ChList_Load2(string fname, string psw, ref bool request_sort)
        { return ChListFile.Load2(fname, psw, ref request_sort); }
        public List<BaseTypes.Channel> Win_ChList_RawLoad2(string fname)
        { return ChListFile.RawLoad2(fname); }

        public void Win_ChList_SaveChannelList2(string fname, List<BaseTypes.Channel> list, string psw)
        { ChListFile.SaveChannelList2(fname, list, psw); }
        public bool Win_ChList_QuickSaveChannelUnsafe2(string fname, BaseTypes.Channel ch, int index)
        { return ChListFile.QuickSaveChannelUnsafe2(fname, ch, index); }

        /// <summary>
        /// The file is never read; every text file is treated as UTF-8.
        /// </summary>
        public Encoding Win_GetTextFileEncoding(string fname)
        { return Encoding.UTF8; }
        /// <summary>
        /// The block is not inspected; the caller's default encoding is returned.
        /// </summary>
        public Encoding Win_GetBytesArrayEncoding(byte[] block, Encoding defEncoding)
        { return defEncoding; }

        //Tree
        public bool Win_ChList_LoadTree(string file_name, ref bool it_is_old_format, out BaseTypes.ChannelsTreeFormat.TreeParams p, List<BaseTypes.ChannelsTreeFormat.TreeNode> l, List<ETunerTypes> types)
        { p = new BaseTypes.ChannelsTreeFormat.TreeParams(); return ChListFile.LoadTree(file_name, p, l, ref it_is_old_format, types); }
        public void Win_ChList_SaveTree(string file_name, BaseTypes.ChannelsTreeFormat.TreeParams p, List<BaseTypes.ChannelsTreeFormat.TreeNode> list)
        { ChListFile.SaveTree(file_name, p, list); }
        public BaseEngine.ProxyParams GetProxyParams(bool forInternet)
        {
            return NetFunctions.Proxy_FromEngine(forInternet);
        }



        /// <summary>
        /// Collects up to three directories in order 1, 2, 3, skipping null or empty ones. If only
        /// 1 and 3 are set, the result is [Directory1, Directory3].
        /// </summary>
        public List<string> GetRecordDirectores()
        {
            List<string> list = new List<string>();
            ProgDvbEngine.Record.CRecordSettings s = ProgDvbEngine.Record.API.GetSettings();
            if (!string.IsNullOrEmpty(s.m_Directory1))
                list.Add(s.m_Directory1);
            if (!string.IsNullOrEmpty(s.m_Directory2))
                list.Add(s.m_Directory2);
            if (!string.IsNullOrEmpty(s.m_Directory3))
                list.Add(s.m_Directory3);
            return list;
        }

        /// <summary>
        /// Asks nothing. With no configured directory it returns the empty folder; otherwise it
        /// returns the first non-empty directory.
        /// </summary>
        public NoPCL.PclFolder GetRecordDirectoryAndAsk()
        {
            List<string> list = GetRecordDirectores();
            if (list.Count <= 0)
                return NoPCL.API.Owner.Folder_Empty();
            return NoPCL.API.Owner.Folder_FromPath(list[0]);
        }
    }
}
