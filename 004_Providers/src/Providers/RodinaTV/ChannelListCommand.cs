using System.Collections.Generic;

namespace Providers.RodinaTV
{
    /// <summary>
    /// The channel list: {portal}?token=T&amp;query=get_channels, rows of items named number,
    /// title, group, icon and has_record (archive days).
    /// </summary>
    class ChannelListCommand : OTTBase.ChannelListBaseCommand
    {
        internal ChannelListCommand(OTTBase.OTTBaseProvider prov)
            : base(RodinaTVApiManager._m, prov, null)
        {
        }

        protected override string MakeUrl()
        {
            return string.Format("{0}?token={1}&query=get_channels",
                ApiManagerBase.m_Session.m_Portal, ApiManagerBase.m_Session.m_Token);
        }

        protected override List<Channel> ParseText(string text)
        {
            return ParseChannelsXml(text, "row", "number", "title", "group", "icon", "has_record");
        }
    }
}
