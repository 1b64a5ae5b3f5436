using Providers.OTTBase;

namespace Providers.ShuraTV
{
    /// <summary>
    /// The guide, one channel a request: {api}/?uid={SID}&amp;epg=ID&amp;type=xml, a list of prog
    /// elements with start, stop (Unix seconds), name and descr.
    /// </summary>
    internal class GuideCommand : GuideBaseCommand
    {
        internal static string EpgAliasFileID = "ShuraTV";

        internal GuideCommand(OTTBaseProvider prov)
            : base(ShuraTVApiManager._m, prov)
        {
        }

        protected override string MakeUrl()
        {
            return string.Format("{0}/?uid={1}&epg={2}&type=xml", ApiManagerBase.GetProviderType().ApiServerUrl,
                System.Uri.EscapeDataString(ShuraTVApiManager._m.m_Session.m_SID), _CurrentEpgChannel.ID);
        }

        protected override bool ParseXml(string text)
        {
            return ParseEventsXml(text, "prog", "start", "stop", "name", "descr");
        }
    }
}
