/*
 * Ends the session by calling the logout endpoint with the current session id pair; it has no
 * debug reply text.
 */
using Providers.CydanorTV;
using Providers.OTTBase;
using Tools;

namespace Providers.CydanorTV.API
{
    internal class LogoutCommand : LogoutBaseCommand
    {
        internal LogoutCommand(ApiManagerBase m)
            : base(m)
        {
        }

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
