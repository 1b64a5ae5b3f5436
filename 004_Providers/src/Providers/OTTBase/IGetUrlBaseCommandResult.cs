/*
 * Declares a callback receiving a provider, its request parameters and a URL string.
 */
namespace Providers.OTTBase
{
    public interface IGetUrlBaseCommandResult
    {
        void IGetUrlBaseCommandResult_OnFinish(Provider prov, GetUrlBaseParams prms, string url);
    }
}
