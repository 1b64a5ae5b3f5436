/*
 * Gathers engine constants into internal classes of const fields, each class holding one set of
 * codes. The sets cover EPG content flags, network states and error codes, tuner, stream, audio,
 * video and subtitle types, and transmission settings. S2Ext and TransponderID also give mask and
 * shift pairs for packing several values into one integer. Nothing here has behavior; a value is
 * read back by masking with a MASK constant and shifting right by its SHIFT.
 */
namespace ProgDVBEngineConstans
{
    /// <summary>
    /// Layout of a 16-bit content word: the low byte holds the content code, bits 8-12 the
    /// parental-control value, and bits 13, 14 and 15 the crypted, text-present and archive flags.
    /// </summary>
    internal class EpgFlags
    {
        internal const ushort EPG_CONTENT_CONTENT_META_TEXT = 0xC0;
        internal const ushort EPG_CONTENT_MASK_CONTENT = 0xFF;
        //Flag combined with content for parents control
        internal const ushort EPG_CONTENT_MASK_PARENT_CONTROL = (((31) << 8));
        /// <summary>
        /// Example: for 0x2305, (0x2305 &amp; 0x1F00) &gt;&gt; 8 = 3 is the parental value, bit 13
        /// (8192) is set, and the content byte is 0x05.
        /// </summary>
        internal const ushort EPG_CONTENT_SHIFT_PARENT_CONTROL = (8);
        internal const ushort EPG_CONTENT_MASK_CRYPTED = (8192);
        internal const ushort EPG_CONTENT_MASK_TextContentPressent = (16384);
        internal const ushort EPG_CONTENT_MASK_Archive = (32768);
        /// <summary>
        /// Covers all 16 bits of the word.
        /// </summary>
        internal const ushort EPG_CONTENT_MASK_ALL = (65535);
    }

    /// <summary>
    /// The states are zero or positive, while -1 and every NetError code are negative. Error codes
    /// run from -102 to -122, but the numbers are not contiguous.
    /// </summary>
    internal class NetStatus
    {
        internal const int Offline = 0;
        internal const int LinkUpdating = 1;
        internal const int Locating2 = 2;
        internal const int Connecting = 3;
        internal const int Preparing2 = 4;
        internal const int PreparingTooLong = 5;
        internal const int Buffering = 6;
        internal const int Playing = 7;

        internal const int Error = -1;

        internal const int NetError_HostNotFounded = -102;
        internal const int NetError_BadAddress = -103;
        internal const int NetError_DnsError = -104;
        internal const int NetError_ConnectionFailed = -105;
        internal const int NetError_SendDataFailed = -106;
        internal const int NetError_InvalidURL = -107;
        internal const int NetError_AnswerNotRecognized = -108;
        internal const int NetError_ResourceNotFounded404 = -109;
        internal const int NetError_HtmlAnswer = -110;
        internal const int NetError_TimeOut = -111;
        internal const int NetError_WindowsMediaNotInstalled = -112;
        internal const int NetError_NotSupported = -113;
        internal const int NetError_401InvalidLoginPass = -114;
        internal const int NetError_CannotFindActivePeers = -120;
        internal const int NetError_AceNotInstalled = -121;
        internal const int NetError_NoAdsOnly = -122;
    }

    internal class TunerType
    {
        /// <summary>
        /// Unlike the others, TUNER_TYPE_ISDB_T is declared as int, though its value still fits in
        /// a byte.
        /// </summary>
        internal const byte TUNER_TYPE_ERROR = 0;
        internal const byte TUNER_TYPE_UNKNOW = 1;
        internal const byte TUNER_TYPE_DVB_S = 2;
        internal const byte TUNER_TYPE_DVB_C = 3;
        internal const byte TUNER_TYPE_DVB_T = 4;
        internal const byte TUNER_TYPE_IPTV = 5;
        internal const byte TUNER_TYPE_MPEG2 = 6;
        internal const byte TUNER_TYPE_ATSC = 7;
        internal const byte TUNER_TYPE_AnalogTV = 8;
        internal const byte TUNER_TYPE_OnlineTV = 9;
        internal const int TUNER_TYPE_ISDB_T = 10;
    }

