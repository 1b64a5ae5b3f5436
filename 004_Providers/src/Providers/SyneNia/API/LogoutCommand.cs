/*
 * Builds the logout request with the session's sid name as the query key and the sid as its value,
 * e.g. "/logout?name=value".
 */
using Tools;
using Providers.OTTBase;


namespace Providers.SyneNia.API
{
    class LogoutCommand : LogoutBaseCommand
    {
        internal LogoutCommand(ApiManagerBase m) : base(m)
        { }

		protected override string MakeUrl()
		{
			return string.Format("{0}/logout?{1}={2}", ApiManagerBase.GetProviderType().ApiServerUrl, ApiManagerBase.m_Session.m_SidName, ApiManagerBase.m_Session.m_SID);
		}

        protected override string GetDebugXmlText()
        {
            return "";
        }
    }
}
