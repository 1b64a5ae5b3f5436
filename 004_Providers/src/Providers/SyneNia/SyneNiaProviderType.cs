/*
 * Abstract base for provider types of this family: it builds its provider, applies defaults, then
 * starts the API manager chosen by the subclass.
 */
using BaseTypes;
using Providers.OTTBase;

namespace Providers.SyneNia
{
    public abstract class SyneNiaProviderType:OTTBaseProviderType
    {
        public SyneNiaProviderType(DeviceIDWT devID):base(devID)
        {
            m_TvProvider = new SyneNiaProvider(devID, this);
            SetDefault();
            GetApiManager().Start(this);

        }
        public virtual string GetEpgAliasID()
        {return "Synenia" ;
        }
    }
}
