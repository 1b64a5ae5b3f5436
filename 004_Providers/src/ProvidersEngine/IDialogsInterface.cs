/*
 * Declares the dialogs the providers engine needs the host program to show, so that the engine
 * reaches the user interface only through this interface. They cover the channel-scan report,
 * channel list properties, the option dialogs for each kind of provider, and the settings of
 * tuners, LNBs, positioners and switches.
 */
using System.Collections.Generic;
using BaseTypes;

namespace ProvidersEngine
{
    /// <summary>
    /// The dialogs the providers engine asks the program to show.
    /// </summary>
    public interface IDialogsInterface
    {
        bool ScannerReportDlg(MyDialogOwner parent, List<Channel> new_channel_list, List<Channel> old_channel_list);
        bool ChannelListPropertiesDlg(MyDialogOwner parent, ChList.ChannelTree tree, bool new_form);

        //Add/edit providers
        void IptvOptionsDlg(MyDialogOwner owner, Providers.CustomListProvider prov, DialogResultAction action);
        void SatIpOptionsDlg(MyDialogOwner owner, Providers.SatIpProviderType prov, DialogResultAction action);
        void IptvBlindSearchOptionsDlg(MyDialogOwner owner, Providers.BlindSearchIPTVProvider prov, DialogResultAction action);
        /// <summary>
        /// The only dialog here that takes neither an owner nor a result action.
        /// </summary>
        void IptvBlindSearchScanDlg(Providers.BlindSearchIPTVProvider prov);
        void CydanorOptionsTvDlg(MyDialogOwner owner, Providers.OTTBase.OTTBaseProviderType prov, string err, DialogResultAction action);

        /// <summary>
        /// Like the provider dialogs above, these return nothing, so any outcome reaches the engine
        /// only through the DialogResultAction they are given.
        /// </summary>
        void BDADeviceOptionsDlg(MyDialogOwner owner, DeviceID devID, DialogResultAction action);
        void CableTranspondersListDlg(MyDialogOwner owner, Providers.DvbTunerProvider prv, DialogResultAction action);
        void LnbSettingDlg(MyDialogOwner owner, Providers.Satellite.Objects.Lnb lnb, DialogResultAction result_action);
        void DiseqPositionerDlg(MyDialogOwner owner, Providers.Satellite.Objects.Positioner obj, DialogResultAction result_action);
        void SwitchSettingsDlg(MyDialogOwner owner, Providers.Satellite.Objects.Switch sw, DialogResultAction action);
    }
}
