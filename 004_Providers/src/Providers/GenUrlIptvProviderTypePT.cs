/*
 * Provider type that holds exactly one Portugal provider, created with this type as its owner.
 */
using BaseTypes;

namespace Providers
{
    public class GenUrlIptvProviderTypePT : CustomListProviderType
    {
        public GenUrlIptvProviderTypePT(DeviceIDWT devID)
            : base(devID)
        {
            m_SignleProvider= new GenUrlIptvProviderPT(devID,this);
        }
    }
}
