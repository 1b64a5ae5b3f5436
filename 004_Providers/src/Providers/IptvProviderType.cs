/*
 * Custom-list provider type that swaps the base's provider for an IptvProvider. It also exposes a
 * default caption, playlist URL and guide URL as static fields.
 */
namespace Providers {
    public class IptvProviderType : CustomListProviderType {
        public static string g_DefaultCaption = "1Ttv.iptv.ru";
        public static string g_DefaultM3uUrl = "http://1ttv.iptv.ru/1/playlist.m3u";
        public static string g_DefaultGuideUrl = "http://1ttv.iptv.ru/1/epg";
        public IptvProviderType(BaseTypes.DeviceIDWT devID)
            : base(devID) {
            m_SignleProvider = new IptvProvider(devID, this);
        }
    }
}
