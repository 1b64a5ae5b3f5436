using Providers.Devices;
using Providers.OTTBase;
using Providers.SyneNia;


namespace Providers
{
	public class RodnoeTVProviderType : SyneNiaProviderTypeBase
	{
        /// <summary>
        /// One API manager shared by every instance of this type.
        /// </summary>
        static ApiManager _m = new ApiManager();
        public RodnoeTVProviderType()
            : base(NetProviders.g_RodnoeTV.m_BaseDeviceID)
        {
            // The RodnoeTV provider replaces the one the base constructor made.
            m_TvProvider = new RodnoeTVProvider(this);
        }
        public override string GetSiteUrl()
        {
            return "www.rodnoe.tv";
        }
        public override string GetEpgAliasID()
        {
            return "RodnoeTV";
        }
        protected override string GetDefaultApiServerUrl()
        {
            // Full XML API endpoint, unlike SyneNiaProviderType which stores the host and
            // appends the path itself.
            return "http://core.rodnoe.tv/iptv/api/v1/xml";
        }
        internal override Providers.OTTBase.ApiManagerBase GetApiManager()
        {
            return _m;
        }
        public override BaseTypes.EpgAliasFileID GetEpgSourceFileID()
        {
            // EPG file ID differs from the alias ID returned by GetEpgAliasID.
            return new BaseTypes.EpgAliasFileID("RodnoeTVID");
        }
    }
}
