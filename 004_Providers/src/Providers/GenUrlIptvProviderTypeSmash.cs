/*
 * Provider type that holds exactly one Smash provider, created with this type passed in as its
 * owner.
 */
using BaseTypes;

namespace Providers
{
    public class GenUrlIptvProviderTypeSmash : CustomListProviderType
    {
        public GenUrlIptvProviderTypeSmash(DeviceIDWT devID)
            : base(devID)
        {
            m_SignleProvider = new GenUrlIptvProviderSmash(devID, this);
        }
    }
}
