/*
 * Adapts the shared OTT provider base to the OttClub service: its two factory overrides give the
 * base new OttClub channel-list and guide commands, each holding this provider.
 */
using BaseTypes;
using Providers.OTTBase;

namespace Providers
{
    /// <summary>
    /// The TV provider of OttClub.
    /// </summary>
    public class OttClubProvider : OTTBaseProvider
    {
        public OttClubProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
        }

        internal override ChannelListBaseCommand MakeChannelListCommand()
        {
            return new OttClub.ChannelListCommand(this);
        }

        internal override GuideBaseCommand MakeGuideCommand()
        {
            return new OttClub.GuideCommand(this);
        }
    }
}
