using Providers.OTTBase;

namespace Providers.ShuraTV
{
    /// <summary>
    /// Session-less: the login is the list's user ID, and the list carries the links, so no
    /// login, link or settings request is made.
    /// </summary>
    class ShuraTVApiManager : ApiManagerBase
    {
        internal static ShuraTVProviderType g_ProviderType;
        public static ShuraTVApiManager _m = new ShuraTVApiManager();

        public override OTTBaseProviderType GetProviderType() { return g_ProviderType; }
        protected override void SetProviderType(OTTBaseProviderType prov) { g_ProviderType = (ShuraTVProviderType)prov; }
        internal override BaseTypes.DeviceID GetVodDeviceID() { return BaseTypes.DeviceID.Empty(); }

        internal override bool TryLoginIfNeed()
        {
            m_Session = new Session();
            if (g_ProviderType != null)
                m_Session.m_SID = g_ProviderType.m_Login;
            m_SessionState = ESessionState.Session;
            return true;
        }

        protected override LoginBaseCommand MakeLoginCommand() { return null; }
        protected override LogoutBaseCommand MakeLogoutCommand() { return null; }
        /// <summary>
        /// The channel already holds its link from the list.
        /// </summary>
        protected override GetUrlBaseCommand MakeGetUrlCommand(GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi) { return null; }
        protected override GetSettingsBaseCommand MakeGetSettingsCommand(OTTBaseProvider.OnReceiveSettinsEventHandler proc) { return null; }
        protected override SetSettingsBaseCommand MakeSetSettingsCommand(SessionSettings ss, bool bUpdateListAfterSettings) { return null; }

        public override bool ProviderExtApi_IsNeedPassword() { return false; }
    }
}
