/*
 * Sets up VelrenorTV without any server login. TryLoginIfNeed builds a local session whose SID is
 * the configured login and marks it active, and it always reports success. Each command factory
 * returns null, so there is no provider-specific login, logout, URL or settings command. A
 * settings-server change always reports true without doing anything. The provider type sits in a
 * static field set through SetProviderType and read when the session is built.
 */
using BaseTypes;
using Providers.Devices;
using Providers.OTTBase;
using Providers.SovokTV;
using VOD;

namespace Providers.VelrenorTV
{
    internal class VelrenorTvApiManager : ApiManagerBase
    {
        public static VelrenorTvApiManager _m = new VelrenorTvApiManager();
        internal static VelrenorTVProviderType g_ProviderType;

        public override OTTBaseProviderType GetProviderType()
        {
            return g_ProviderType;
        }
        protected override void SetProviderType(OTTBaseProviderType prov)
        {
            g_ProviderType = (VelrenorTVProviderType)prov;
        }

        internal override DeviceID GetVodDeviceID()
        {
            // The VOD device ID comes from a shared virtual device entry, not from this provider.
            return VirtualDevID.g_RodinaVodDeviceID.m_ID;
        }

        internal override bool TryLoginIfNeed()
        {
            // Each call replaces any earlier session with a new one.
            m_Session= new Session();
            // If the provider type has not been set yet, the SID keeps whatever value a new
            // Session starts with.
            if (g_ProviderType != null) m_Session.m_SID = g_ProviderType.m_Login;
            // The state is set to Session even when no login value was available.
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

        public override IVodSource ProviderExtApi_GetVodSource()
        {
            return null;
        }
        public override SessionSettings ProviderExtApi_GetStaticWayServerSettings()
        {
            return null;
        }
        /// <summary>
        /// Returns true without changing the settings.
        /// </summary>
        public override bool ProviderExtApi_ChangeServerSettingsIfNeed(SessionSettings ss)
        {
            return true;
        }
    }
}
