/*
 * Supplies the providers engine with a channel list and a dialogs implementation suited to a
 * process that has no user interface. ChannelListService loads channels from the default channel
 * path under the service's application data folder. CServiceDialogsInterface answers every dialog
 * request without showing anything: the two bool methods return false, and the rest return at
 * once. Because of this, no DialogResultAction passed in is ever invoked here.
 */
using System.Collections.Generic;
using BaseTypes;
using ProvidersEngine;
using ChList;

namespace NetSchedulerService
{
    public class ChannelListService : ChannelList
    {
        /// <summary>
        /// The path is built from ServiceTools.GetApplicationDataPathFolder. The constructor is
        /// internal, so only this assembly creates the list;
        /// EngineAndProvidersManager.ProvidersEngine does so.
        /// </summary>
        internal ChannelListService()
            : base(ChList.ChannelList.GetDefaultChannelsPath2(ServiceTools.GetApplicationDataPathFolder())) { }
    }
    public class CServiceDialogsInterface : IDialogsInterface
    {
        /// <summary>
        /// Always false, and the two channel lists are never read.
        /// </summary>
        public bool ScannerReportDlg(MyDialogOwner parent, List<Channel> new_channel_list, List<Channel> old_channel_list)
        { return false; }
        public bool ChannelListPropertiesDlg(MyDialogOwner parent, ChList.ChannelTree tree, bool new_form)
        { return false; }

        //Add/edit providers
        public void InternetTVOptionsDlg(MyDialogOwner owner, Providers.Provider baseProv, BaseTypes.DeviceID baseDeviceID, DialogResultAction action)
        { }
        public void IptvOptionsDlg(MyDialogOwner owner, Providers.CustomListProvider prov, DialogResultAction action)
        {}
        public void SatIpOptionsDlg(MyDialogOwner owner, Providers.SatIpProviderType prov, DialogResultAction action)
        { }
        public void IptvBlindSearchOptionsDlg(MyDialogOwner owner, Providers.BlindSearchIPTVProvider prov, DialogResultAction action)
        { }
        public void IptvBlindSearchScanDlg(Providers.BlindSearchIPTVProvider prov)
        { }
        public void CydanorOptionsTvDlg(MyDialogOwner owner, Providers.OTTBase.OTTBaseProviderType prov, string err, DialogResultAction action)
        { }


        public void BDADeviceOptionsDlg(MyDialogOwner owner, BaseTypes.DeviceID devID, DialogResultAction action)
        { }
        public void CableTranspondersListDlg(MyDialogOwner owner, Providers.DvbTunerProvider prv, DialogResultAction action)
        { }
        public void LnbSettingDlg(MyDialogOwner owner, Providers.Satellite.Objects.Lnb lnb, DialogResultAction result_action)
        { }
        public void DiseqPositionerDlg(MyDialogOwner owner, Providers.Satellite.Objects.Positioner obj, DialogResultAction result_action)
        { }
        public void SwitchSettingsDlg(MyDialogOwner owner, Providers.Satellite.Objects.Switch sw, DialogResultAction action)
        { }
    }
}
