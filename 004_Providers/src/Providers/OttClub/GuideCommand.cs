using System;
using Providers.OTTBase;

namespace Providers.OttClub
{
    /// <summary>
    /// The guide, one channel a request: {api}/api/epg/ID.xml, a list of items with start, stop
    /// (Unix seconds), name and descr.
    /// </summary>
    internal class GuideCommand : GuideBaseCommand
    {
        internal static string EpgAliasFileID = "OttClub";

        internal GuideCommand(OTTBaseProvider prov)
            : base(OttClubApiManager._m, prov)
        {
        }

        protected override string MakeUrl()
        {
            return String.Format("{0}/api/epg/{1}.xml", ApiManagerBase.GetProviderType().ApiServerUrl, _CurrentEpgChannel.ID);
        }

        protected override bool ParseXml(string text)
        {
            return ParseEventsXml(text, "item", "start", "stop", "name", "descr");
        }
    }
}
