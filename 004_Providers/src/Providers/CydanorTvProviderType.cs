/*
 * Sets up an OTT provider type with separate TV and VOD providers on two virtual device IDs,
 * applies defaults, then starts the shared API manager with this type. The API server URL is
 * stored with an "/api/xml" suffix: the setter appends it and the getter cuts it back off.
 */
namespace Providers {
    public class CydanorTvProviderType : OTTBase.OTTBaseProviderType {
        public CydanorTvProviderType()
            : base(Devices.VirtualDevID.g_CydanorTvDeviceID) {

            m_TvProvider = new CydanorTvProvider(Devices.VirtualDevID.g_CydanorTvDeviceID, this);
            m_VodProvider = new CydanorTvProvider(Devices.VirtualDevID.g_CydanorVodDeviceID, this);
            SetDefault();
            
            // GetApiManager returns one static manager instance, so every call here reaches the
            // same object.
            GetApiManager().Start(this);
        }
        public override string GetSiteUrl() {
            return "www.cydanor.tv";
        }
        protected override string GetDefaultApiServerUrl() {
            return "http://iptv.cydanor.tv/api/xml";
        }
        public override string GetApiServerUrlOrNull() {
            // Removes the last eight characters, which is the suffix's length. A 30-character
            // stored URL yields its first 22 characters, and one of eight characters or fewer
            // comes back whole.
            var l = ApiServerUrl.Length - "/api/xml".Length;
            if (l <= 0)
                return ApiServerUrl;
            return ApiServerUrl.Substring(0, l);
        }
        public override void SetApiServerUrl(string s) {
            ApiServerUrl = s + "/api/xml";
        }
        public override string[] GetApiServerUrlCasesOrNull() {
            return new string[] {
                                    "http://iptv.cydanor.tv",
                                    "http://iptvn.idc.md",
                                    "http://iptv.moi-dom.tv"
                                };
        }
        public override string[] GetApiServerNamesCasesOrNull() {
            return new string[] { "Cydanor TV", "IDC", "Moi-dom" };
        }
        public static string GetProvidersTextList() {
            return "Cydanor TV, IDC, Moi-dom";
        }
        public override BaseTypes.EpgAliasFileID GetEpgSourceFileID() {
            return new BaseTypes.EpgAliasFileID(Providers.CydanorTV.API.GuideCommand.EpgAliasFileID);
        }
        internal override OTTBase.ApiManagerBase GetApiManager() {
            return Providers.CydanorTV.ApiManager.g_CydanorApi;
        }
    }
}
