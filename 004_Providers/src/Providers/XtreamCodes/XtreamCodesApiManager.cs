/*
 * Shared manager for the Xtream Codes provider, with the active provider type kept in a static
 * field. A session is created locally with the login as its id and no token, and no login step is
 * required. Every Make* factory returns null. There is no VOD source or static server settings,
 * and a server-settings change always reports success.
 */
using BaseTypes;
using Providers.Devices;
using Providers.OTTBase;

namespace Providers.XtreamCodes
{
    class XtreamCodesApiManager : Providers.OTTBase.ApiManagerBase
    {
        internal static XtreamCodesProviderType g_ProviderType;
        /// <summary>
        /// Instance used by the series-info commands and for their log output.
        /// </summary>
        public static XtreamCodesApiManager _m = new XtreamCodesApiManager();
        public override Providers.OTTBase.OTTBaseProviderType GetProviderType()
        {
            return g_ProviderType;
        }

        protected override void SetProviderType(OTTBaseProviderType prov)
        {
            g_ProviderType = (XtreamCodesProviderType)prov;
        }

        internal override DeviceID GetVodDeviceID()
        {
            return VirtualDevID.g_RodinaVodDeviceID.m_ID;
        }

        /// <summary>
        /// Always succeeds and replaces the session on each call. If no provider type has been set,
        /// the SID is left at its default.
        /// </summary>
        internal override bool TryLoginIfNeed()
        {
            m_Session = new Session();
            if (g_ProviderType != null)
            {
                m_Session.m_SID = g_ProviderType.m_Login;
            }            
            m_SessionState = ESessionState.Session;            
            return true;
        }

        protected override LoginBaseCommand MakeLoginCommand()
        {
            return null;
        }

        protected override PreLoginBaseCommand MakePreLoginCommand()
        {
            return null;
        }

        protected override LogoutBaseCommand MakeLogoutCommand()
        {
            return null;
        }

        protected override GetUrlBaseCommand MakeGetUrlCommand(GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi)
        {
            return null;
        }

        protected override GetSettingsBaseCommand MakeGetSettingsCommand(OTTBaseProvider.OnReceiveSettinsEventHandler proc)
        {
            return null;
        }

        protected override SetSettingsBaseCommand MakeSetSettingsCommand(SessionSettings ss, bool bUpdateListAfterSettings)
        {
            return null;            
        }

        public override bool ProviderExtApi_IsNeedLogin()
        {
            return false;
        }

        public override VOD.IVodSource ProviderExtApi_GetVodSource()
        {
            return null;
        }

        public override SessionSettings ProviderExtApi_GetStaticWayServerSettings()
        {
           return null;
        }

        /// <summary>
        /// Returns true without reading the passed settings.
        /// </summary>
        public override bool ProviderExtApi_ChangeServerSettingsIfNeed(SessionSettings ss)
        {
            return true;
        }

    }
}
