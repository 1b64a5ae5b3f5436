/*
 * Logs out through the shared base logout command without provider-specific changes.
 */
namespace Providers.RodinaTV
{
    class LogoutCommand : OTTBase.LogoutBaseCommand
    {
        internal LogoutCommand(OTTBase.ApiManagerBase m):
            base(m)
        {
        }
    }
}
