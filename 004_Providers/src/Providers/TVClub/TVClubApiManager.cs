/*
 * Keeps the active TVClub provider type in a static field and exposes one shared manager instance.
 * It never contacts a server to log in: TryLoginIfNeed builds a session locally, using the login
 * as the session id and a hash-derived token. The only command this manager creates is the URL
 * request command; every other Make* factory returns null.
 */
using BaseTypes;
using Providers.Devices;
using Providers.OTTBase;

namespace Providers.TVClub
{
    class TVClubApiManager : Providers.OTTBase.ApiManagerBase
    {
        internal static TVClubProviderType g_ProviderType;
        public static TVClubApiManager _m = new TVClubApiManager();
        internal string m_lastRandomString = "";
        internal string m_lastSID = "";

        public override Providers.OTTBase.OTTBaseProviderType GetProviderType()
        {
            return g_ProviderType;
        }

        protected override void SetProviderType(OTTBaseProviderType prov)
        {
            g_ProviderType = (TVClubProviderType)prov;
        }

        internal override DeviceID GetVodDeviceID()
        {
            return VirtualDevID.g_RodinaVodDeviceID.m_ID;
        }

        /// <summary>
        /// Always reports success and replaces any existing session on each call. When no provider
        /// type has been set yet, the new session keeps its default SID and token, but the state
        /// still becomes Session.
        /// </summary>
        internal override bool TryLoginIfNeed()
        {
            m_Session = new Session();
            if (g_ProviderType != null)
            {
                m_Session.m_SID = g_ProviderType.m_Login;
                m_Session.m_Token = GetToken();
            }            
            m_SessionState = ESessionState.Session;            
            return true;
        }

        protected override LoginBaseCommand MakeLoginCommand()
        {
            return null;
        }

        protected override PreLoginBaseCommand MakePreLoginCommand()
        {
            return null;
        }

        protected override LogoutBaseCommand MakeLogoutCommand()
        {
            return null;
        }

        protected override GetUrlBaseCommand MakeGetUrlCommand(GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi)
        {
            return new API.GetUrlCommand(this, prms, resultApi);            
        }

        protected override GetSettingsBaseCommand MakeGetSettingsCommand(OTTBaseProvider.OnReceiveSettinsEventHandler proc)
        {
            return null;
        }

        protected override SetSettingsBaseCommand MakeSetSettingsCommand(SessionSettings ss, bool bUpdateListAfterSettings)
        {
            return null;            
        }

        /// <summary>
        /// Token is the MD5 of the login followed by the MD5 of the password, both read through the
        /// base manager's GetLogin and GetPassword. So the password hash is computed first and then
        /// appended to the login before hashing again.
        /// </summary>
        internal string GetToken()
        {
            //md5(username + md5(password))            
            string psw = GetPassword();
            return Providers.OTTBase.LoginBaseCommand.CalculateMD5Hash(GetLogin() + Providers.OTTBase.LoginBaseCommand.CalculateMD5Hash(psw));
        }

    }
}