    /// <summary>
    /// The values are not contiguous: 0, 1, 5, 10 and 11.
    /// </summary>
    internal class BandwidthAlias
    {
        internal const int Unknown = 0;
        internal const int Small = 1;
        internal const int Medium = 5;
        internal const int HD720 = 10;
        internal const int HD1080 = 11;
    }

    /// <summary>
    /// Here Auto is 1 and Enabled is 2, the reverse of DvbEpgParseMode, so the two sets must not be
    /// mixed.
    /// </summary>
    internal class TsRtpMode
    {
        internal const int Disabled = 0;
        internal const int Auto = 1;
        internal const int Enabled = 2;
    }

    /// <summary>
    /// Here Enabled is 1 and Auto is 2.
    /// </summary>
    internal class DvbEpgParseMode
    {
        internal const int Disabled = 0;
        internal const int Enabled = 1;
        internal const int Auto = 2;
    }

    /// <summary>
    /// DT_Positioner is 0x10, which stands apart from the 0-5 run of the other types.
    /// </summary>
    internal class DiseqTypes
    {
        internal const int DT_NONE = 0;
        internal const int DT_TONE_BUST = 1;
        internal const int DT_10 = 2;
        internal const int DT_22KHZ = 3;
        internal const int DT_11 = 4;
        internal const int DT_MutltiSwitch = 5; //By default is not supported
        internal const int DT_Positioner = 0x10;
    }

    /// <summary>
    /// The stream type codes are 1, 2, 5 and 7, with the HLS types at 64 and 65.
    /// </summary>
    internal class LngStreamType
    {
        internal const byte EST_AUDIO = 1;
        internal const byte EST_SUBTITLE = 2;
        internal const byte EST_CA_SYSTEM = 5;
        internal const byte EST_TELETEXT = 7;
        internal const byte EST_HLS_AUDIO = 64;
        internal const byte EST_HLS_SUBTITLES = 65;
    }

    /// <summary>
    /// The audio subtypes run contiguously from 0 to 18.
    /// </summary>
    internal class AudioType
    {
        internal const byte EST_ST_AUDIO_UNKNOW = 0;
        internal const byte EST_ST_AUDIO_MPEG = 1;
        internal const byte EST_ST_AUDIO_AC3_Unknow = 2;
        internal const byte EST_ST_AUDIO_AAC_Unknow = 3;
        internal const byte EST_ST_AUDIO_WMA = 4;
        internal const byte EST_ST_AUDIO_Vorbis = 5;
        internal const byte EST_ST_AUDIO_MP3 = 6;
        internal const byte EST_ST_AUDIO_WMA9Voice = 7;
        internal const byte EST_ST_AUDIO_FLV = 8;
        internal const byte EST_ST_AUDIO_AAC_ADTS = 9;
        internal const byte EST_ST_AUDIO_AAC_LATM = 10;
        internal const byte EST_ST_AUDIO_AES3 = 11;
        internal const byte EST_ST_AUDIO_AC3_Plus = 12;
        internal const byte EST_ST_AUDIO_AAC_RAW = 13;
        internal const byte EST_ST_AUDIO_PCM = 14;
        internal const byte EST_ST_AUDIO_ADPCM = 15;
        internal const byte EST_ST_AUDIO_NELLParameterRate = 16;
        internal const byte EST_ST_AUDIO_AAC_Plus = 17;
        internal const byte EST_ST_AUDIO_DTS = 18;
    }

    /// <summary>
    /// The video formats run contiguously from 0 to 14.
    /// </summary>
    internal class VideoFormatType
    {
        internal const byte EVF_None = 0;
        internal const byte EVF_MPEG = 1;

        internal const byte EVF_H_264 = 2;
        internal const byte EVF_WMV = 3;

        // DivX 3
        internal const byte EVF_MPEG43 = 4;

        // DivX 4+
        internal const byte EVF_MPEG4 = 5;

        // Xvid, OpenDivX
        internal const byte EVF_MPEG4s = 6;

        internal const byte EVF_WMV9 = 7;
        internal const byte EVF_H263 = 8;
        internal const byte EVF_VP6 = 9;

