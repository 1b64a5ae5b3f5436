/*
 * Gives the Cydanor TV provider its own channel-list and guide commands, both bound to the type's
 * API manager and to this provider; everything else comes from OTTBaseProvider.
 */
using BaseTypes;
using Providers.OTTBase;

namespace Providers
{
    /// <summary>
    /// The TV (or film) provider of Cydanor TV.
    /// </summary>
    public class CydanorTvProvider : OTTBaseProvider
    {
        public CydanorTvProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
        }

        internal override ChannelListBaseCommand MakeChannelListCommand()
        {
            return new CydanorTV.API.ChannelListCommand(GetApiManager(), this);
        }

        internal override GuideBaseCommand MakeGuideCommand()
        {
            return new CydanorTV.API.GuideCommand(GetApiManager(), this);
        }
    }
}
