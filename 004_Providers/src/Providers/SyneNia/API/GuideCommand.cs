using Providers.OTTBase;

namespace Providers.SyneNia.API
{
    /// <summary>
    /// The guide, one channel a request: {api}/get_epg?sid=S&amp;cid=ID, a reply of items with
    /// begin, end (Unix seconds), title and description.
    /// </summary>
    class GuideCommand : GuideBaseCommand
    {
        internal GuideCommand(ApiManagerBase m, OTTBaseProvider prov)
            : base(m, prov)
        {
        }

        protected override string MakeUrl()
        {
            return string.Format("{0}/get_epg?sid={1}&cid={2}", ApiManagerBase.GetProviderType().ApiServerUrl, ApiManagerBase.m_Session.m_SID, _CurrentEpgChannel.ID);
        }

        protected override bool ParseXml(string text)
        {
            return ParseEventsXml(text, "item", "begin", "end", "title", "description");
        }
    }
}
