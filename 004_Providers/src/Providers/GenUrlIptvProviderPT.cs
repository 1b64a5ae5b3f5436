/*
 * Sets up a provider that asks only for a login and takes its guide from one fixed gzip-compressed
 * XMLTV file.
 */
using BaseTypes;

namespace Providers
{
    public class GenUrlIptvProviderPT: GenUrlIptvProvider
    {
        public GenUrlIptvProviderPT(DeviceIDWT dev, ProviderType pt) 
        :base(dev, pt)
        {
            m_UrlTemplate = "http://iptvall.net/chvm/@login@";
             m_XmlTvLink.Url = "http://epg.biver.pw/epg.xml.gz";   
        }

        /// <summary>
        /// Points the guide at that same fixed file with an empty alias, not taken from the M3U
        /// list, and sets the caption.
        /// </summary>
        protected override void SetGuideSource()
        {
            m_XmlTvLink.Alias = "";
            m_XmlTvLink.Url = "http://epg.biver.pw/epg.xml.gz";
            m_XmlTvLink.bFromM3u = false;
            m_Caption = "Portugal IPTV";
        }

        public override bool IsOnlyLogin()
        {
            return true;
        }

    }
}
