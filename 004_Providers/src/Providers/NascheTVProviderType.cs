using Providers.Devices;
using Providers.SyneNia;

namespace Providers
{
	/// <summary>
	/// NascheTV: a SyneNia family service on its own server.
	/// </summary>
	public class NascheTVProviderType : SyneNiaProviderTypeBase
	{
        static ApiManager _m = new ApiManager();
        public NascheTVProviderType()
            : base(NetProviders.g_NascheTV.m_BaseDeviceID)
        {
            // The NascheTV provider replaces the one the base constructor made.
            m_TvProvider = new NascheTVProvider(this);
        }
        public override string GetSiteUrl()
        {
            return "www.nasche.tv";
        }
        public override string GetEpgAliasID()
        {
            return "NascheTV";
        }
        protected override string GetDefaultApiServerUrl()
        {
            return "http://core.nasche.tv/iptv/api/v1/xml";
        }
        internal override Providers.OTTBase.ApiManagerBase GetApiManager()
        {
            return _m;
        }
        public override BaseTypes.EpgAliasFileID GetEpgSourceFileID()
        {
            return new BaseTypes.EpgAliasFileID("NascheTVID");
        }
    }
}