        internal const byte EVF_H265_HEVC = 10;
        internal const byte EVF_AVC = 11;
        internal const byte EVF_VP9 = 12;
        internal const byte EVF_VP8 = 13;
        internal const byte EVF_FLV1 = 14;
    }

    internal class SubtileType
    {
        internal const byte EST_ST_SUBTITLE_UNKNOW = 0;
        internal const byte EST_ST_SUBTITLE_TELETEXT = 1;
        internal const byte EST_ST_SUBTITLE_BITMAP = 2;
        internal const byte EST_ST_SUBTITLE_CLOSED_CAPTIONING = 3;
    }

    /// <summary>
    /// ROLL_OFF_MAX equals the count of defined values (0-3), just as PILOT_MAX does for Pilot
    /// (0-2).
    /// </summary>
    internal class RollOff
    {
        internal const byte ROLL_OFF_NOT_DEFINED = 0;
        internal const byte ROLL_OFF_20 = 1;
        internal const byte ROLL_OFF_25 = 2;
        internal const byte ROLL_OFF_35 = 3;
        internal const byte ROLL_OFF_MAX = 4;
    }

    internal class Pilot
    {
        internal const byte PILOT_NOT_DEFINED = 0;
        internal const byte PILOT_OFF = 1;
        internal const byte PILOT_ON = 2;
        internal const byte PILOT_MAX = 3;
    }

    internal class CatchupType
    {
        internal const byte None = 0;
        internal const byte Default = 1;
        internal const byte Shift = 2;
        internal const byte Flussonic = 3;
        internal const byte Flussonic_TS = 4;
        internal const byte Planeta_tc = 5;
        internal const byte Siptv_TvClub = 6;
    }

    /// <summary>
    /// Fec, E3DFormat, LetterBox and Modulation have no access modifier, so as top-level classes
    /// they are internal as well.
    /// </summary>
    class Fec
    {
        internal const byte FEC_AUTO = 0;
        internal const byte FEC_1_2 = 1;
        internal const byte FEC_2_3 = 2;
        internal const byte FEC_3_4 = 3;
        internal const byte FEC_3_5 = 4;
        internal const byte FEC_4_5 = 5;
        internal const byte FEC_5_6 = 6;
        internal const byte FEC_5_11 = 7;
        internal const byte FEC_7_8 = 8;
        internal const byte FEC_8_9 = 9;
        internal const byte FEC_9_10 = 10;
        internal const byte FEC_1_4 = 11;
        internal const byte FEC_1_3 = 12;
        internal const byte FEC_2_5 = 13;
    }


    /// <summary>
    /// None is 0xFF, not zero; zero means 2D.
    /// </summary>
    class E3DFormat
    {
        internal const byte None = 0xFF;
        internal const byte m2D = 0;
        internal const byte m3D_LR = 1;
        internal const byte m3D_RL = 2;
    }

    /// <summary>
    /// LBM_SuperZoomCos shares the value 4 with LBM_SuperZoom, so a stored 4 cannot tell them
    /// apart. LBM_SuperZoomLiner jumps to 10.
    /// </summary>
    class LetterBox
    {
        internal const byte LBM_NONE = 0;
        internal const byte LBM_4_3 = 1;
        internal const byte LBM_16_9 = 2;
        internal const byte LBM_16_10 = 3;
        internal const byte LBM_SuperZoom = 4;
        internal const byte LBM_AutoCut = 5;
        internal const byte LBM_SuperZoomLiner = 10;

        internal const byte LBM_SuperZoomCos = 4;
    };

    /// <summary>
    /// QAM sizes are not numbered in order: 32QAM to 256QAM are 1-4 and 16QAM is 5. The values 6-19
    /// and 25-28 are unassigned.
    /// </summary>
    class Modulation
    {
        internal const byte NotDefined = 0;

        internal const byte m16QAM = 5;
        internal const byte m32QAM = 1;
        internal const byte m64QAM = 2;
        internal const byte m128QAM = 3;
        internal const byte m256QAM = 4;

