using System.Xml;
using Providers.CydanorTV;
using Providers.OTTBase;

namespace Providers.SovokTV.API
{
    /// <summary>
    /// Same parsing as CydanorTV; only the namespace differs.
    /// </summary>
    internal class ChannelListCommand : CydanorTV.API.ChannelListCommand
    {
        internal ChannelListCommand(ApiManagerBase api, OTTBaseProvider ownProvider)
            :
                base(api, ownProvider)
        {
        }
    }
    internal class GuideCommand : CydanorTV.API.GuideCommand
    {
        internal GuideCommand(ApiManagerBase api, OTTBaseProvider p)
            : base(api, p)
        {
        }
    }
    internal class LoginCommand : CydanorTV.API.LoginCommand
    {
        internal LoginCommand(ApiManagerBase manager)
            : base(manager)
        {
        }

        /// <summary>
        /// Login and password are escaped in the query string, so characters such as &amp; or #
        /// in them stay part of the values.
        /// </summary>
        protected override string MakeUrl()
        {
            return string.Format("{0}/login?login={1}&pass={2}",
                ApiManagerBase.GetProviderType().ApiServerUrl, System.Uri.EscapeDataString(ApiManagerBase.GetLogin()), System.Uri.EscapeDataString(ApiManagerBase.GetPassword()));
        }
        /// <summary>
        /// Error parsing is passed to the Sovok manager; this cast works only when the owning
        /// manager is a SovokTvApiManager.
        /// </summary>
        protected override string ErrorXmlHelper(XmlReader reader)
        {
            return ((SovokTvApiManager)ApiManagerBase).ErrorXmlHelper(reader);
        }
    }
    internal class LogoutCommand : CydanorTV.API.LogoutCommand
    {
        internal LogoutCommand(ApiManagerBase m)
            : base(m)
        {
        }
    }
}
