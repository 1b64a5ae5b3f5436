/*
 * Declares the calls the providers engine makes back into its host program. These cover localized
 * strings and the error beep, devices that are not network devices, the current channel, scans and
 * message boxes, channel list and tree files, text encodings, proxy settings and recording
 * folders.
 */
using System.Collections.Generic;
using System.Text;
using BaseTypes;

namespace ProvidersEngine
{
    /// <summary>
    /// What the providers engine asks of the program that hosts it.
    /// </summary>
    public interface IProviderEngineBackApi
    {
        string GetLocString(EStrings v);
        void ErrorBeep();
        void ActionList_ClipDownloadDialog(string url);
        void StartNotNetworkDevices(List<BaseEngine.DeviceInfo.DevDllNameID> list);
        List<BaseEngine.DeviceInfo.DeviceInfo> GetNotNetworkDeviceList(bool onlyStarted);
        BaseEngine.SubChannelsUrlCollection GetSubChannelUrlCollecttion(DeviceID devID);
        void AddCustomMetaProviders(List<Providers.Devices.NetProviders.MetaProvider> list);
        void GetForcedDevices(List<DeviceIDWT> forceEnabledList);

        Channel GetCurrentChannel();
        void StopCurrentChannel();
        void RefreshCurrentChannel();

        void DoScanProviders(List<Providers.Provider> providers);
        bool ShowScanAfterUpdateDialog(string text);
        void ShowErrorMessageBox(string text);
        void ShowOptionsAfterErro(EOptionsPages page);
        void AsyncShowProviderLoginErrorMessageBox(Providers.Provider prov);

        /// <summary>
        /// request_sort is passed by ref, so the loader can set it to tell the caller to sort the
        /// list it returns.
        /// </summary>
        List<Channel> Win_ChList_Load2(string fname, string psw, ref bool request_sort);
        List<Channel> Win_ChList_RawLoad2(string fname);
        void Win_ChList_SaveChannelList2(string fname, List<Channel> list, string psw);
        bool Win_ChList_QuickSaveChannelUnsafe2(string fname, Channel ch, int index);
        Encoding Win_GetTextFileEncoding(string fname);
        Encoding Win_GetBytesArrayEncoding(byte[] block, Encoding defEncoding);
        /// <summary>
        /// The lists l and types are filled in place rather than returned, p comes back as an out
        /// value and it_is_old_format by ref.
        /// </summary>
        bool Win_ChList_LoadTree(string file_name, ref bool it_is_old_format, out BaseTypes.ChannelsTreeFormat.TreeParams p, List<BaseTypes.ChannelsTreeFormat.TreeNode> l, List<ETunerTypes> types);
        void Win_ChList_SaveTree(string file_name, BaseTypes.ChannelsTreeFormat.TreeParams p, List<BaseTypes.ChannelsTreeFormat.TreeNode> list);

        /// <summary>
        /// The bool chooses which of the host's proxy settings are wanted.
        /// </summary>
        BaseEngine.ProxyParams GetProxyParams(bool forInternet);
        List<string> GetRecordDirectores();
        NoPCL.PclFolder GetRecordDirectoryAndAsk();
    }
}
