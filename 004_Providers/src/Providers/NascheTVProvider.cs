using Providers.Devices;
using Providers.OTTBase;
using Providers.SyneNia;

namespace Providers
{
	/// <summary>
	/// Provider bound to the NascheTV base device ID; all behaviour comes from
	/// SyneNiaProvider.
	/// </summary>
	public class NascheTVProvider : SyneNiaProvider
	{
        public NascheTVProvider(ProviderType pt)
            : base(NetProviders.g_NascheTV.m_BaseDeviceID, pt)
        { }
    }
}
