/*
 * Adapts the shared OTT provider base to Rodina TV: its two factory overrides return new RodinaTV
 * channel-list and guide commands, each built around this provider.
 */
using BaseTypes;
using Providers.OTTBase;

namespace Providers
{
    /// <summary>
    /// The TV (or film) provider of Rodina TV.
    /// </summary>
    public class RodinaTvProvider : OTTBaseProvider
    {
        public RodinaTvProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
        }

        internal override ChannelListBaseCommand MakeChannelListCommand()
        {
            return new RodinaTV.ChannelListCommand(this);
        }

        internal override GuideBaseCommand MakeGuideCommand()
        {
            return new RodinaTV.GuideCommand(this);
        }
    }
}
