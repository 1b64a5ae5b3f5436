/*
 * Base provider type that creates its provider, sets defaults and starts the API manager in its
 * constructor; it also supplies fixed EPG alias ids.
 */
using Tools;
using Providers.OTTBase;

namespace Providers.SyneNia
{
	public abstract class SyneNiaProviderTypeBase : OTTBaseProviderType
	{
		public SyneNiaProviderTypeBase (BaseTypes.DeviceIDWT devID) : base(devID)
        {
			m_TvProvider = new SyneNiaProvider(devID, this);
            // The provider exists and defaults are set before Start receives this, which runs
            // before any derived constructor body.
            SetDefault();
            GetApiManager().Start (this);
        }
		public virtual string GetEpgAliasID()
        {
            return "Synenia";
        }
        public override BaseTypes.EpgAliasFileID GetEpgSourceFileID()
        {
            return new BaseTypes.EpgAliasFileID("SyneNiaID");
        }
	}   
} // namespace Providers.SyneNia
