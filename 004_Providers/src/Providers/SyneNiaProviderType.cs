/*
 * Provider type for a family of servers that share one XML API path. Users pick or enter a host,
 * and the path is appended when the URL is stored.
 */
using Providers.Devices;
using Providers.OTTBase;
using Providers.SyneNia;

namespace Providers
{
	public class SyneNiaProviderType : SyneNiaProviderTypeBase
	{
        static ApiManager _m = new ApiManager();

        public SyneNiaProviderType()
            : base(NetProviders.g_SyneNia.m_BaseDeviceID)
        {
        }
        public override string GetSiteUrl()
        {
            return "";
        }
        public override string GetEpgAliasID()
        {
            return "SyneNia";
        }
        public override string GetApiServerUrlOrNull()
        {
            int bound = ApiServerUrl.Length - "/iptv/api/v1/xml".Length;
            if (bound <= 0)
                return ApiServerUrl;
            return ApiServerUrl.Substring(0, bound);
        }
        public override void SetApiServerUrl(string s)
        {
            // This stores the full endpoint, so GetApiServerUrlOrNull returns s again.
            ApiServerUrl = s + "/iptv/api/v1/xml";
        }
        protected override string GetDefaultApiServerUrl()
        {
            return "http://core.rodnoe.tv/iptv/api/v1/xml";
        }
        public override string[] GetApiServerUrlCasesOrNull()
        {
            // Hosts only, without the path, in the form SetApiServerUrl expects. The names list
            // has four entries in the same order.
            return new string[] { "http://core.nasche.tv", "http://core.rodnoe.tv", "http://core.techno4fr1n.link", "http://core.teleprom.tv" };
        }
        public override string[] GetApiServerNamesCasesOrNull()
        {
            return new string[] { "nasche.tv", "rodnoe.tv", "top.tv", "teleprom.tv" };
        }
        public static string GetProvidersTextList()
        {
            return "nasche.tv, rodnoe.tv, top.tv, teleprom.tv... ";
        }
        internal override Providers.OTTBase.ApiManagerBase GetApiManager()
        {
            return _m;
        }
        public override BaseTypes.EpgAliasFileID GetEpgSourceFileID()
        {
            return new BaseTypes.EpgAliasFileID("TeleportTVID");
        }
    }
}
