/*
 * Provider type bound to the media client's base device ID, holding one ProgMediaClientProvider
 * for it.
 */
namespace Providers {
    public class ProgMediaClientProviderType : ProviderType {
        public ProgMediaClientProviderType() : base(Devices.NetProviders.g_MediaClient.m_BaseDeviceID) {
            m_SignleProvider = new ProgMediaClientProvider(Devices.NetProviders.g_MediaClient.m_BaseDeviceID, this);
        }
    }
}
