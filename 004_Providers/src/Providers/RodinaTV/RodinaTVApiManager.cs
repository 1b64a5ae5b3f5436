/*
 * API manager for Rodina TV. It supplies the provider's command classes, including a pre-login
 * command, to the shared ApiManagerBase, keeps the provider type in a static field and lazily
 * creates one VOD source. The static _m instance is the manager that the Rodina VOD source and VOD
 * commands bind to.
 */
using Providers.OTTBase;
using BaseTypes;
using VOD;
using Providers.Devices;
using System.Web;

namespace Providers.RodinaTV
{
    internal class RodinaTVApiManager : ApiManagerBase
    {
        /// <summary>
        /// Static and shared by all instances; set through SetProviderType.
        /// </summary>
        internal static RodinaTvProviderType g_ProviderType;
        internal string m_lastRandomString = "";
        internal string m_lastSID = "";

        public static RodinaTVApiManager _m = new RodinaTVApiManager();

        private RodinaTvVodSource RodinaTvVodSource;

        #region Base params
        public override OTTBaseProviderType GetProviderType()
        {
            return g_ProviderType;
        }

        protected override void SetProviderType(OTTBaseProviderType prov)
        {
            g_ProviderType = (RodinaTvProviderType)prov;
        }

        internal override DeviceID GetVodDeviceID()
        {
            return VirtualDevID.g_RodinaVodDeviceID.m_ID;
        }

        protected override LoginBaseCommand MakeLoginCommand()
        {
            return new LoginCommand(this);
        }

        protected override PreLoginBaseCommand MakePreLoginCommand()
        {
            return new PreLoginCommand(this);
        }

        protected override LogoutBaseCommand MakeLogoutCommand()
        {
            return new LogoutCommand(this);
        }

        protected override GetUrlBaseCommand MakeGetUrlCommand(GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi)
        {
            return new GetUrlCommand(this, prms, resultApi);
        }

        protected override GetSettingsBaseCommand MakeGetSettingsCommand(OTTBaseProvider.OnReceiveSettinsEventHandler proc)
        {
            // Unlike the login, logout and URL factories, the settings commands here get no
            // manager argument.
            return new GetSettingsCommand(proc);
        }

        /// <summary>
        /// Returns null when the command's constructor reports no changes in ss.
        /// </summary>
        protected override SetSettingsBaseCommand MakeSetSettingsCommand(SessionSettings ss, bool bUpdateListAfterSettings)
        {
            bool bHasChanges = false;
            SetSettingsCommand c = new SetSettingsCommand(ss, out bHasChanges, bUpdateListAfterSettings);
            if (!bHasChanges)
            {
                c = null;
            }
            return c;
        }
        #endregion

        #region Ext API
        /// <summary>
        /// Created once and reused, so its cached genres persist between calls.
        /// </summary>
        public override VOD.IVodSource ProviderExtApi_GetVodSource()
        {
            if (RodinaTvVodSource == null)
            {
                RodinaTvVodSource = new RodinaTvVodSource();
            }
            return RodinaTvVodSource;
        }
        #endregion
    }
}
