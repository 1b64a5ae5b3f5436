/*
 * Defines the calls a settings dialog makes on a service's API manager, and the provider base for
 * online services. The provider keeps no API state of its own: links, the login state and dialogs
 * all go through its provider type's API manager, so that type must be an OTTBaseProviderType or
 * the casts fail. During an update only the type's TV provider, once set up, adds tasks: the
 * channel list when one is needed, then the guide, each wrapped in a CustomByProviderTask.
 */
using System.Collections.Generic;
using BaseTypes;
using JalmeTec;

namespace Providers.OTTBase
{
    /// <summary>
    /// The calls a host's dialog makes on an online service (ApiManagerBase implements them).
    /// </summary>
    public interface IProviderExtApi
    {
        bool ProviderExtApi_IsNeedLogin();
        bool ProviderExtApi_IsNeedPassword();
        VOD.IVodSource ProviderExtApi_GetVodSource();
        SessionSettings ProviderExtApi_GetStaticWayServerSettings();
        bool ProviderExtApi_ChangeServerSettingsIfNeed(SessionSettings ss);
        void ProviderExtApi_RequestSettings(OTTBaseProvider.OnReceiveSettinsEventHandler proc);
    }

    /// <summary>
    /// A provider of an online service (its TV channels, or its films): links, lists and guides
    /// come from the service's API manager.
    /// </summary>
    public class OTTBaseProvider : Provider
    {
        public delegate void OnReceiveSettinsEventHandler(SessionSettings ss);

        public OTTBaseProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
            // DVB EPG parsing is turned off for every online provider.
            ProviderParams.m_DvbEpgParseMode = EDvbEpgParseMode.Disabled;
        }

        internal ApiManagerBase GetApiManager()
        {
            return ((OTTBaseProviderType)GetProviderType()).GetApiManager();
        }

        public override AvailableFunctions GetAvailableFunctions()
        {
            return AvailableFunctions.Guide;
        }

        public override EChannelPropertesDlgType GetChannelPropertiesDlgType()
        {
            return EChannelPropertesDlgType.InternetTV;
        }

        public override bool IsRequestSetup()
        {
            // Setup is needed only when the type has no login and the API manager says a login is
            // required; a service that needs no login never asks.
            return string.IsNullOrEmpty(((OTTBaseProviderType)GetProviderType()).m_Login) && GetApiManager().ProviderExtApi_IsNeedLogin();
        }

        public override void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
        {
            // Every OTT provider opens CydanorOptionsTvDlg, passing the type and the manager's
            // last login error.
            PEMain.st.Dialogs.CydanorOptionsTvDlg(owner, (OTTBaseProviderType)GetProviderType(), GetApiManager().m_LoginError, result_action);
        }

        public override string GetUpdateLinkState()
        {
            return GetApiManager().m_LastGetUrlState;
        }

        public override bool UpdateDynamicUrlBeforeOpenChannel(GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi, bool forceNewSession)
        {
            return GetApiManager().GetUrl(prms, resultApi, forceNewSession);
        }

        internal bool IsTvProvider()
        {
            // A reference comparison: the film provider of the same type gives false.
            return this == ((OTTBaseProviderType)GetProviderType()).GetTvProvider();
        }

        /// <summary>
        /// The service's channel list; null when the channels come otherwise.
        /// </summary>
        internal virtual ChannelListBaseCommand MakeChannelListCommand()
        {
            return null;
        }

        internal virtual GuideBaseCommand MakeGuideCommand()
        {
            return null;
        }

        /// <summary>
        /// The TV provider queues the channel list, then the guide.
        /// </summary>
        public override void GetTaskListForProviderUpdate(UpdateProviderRequestParams p)
        {
            // The film provider, and a TV provider that still needs setup, add no tasks.
            if (!IsTvProvider() || IsRequestSetup())
                return;
            ChannelListBaseCommand list = p.bNeedChannelList ? MakeChannelListCommand() : null;
            if (list != null)
                p.m_Tasks.Add(new CustomByProviderTask(list));
            // The guide is added even when no channel list is needed, and after the list when
            // there is one, so the list comes first.
            GuideBaseCommand guide = MakeGuideCommand();
            if (guide != null)
                p.m_Tasks.Add(new CustomByProviderTask(guide));
        }
    }
}
