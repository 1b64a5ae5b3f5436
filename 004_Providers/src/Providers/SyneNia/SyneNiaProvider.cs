/*
 * Adapts the shared OTT provider base to a SyneNia service: its factories build the shared API
 * channel-list and guide commands, passing each the API manager from GetApiManager and this
 * provider.
 */
using BaseTypes;
using Providers.OTTBase;

namespace Providers.SyneNia
{
    /// <summary>
    /// The TV provider of a SyneNia family service.
    /// </summary>
    public class SyneNiaProvider : OTTBaseProvider
    {
        public SyneNiaProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
        }

        internal override ChannelListBaseCommand MakeChannelListCommand()
        {
            return new API.ChannelListCommand(GetApiManager(), this);
        }

        internal override GuideBaseCommand MakeGuideCommand()
        {
            return new API.GuideCommand(GetApiManager(), this);
        }
    }
}
