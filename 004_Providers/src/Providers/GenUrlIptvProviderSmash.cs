/*
 * Sets up a login-only provider whose channel URL template passes the login as a token query
 * parameter, with its guide taken from a fixed zip file.
 */
using BaseTypes;

namespace Providers
{
    public class GenUrlIptvProviderSmash:GenUrlIptvProvider
    {
        public GenUrlIptvProviderSmash(DeviceIDWT dev, ProviderType pt)
            : base(dev, pt)
        {
            m_UrlTemplate = "http://smashtv.ddns.net:8080/channels.php?token=@login@";
            m_XmlTvLink.Url = "http://smashtv.ddns.net/guide.zip";
        }

        /// <summary>
        /// The guide link is fixed here with an empty alias, and is not read from the M3U list.
        /// </summary>
        protected override void SetGuideSource()
        {
            m_XmlTvLink.Alias = "";
            
            m_XmlTvLink.Url = "http://smashtv.ddns.net/guide.zip";
            m_XmlTvLink.bFromM3u = false;
            m_Caption = "Smash IPTV";
        }

        public override bool IsOnlyLogin()
        {
            return true;
        }

    }


}
