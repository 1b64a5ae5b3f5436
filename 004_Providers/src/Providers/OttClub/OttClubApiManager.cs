/*
 * Serves a provider that needs no network login: the session is made locally from the configured
 * login. Stream URLs are also built locally, inside MakeGetUrlCommand. The login, settings and
 * logout command factories return null. The provider type sits in a static field that every
 * instance shares, and _m is the instance that ChannelListCommand uses.
 */
using System;
using Providers.OTTBase;

namespace Providers.OttClub
{
    class OttClubApiManager : ApiManagerBase
    {
        /// <summary>
        /// Static, so SetProviderType on any instance replaces the value for all of them.
        /// </summary>
        internal static OttClubProviderType g_ProviderType;

        public override OTTBaseProviderType GetProviderType() 	{	    return g_ProviderType; 	}
        protected override void SetProviderType(OTTBaseProviderType prov) 	{	g_ProviderType = (OttClubProviderType)prov;	}

        internal override BaseTypes.DeviceID GetVodDeviceID() 		{	return Providers.Devices.VirtualDevID.g_RodinaVodDeviceID.m_ID;	        }

        /// <summary>
        /// No request is sent. A new Session takes the login as its SID (left unset if no provider
        /// type exists yet), the state is marked as Session, and the result is always true.
        /// </summary>
        internal override bool TryLoginIfNeed()
        {
            m_Session = new Session();
            if (g_ProviderType != null) 
                m_Session.m_SID = g_ProviderType.m_Login;
            m_SessionState = ESessionState.Session;

            return true;
        }

        protected override LoginBaseCommand MakeLoginCommand() 		{			return null;		}
        protected override PreLoginBaseCommand MakePreLoginCommand() 		{			return null;		}
        protected override LogoutBaseCommand MakeLogoutCommand() 		{			return null;		}

        /// <summary>
        /// Returns no command. Instead it writes the stream URL into the channel copy. With server
        /// S, login L and id 42 the URL is "S/stream/L/42.m3u8". With a start time it adds
        /// timeshift= that time and timenow= the current UTC time, both in Unix seconds.
        /// </summary>
        protected override GetUrlBaseCommand MakeGetUrlCommand(GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi)
        {
            string streamID = prms.CopyOfChannel.m_ID.OttID.AsString(); 
            if (prms.UtcStartTime != DateTime.MinValue)
            {
                prms.CopyOfChannel.m_Url = String.Format("{0}/stream/{1}/{2}.m3u8?timeshift={3}&timenow={4}", g_ProviderType.ApiServerUrl, g_ProviderType.m_Login, streamID, ApiCommand.ConvertToUnixTimestampS(prms.UtcStartTime), ApiCommand.ConvertToUnixTimestampS(DateTime.UtcNow));
            }
            else
            {
                prms.CopyOfChannel.m_Url = String.Format("{0}/stream/{1}/{2}.m3u8", g_ProviderType.ApiServerUrl, g_ProviderType.m_Login, streamID);
            }

            return null;
        }
        protected override GetSettingsBaseCommand MakeGetSettingsCommand(OTTBaseProvider.OnReceiveSettinsEventHandler proc) 		{			return null;		}
        protected override SetSettingsBaseCommand MakeSetSettingsCommand(SessionSettings ss, bool bUpdateListAfterSettings) 		{			return null;		}

        /// <summary>
        /// The provider asks for neither a login nor a password.
        /// </summary>
        public override bool ProviderExtApi_IsNeedLogin()    { return false;    }
        public override bool ProviderExtApi_IsNeedPassword()      { return false;  }
        public override VOD.IVodSource ProviderExtApi_GetVodSource()      {          return null; }

		public override SessionSettings ProviderExtApi_GetStaticWayServerSettings()     { return new SessionSettings(); }
        public override bool ProviderExtApi_ChangeServerSettingsIfNeed(SessionSettings ss)      {          return true;      }


        public static OttClubApiManager _m = new OttClubApiManager();
    }


}
