/*
 * Provider type whose single provider is an EdemTvProvider built for the device.
 */
using Providers.Devices;


namespace Providers
{
    public class EdemTvProviderType : CustomListProviderType
    {
        public EdemTvProviderType(BaseTypes.DeviceIDWT devID)
            : base(devID)
        {
            m_SignleProvider = new EdemTvProvider(devID, this);
        }
    }
}
