using BaseTypes;
using Providers.OTTBase;

namespace Providers
{
    /// <summary>
    /// The TV provider of ShuraTV: the channel list carries the links.
    /// </summary>
    public class ShuraTVProvider : OTTBaseProvider
    {
        public ShuraTVProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
        }

        internal override ChannelListBaseCommand MakeChannelListCommand()
        {
            return new ShuraTV.ChannelListCommand(this);
        }

        internal override GuideBaseCommand MakeGuideCommand()
        {
            return new ShuraTV.GuideCommand(this);
        }
    }
}
