/*
 * Defines an OTT provider type with a fixed site, default API server and EPG alias file ID, HLS
 * playback, and a Server setting saved alongside the base settings. Construction mirrors the other
 * OTT types: the ShuraTVProvider and defaults are set up before ShuraTVApiManager._m.Start(this).
 * GetApiManager returns that same shared manager.
 */
using System.Web;

namespace Providers
{
    public class ShuraTVProviderType : Providers.OTTBase.OTTBaseProviderType
    {
        /// <summary>
        /// This field is static, so every instance shares the value and the last Load wins.
        /// </summary>
        public static string g_Server = "1";
        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);

            ini.WriteString(key, "Server", g_Server);
        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            // Falls back to "1" when the key is absent, and is read before base.Load runs.
            g_Server = ini.ReadString(key, "Server", "1");

            base.Load(ini, key);
        }

        public override bool IsRequestParentPassword()
        {
            return false;
        }

        public override string GetSiteUrl()
        {
            return "www.shura.tv";
        }

        protected override string GetDefaultApiServerUrl()
        {
            return "http://pl.tvshka.net";
        }

        public override BaseTypes.EpgAliasFileID GetEpgSourceFileID()
        {
            return new BaseTypes.EpgAliasFileID(Providers.ShuraTV.GuideCommand.EpgAliasFileID);
        }

        public override bool IsNeedUseHLS()
        {
            return true;
        }

        public ShuraTVProviderType():
            base(Providers.Devices.NetProviders.g_ShuraTV.m_BaseDeviceID)
        {
            m_TvProvider = new ShuraTVProvider(Providers.Devices.NetProviders.g_ShuraTV.m_BaseDeviceID, this);
            SetDefault();

            Providers.ShuraTV.ShuraTVApiManager._m.Start(this);
        }

        internal override Providers.OTTBase.ApiManagerBase GetApiManager()
        {
            return Providers.ShuraTV.ShuraTVApiManager._m;
        }
    }
}
