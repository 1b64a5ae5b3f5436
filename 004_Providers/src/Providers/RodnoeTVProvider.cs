using Providers.Devices;
using Providers.OTTBase;
using Providers.SyneNia;

namespace Providers
{
	/// <summary>
	/// Provider bound to the RodnoeTV base device ID; all behaviour comes from
	/// SyneNiaProvider.
	/// </summary>
	public class RodnoeTVProvider : SyneNiaProvider
	{
        public RodnoeTVProvider(ProviderType pt)
            : base(NetProviders.g_RodnoeTV.m_BaseDeviceID, pt)
        { }
    }
}