        internal const byte mQPSK = 20;
        internal const byte mBPSK = 21;
        internal const byte mOQPSK = 22;

        // Applied to DVB-T only
        internal const byte m8VSB = 23;

        // Applied to DVB-T only
        internal const byte m16VSB = 24;

        internal const byte m16APSK = 29;
        internal const byte m32APSK = 30;
        internal const byte mNBC_QPSK = 31;
        internal const byte mNBC_8PSK = 32;
        internal const byte mDIRECTV = 33;

        // Is used to specify modulation in TMCC for ISDB-T
        internal const byte mISDB_T_TMCC = 34;

        // Is used to specify modulation in TMCC for ISDB-S
        internal const byte mISDB_S_TMCC = 35;
    }

    internal class DeviceID
    {
        /// <summary>
        /// The top bit of a 16-bit device ID.
        /// </summary>
        internal const ushort DeviceID2_DllID_HardwareMask = 0x8000;
    }

    // Constants used for S2Ext Channel propetries. Constants also shows the
    // bit position in the Channel.S2Ext number
    internal class S2Ext
    {
        /// <summary>
        /// Bits 0-17 hold the PLS code, 18-19 the PLS type, 20 the PLS control flag, 21 and 22 the
        /// stream-ID control and auto flags, and 24-31 the stream ID; bit 23 is outside every mask.
        /// Example: stream ID 5 with bit 21 set packs to (5 &lt;&lt; 24) | 0x200000 = 0x05200000.
        /// </summary>
        internal const uint S2EXT_PLSCode_MASK = 0x3FFFF;
        internal const int S2EXT_PLSCode_SHIFT = 0;

        internal const uint S2EXT_PLSType_MASK = 0xC0000;
        internal const int S2EXT_PLSType_SHIFT = (18);

        //if is defined PLS code from manual
        internal const uint S2EXT_PLSCtl_MASK = 0x100000;
        internal const int S2EXT_PLSCtl_SHIFT = (20);

        internal const uint S2EXT_MultiInputStreamIDCtl_MASK = 0x200000;
        internal const int S2EXT_MultiInputStreamIDCtl_SHIFT = (21);

        internal const uint S2EXT_MultiInputStreamAutoMode_MASK = 0x400000;
        internal const int S2EXT_MultiInputStreamAutoMode_SHIFT = (22);

        /// <summary>
        /// Uses the top eight bits, so the ID reads back as (value &amp; mask) &gt;&gt; 24, in the
        /// range 0-255.
        /// </summary>
        internal const uint S2EXT_MultiInputStreamID_MASK = 0xFF000000;
        internal const int S2EXT_MultiInputStreamID_SHIFT = (24);
    }

    /// <summary>
    /// A 64-bit ID with frequency in bits 0-30, the vertical flag in bit 31, LNB port in bits
    /// 32-39, stream ID in bits 40-47 and satellite position in bits 48-63. Example: 12000 with
    /// vertical set and port 2 gives 0x2EE0 | 0x80000000 | (2UL &lt;&lt; 32) = 0x280002EE0.
    /// </summary>
    internal class TransponderID
    {
        internal const ulong TRID_DVB_FREQ_MASK = 0x7FFFFFFF;
        internal const int TRID_DVB_FREQ_SHIFT = (0);

        internal const ulong TRID_DVB_IS_VERT_MASK = 0x80000000;
        internal const int TRID_DVB_IS_VERT_SHIFT = (31);

        internal const ulong TRID_DVB_LNB_PORT_MASK = 0xFF00000000;
        internal const int TRID_DVB_LNB_PORT_SHIFT = (32);

        internal const ulong TRID_DVB_MIS_ID_MASK = 0xFF0000000000;
        internal const int TRID_DVB_MIS_ID_SHIFT = (40);//not supported by all tuners

        /// <summary>
        /// The top 16 bits; (value &amp; mask) &gt;&gt; 48 returns them as an unsigned value from 0
        /// to 65535.
        /// </summary>
        internal const ulong TRID_DVB_SAT_POSITION_MASK = 0xFFFF000000000000;
        internal const int TRID_DVB_SAT_POSITION_SHIFT = (48);//positive value if isEast
    }
}
