using System.Collections.Generic;
using Providers.OTTBase;

namespace Providers.SyneNia.API
{
    /// <summary>
    /// The channel list: {api}/get_list_tv?sid=S, a reply of items with id, name, group, icon and
    /// archive (days).
    /// </summary>
    class ChannelListCommand : ChannelListBaseCommand
    {
        internal ChannelListCommand(ApiManagerBase m, OTTBaseProvider prov)
            : base(m, prov, null)
        {
        }

        protected override string MakeUrl()
        {
            return string.Format("{0}/get_list_tv?sid={1}", ApiManagerBase.GetProviderType().ApiServerUrl, ApiManagerBase.m_Session.m_SID);
        }

        protected override List<Channel> ParseText(string text)
        {
            return ParseChannelsXml(text, "item", "id", "name", "group", "icon", "archive");
        }
    }
}
