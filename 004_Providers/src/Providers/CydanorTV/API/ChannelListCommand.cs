using System.Collections.Generic;
using Providers.OTTBase;

namespace Providers.CydanorTV.API
{
    /// <summary>
    /// The channel list: {api}/channel_list?{sid_name}={sid}, a reply of items with id, name,
    /// group, icon and archive (days).
    /// </summary>
    internal class ChannelListCommand : ChannelListBaseCommand
    {
        internal ChannelListCommand(ApiManagerBase m, OTTBaseProvider prov)
            : base(m, prov, null)
        {
        }

        protected override string MakeUrl()
        {
            return string.Format("{0}/channel_list?{1}={2}", ApiManagerBase.GetProviderType().ApiServerUrl,
                ApiManagerBase.m_Session.m_SidName, ApiManagerBase.m_Session.m_SID);
        }

        protected override List<Channel> ParseText(string text)
        {
            return ParseChannelsXml(text, "item", "id", "name", "group", "icon", "archive");
        }
    }
}
