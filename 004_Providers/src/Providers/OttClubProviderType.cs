/*
 * Defines a fixed-configuration OTT provider type: the site, default API server, server lists and
 * EPG alias file ID are constants, while the current API server URL lives in the base class's
 * ApiServerUrl. The constructor passes one shared base device ID to both the base and the new
 * OttClubProvider, applies defaults, and only then starts the shared OttClubApiManager._m with
 * this instance. GetApiManager hands back that same manager.
 */
using System.Web;

namespace Providers
{
    public class OttClubProviderType : Providers.OTTBase.OTTBaseProviderType
    {
        public override bool IsRequestParentPassword()
        {
            return false;
        }

        public override string GetSiteUrl()
        {
            return "www.ottclub.in";
        }

        protected override string GetDefaultApiServerUrl()
        {
            return "http://ott.watch";
        }

        public override BaseTypes.EpgAliasFileID GetEpgSourceFileID()
        {
            return new BaseTypes.EpgAliasFileID(Providers.OttClub.GuideCommand.EpgAliasFileID);
        }


        /* States */

        public override string GetApiServerUrlOrNull() { return ApiServerUrl; }
        public override void SetApiServerUrl(string s) { ApiServerUrl = s; }


        /* Servers */

        public override string[] GetApiServerUrlCasesOrNull()
        {
            // There is a single candidate, identical to GetDefaultApiServerUrl, so the selectable
            // list and the default agree.
            return new string[] { 
                "http://ott.watch",
            };
        }

        public override string[] GetApiServerNamesCasesOrNull()
        {
            return new string[] { 
                "ott.watch",
            };
        }

        public OttClubProviderType():
            base(Providers.Devices.NetProviders.g_OttClub.m_BaseDeviceID)
        {
            m_TvProvider = new OttClubProvider(Providers.Devices.NetProviders.g_OttClub.m_BaseDeviceID, this);

            SetDefault();

            Providers.OttClub.OttClubApiManager._m.Start(this);
        }

        internal override Providers.OTTBase.ApiManagerBase GetApiManager()
        {
            return Providers.OttClub.OttClubApiManager._m;
        }
    }
}
