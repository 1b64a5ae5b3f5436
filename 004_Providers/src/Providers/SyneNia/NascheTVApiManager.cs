/*
 * API manager for one service, shared through a static instance, that fixes its EPG source file ID
 * and its API base address.
 */
namespace Providers.SyneNia
{
    class NascheTVApiManager : ApiManager
    {
        public static NascheTVApiManager _m = new NascheTVApiManager();
        public override BaseTypes.EpgAliasFileID GetEpgSourceFileID() { return new BaseTypes.EpgAliasFileID("NascheTVID"); }
        public override string GetRootUrl() { return "httр://core.nasche.tv"; }
        public override string GetApiBaseURL() { return "http://core.nasche.tv/iptv/api/v1/xml"; }
    }
}
