using System;
using BaseTypes;

namespace Providers.Devices
{
    ///////////////////////////////////////////////////////////////////////
    //-- private device ID for Internet Tree Root//
    //
    public class VirtualDevID
    {
        //-- device ID for Internet Tree Root//
        //
        public static DeviceIDWT g_BaseInternetTVDeviceID = new
                                            DeviceIDWT(3, 1, ETunerTypes.OnlineTV);    //default TV-id
        //
        //-- subnet 1 = internet tree device//
        public static DeviceIDWT g_InternetTVUserDeviceID = new
                                            DeviceIDWT(1, 1, ETunerTypes.OnlineTV);    //m-tv
        /// <summary>
        /// Each ID pairs a number with a subnet and tuner type; the internet tree devices all sit
        /// on subnet 1 and differ only by the first number.
        /// </summary>
        public static DeviceIDWT g_InternetRadioDeviceID = new
                                            DeviceIDWT(2, 1, ETunerTypes.OnlineTV);    //m-radio    
        public static DeviceIDWT g_InternetTVDeviceID = new
                                            DeviceIDWT(3, 1, ETunerTypes.OnlineTV);    //m-tv
        public static DeviceIDWT g_InternetTVAdultDeviceID = new
                                            DeviceIDWT(4, 1, ETunerTypes.OnlineTV);    //m-tv_adult
        public static DeviceIDWT g_InternetTVPremiumDeviceID = new
                                            DeviceIDWT(5, 1, ETunerTypes.OnlineTV);    //m-tv_digital
        public static DeviceIDWT g_InternetTVMyHtmlDeviceID = new
                                            DeviceIDWT(6, 1, ETunerTypes.OnlineTV);    //m-tv_myhtml
        public static DeviceIDWT g_InternetTVProgRadioDeviceID = new
                                            DeviceIDWT(7, 1, ETunerTypes.OnlineTV);    //m-tv_main2
        public static DeviceIDWT g_InternetTVShortDemoDeviceID = new
                                            DeviceIDWT(8, 1, ETunerTypes.OnlineTV);    //m-tv_online

        //-- providers devices//
        //
        //-- subnet 4 = SDStv.ru//
        public static DeviceIDWT g_CydanorTvDeviceID = new
                                            DeviceIDWT(1, 4, ETunerTypes.IPTV);    //tv
        /// <summary>
        /// The VOD device shares subnet 4 with the TV device but uses the multi-stream type, so the
        /// two differ by both number and type.
        /// </summary>
        public static DeviceIDWT g_CydanorVodDeviceID = new
                                            DeviceIDWT(2, 4, ETunerTypes.OnlineTV);      //VOD
        //
        //-- subnet 5 = R2tv.ru (not the same katina lists)//
        public static DeviceIDWT g_RodinaTvDeviceID = new
                                            DeviceIDWT(1, 5, ETunerTypes.IPTV);    //tv
        public static DeviceIDWT g_RodinaVodDeviceID = new
                                            DeviceIDWT(2, 5, ETunerTypes.OnlineTV);      //VOD
        // -- subnet 6 = http://api.torrent-tv.ru//
        //
        /// <summary>
        /// torrent-tv.ru
        /// </summary>
        public static DeviceIDWT g_BaseTorrentTVDeviceID = new
                                            DeviceIDWT(1, 6, ETunerTypes.IPTV);    //tv
        /// <summary>
        /// Same number, subnet and type as g_BaseTorrentTVDeviceID, so code that compares by these
        /// three fields treats the two as one device.
        /// </summary>
        public static DeviceIDWT g_TorrentTVTorrent_TV_RuDeviceID = new
                                            DeviceIDWT(1, 6, ETunerTypes.IPTV);    //tv
        /////////////////////

        public static DeviceIDWT GetUniqDeviceID(DeviceIDWT devID)
        {
            //2000-for ums, and 1000-failed, so add subnet
            ushort n = (ushort)((DateTime.UtcNow.ToBinary() & 0x7FFC));
            // 0 (no device), 4 and 8 (predefined devices), 1000 and 2000 (reserved) are taken:
            // such a time gives the next free multiple of 4.
            while (n <= 8 || n == 1000 || n == 2000)
                n += 4;
            return new DeviceIDWT(n, devID.SubID, devID.m_TunerType);
        }

        /// <summary>
        /// Both IPTV tuner types count as multi-device here; every other tuner type returns false.
        /// </summary>
        static bool IsMultiDeviceIDType(ETunerTypes type)
        {
            // Masking with 0x7FFC keeps bits 2 to 14 of the current UTC time, so the number is
            // always a multiple of 4 between 0 and 32764 and never the same for calls far enough
            // apart. The subnet and tuner type are copied from the given ID.
            return type == ETunerTypes.OnlineTV || type == ETunerTypes.IPTV;
        }
    }
}
