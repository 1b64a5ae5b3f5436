/*
 * Wraps the single YouTube provider, which is built in the constructor with the same base device
 * ID. The buffering property reads and writes that provider's parameters directly.
 */
using BaseTypes;
using Providers.Devices;
using ProvidersEngine;

namespace Providers
{
    public class YouTubeProviderType : ProviderType
    {
        public YouTubeProviderType()
            : base(Devices.NetProviders.g_YouTube.m_BaseDeviceID)
        {
            m_SignleProvider = new YouTubeProvider(Devices.NetProviders.g_YouTube.m_BaseDeviceID, this);

        }

        public int m_BufferingInMs
        {
            get { return m_SignleProvider.ProviderParams.m_BufferingInMs; }
            set { m_SignleProvider.ProviderParams.m_BufferingInMs = value; }
        }

        public override bool IsNeedSubItemsInTree()
        {
            return false;
        }

        /// <summary>
        /// Only the base class settings load here; the provider's own settings are read by its own
        /// Load.
        /// </summary>
        internal override void Load(ProvidersConfigFile ini, string key)
        {
            base.Load(ini, key);
        }
    }
}
