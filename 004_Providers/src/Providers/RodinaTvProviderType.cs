/*
 * Defines the Rodina TV OTT provider type, with fixed site and API server URLs and a shared API
 * manager singleton that GetApiManager returns.
 */
using BaseTypes;
using Providers.Devices;
using Providers.RodinaTV;
using ProvidersEngine;

namespace Providers
{
	public class RodinaTvProviderType : OTTBase.OTTBaseProviderType
	{
		public RodinaTvProviderType() : base( VirtualDevID.g_RodinaTvDeviceID )
		{
			m_TvProvider = new RodinaTvProvider( VirtualDevID.g_RodinaTvDeviceID, this );
			// Both providers share this type but use different device IDs, one for live TV and one
			// for VOD.
			m_VodProvider = new RodinaTvProvider( VirtualDevID.g_RodinaVodDeviceID, this );

			SetDefault();

			RodinaTVApiManager._m.Start( this ); 
		}

		public override string GetSiteUrl()
		{
			return "www.rodina.tv";
		}

		protected override string GetDefaultApiServerUrl()
		{
			return "http://api.rodina.tv";
		}

		public override EpgAliasFileID GetEpgSourceFileID()
		{
			return new EpgAliasFileID( GuideCommand.EpgAliasFileID );
		}
		
		internal override OTTBase.ApiManagerBase GetApiManager()
		{
			return RodinaTVApiManager._m;
		}
	}
}
