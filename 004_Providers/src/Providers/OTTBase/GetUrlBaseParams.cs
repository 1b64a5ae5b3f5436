using System;
using BaseTypes;

namespace Providers.OTTBase
{
    /// <summary>
    /// A request for a channel's stream link. The channel is kept by reference: a provider that
    /// knows the link at once writes it into CopyOfChannel.m_Url.
    /// </summary>
    public class GetUrlBaseParams
    {
        public Channel CopyOfChannel;
        public DateTime UtcStartTime = DateTime.MinValue;

        public GetUrlBaseParams(Channel ch)
        {
            CopyOfChannel = ch;
        }

        public GetUrlBaseParams(Channel ch, DateTime utcStart)
        {
            CopyOfChannel = ch;
            UtcStartTime = utcStart;
        }
    }
}
