using Providers.OTTBase;

namespace Providers.CydanorTV.API
{
    /// <summary>
    /// The guide, one channel a request: {api}/epg?cid=ID&amp;{sid_name}={sid}, a reply of items
    /// with ut_start, ut_end (Unix seconds), progname and description.
    /// </summary>
    internal class GuideCommand : GuideBaseCommand
    {
        internal static string EpgAliasFileID = "CydanorTV";

        internal GuideCommand(ApiManagerBase m, OTTBaseProvider prov)
            : base(m, prov)
        {
        }

        protected override string MakeUrl()
        {
            return string.Format("{0}/epg?cid={1}&{2}={3}", ApiManagerBase.GetProviderType().ApiServerUrl, _CurrentEpgChannel.ID,
                ApiManagerBase.m_Session.m_SidName, ApiManagerBase.m_Session.m_SID);
        }

        protected override bool ParseXml(string text)
        {
            return ParseEventsXml(text, "item", "ut_start", "ut_end", "progname", "description");
        }
    }
}
