/*
 * API manager for one service, shared through a static instance, that fixes its EPG source file ID
 * and its API base address.
 */
namespace Providers.SyneNia
{
    class RodnoeTVApiManager : ApiManager
    {
        public static RodnoeTVApiManager _m = new RodnoeTVApiManager();
        public override BaseTypes.EpgAliasFileID GetEpgSourceFileID() { return new BaseTypes.EpgAliasFileID("RodnoeTVID"); }
        public override string GetRootUrl() { return "httр://core.rodnoe.tv"; }
        public override string GetApiBaseURL() { return "http://core.rodnoe.tv/iptv/api/v1/xml"; }


    }
}
