/*
 * Connects SovokTV to the shared ApiManager base by creating its own command objects and keeping
 * its provider type in a static field. Login and logout use the SovokTV command classes, while the
 * URL and settings factories build their own commands. VOD is not offered: the device ID is empty
 * and no VOD source is returned.
 */
using BaseTypes;
using Providers.CydanorTV;
using Providers.OTTBase;
using Providers.SovokTV.API;
using VOD;

namespace Providers.SovokTV
{
    /// <summary>
    /// SovokTV reuses the CydanorTV commands and supplies its own login and logout.
    /// </summary>
    internal class SovokTvApiManager : ApiManager
    {
        /// <summary>
        /// One shared instance that other code reaches through this field.
        /// </summary>
        public static SovokTvApiManager g_SovokApi = new SovokTvApiManager();
        private static SovokTvProviderType g_ProviderType;

        public override OTTBaseProviderType GetProviderType()
        {
            return g_ProviderType;
        }

        protected override void SetProviderType(OTTBaseProviderType prov)
        {
            // The cast throws InvalidCastException if a provider type of another kind is passed.
            g_ProviderType = (SovokTvProviderType)prov;
        }

        internal override DeviceID GetVodDeviceID()
        {
            // No VOD device is used for this provider.
            return DeviceID.Empty();
        }

        protected override LoginBaseCommand MakeLoginCommand()
        {
            return new LoginCommand(this);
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
            return new GetSettingsCommand(this, proc);
        }
        protected override SetSettingsBaseCommand MakeSetSettingsCommand(SessionSettings ss, bool bUpdateListAfterSettings)
        {
            // The constructor reports through needSet whether the settings command should be sent;
            // when it is false, null is returned in place of the command.
            var cmd = new SetSettingsCommand(this, ss, out bool needSet, bUpdateListAfterSettings);
            return needSet ? cmd : null;
        }
        public override IVodSource ProviderExtApi_GetVodSource()
        {
            return null;
        }
    }
}
