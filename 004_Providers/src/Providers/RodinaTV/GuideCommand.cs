namespace Providers.RodinaTV
{
    /// <summary>
    /// The guide, one channel a request: {portal}?token=T&amp;query=get_epg&amp;key=number&amp;value=ID,
    /// rows of items named start, end (Unix seconds), title and description.
    /// </summary>
    class GuideCommand : OTTBase.GuideBaseCommand
    {
        internal static string EpgAliasFileID = "RodinaTV";

        internal GuideCommand(OTTBase.OTTBaseProvider prov)
            : base(RodinaTVApiManager._m, prov)
        {
        }

        protected override string MakeUrl()
        {
            return string.Format("{0}?token={1}&query=get_epg&key=number&value={2}",
                ApiManagerBase.m_Session.m_Portal, ApiManagerBase.m_Session.m_Token, _CurrentEpgChannel.ID);
        }

        protected override bool ParseXml(string text)
        {
            return ParseEventsXml(text, "row", "start", "end", "title", "description");
        }
    }
}
