/*
 * Custom-list provider type whose single provider is replaced by a DvbOverIPProvider.
 */
namespace Providers {
    class DvbOverIPProviderType : CustomListProviderType {
        public DvbOverIPProviderType(BaseTypes.DeviceIDWT devID)
            : base(devID) {
            m_SignleProvider = new DvbOverIPProvider(devID, this);
        }
    }
}
