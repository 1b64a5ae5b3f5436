/*
 * Declares data types for a broadcast and streaming playback engine. Most are plain field
 * containers: transponder tuning, channel-tree options, recording, timeshift, proxy, registration
 * and device details. There are also enums for connection and playback state, and virtual base
 * classes whose default methods do nothing or return false or null. Values converts DVB tuning
 * enums to and from text, and every FromString method maps unrecognised text to a fallback value.
 * SubChannelsUrlCollection.MakeTree turns a flat, level-tagged list of sub-channel links into a
 * tree by filling m_Childs and m_Owner, and IsMoreOneItemPressent then walks that tree.
 */
using System;
using System.Collections.Generic;
using BaseTypes;

namespace BaseTypes
{
    /// <summary>
    /// Tuning parameters for one transponder or stream, with a channel name, a group name and an
    /// optional URL.
    /// </summary>
    public class TransponderInfo
    {
        public int m_Frequency;
        public int m_SymbolRate;
        public bool m_IsVertPol;
        public DvbModulationPack   m_DvbModulationPack;
        public string      m_ChName;
        public string      m_GroupName;
        public string m_Url;
        public S2ExtParams m_S2Ext;

        public TransponderInfo()
        {
            m_Frequency = 0;
            m_SymbolRate = 0;
            m_IsVertPol = false;
            m_DvbModulationPack.Value = 0;
            m_ChName = "";
            m_GroupName = "";
            // m_Url starts as null, not as an empty string like the two name fields, so code
            // reading it must handle null.
            m_Url = null;
            m_S2Ext.Value = 0;
        }
        /// <summary>
        /// Overwrites every field with the values from tr. The strings are immutable, so sharing
        /// their references is harmless. Passing a null tr throws NullReferenceException before any
        /// field is changed.
        /// </summary>
        public void Assign(TransponderInfo tr)
        {
            m_ChName = tr.m_ChName;
            m_GroupName = tr.m_GroupName;
            m_Frequency = tr.m_Frequency;
            m_SymbolRate = tr.m_SymbolRate;
            m_IsVertPol = tr.m_IsVertPol;
            m_DvbModulationPack = tr.m_DvbModulationPack;
            m_Url = tr.m_Url;
            m_S2Ext = tr.m_S2Ext;
        }
    };

    /// <summary>
    /// m_Streams is not initialised here, so it is null until a caller assigns a list.
    /// </summary>
    public class MisInfo
    {
        public bool      m_bIsDVB;
        public List<Byte> m_Streams;
    };
    
}

namespace BaseTypes
{
    public class Values
    {
        /// <summary>
        /// Both None and m2D count as not 3D. Every other value is treated as a 3D format.
        /// </summary>
        public static bool Is3D(E3DFormat f)
        {
            return f != E3DFormat.None  &&  f != E3DFormat.m2D;
        }

        /// <summary>
        /// Produces the text that RollOffFromString parses, so the two round-trip. For example, r25
        /// gives ".25" and ".25" gives back r25. An enum value not listed in the switch yields an
        /// empty string.
        /// </summary>
        public static string RollOffAsString(ERollOffValues roff)
        {
            string ret = string.Empty;
            switch (roff)
            {
                case ERollOffValues.NotDefined:
                    ret = "Not defined"; break;
                case ERollOffValues.r20:
                    ret = ".20"; break;
                case ERollOffValues.r25:
                    ret = ".25"; break;
                case ERollOffValues.r35:
                    ret = ".35"; break;
            }
            return ret;
        }

        /// <summary>
        /// Uses exact, case-sensitive matching. Unknown text, an empty string and null all return
        /// NotDefined, the same value that "Not defined" maps to.
        /// </summary>
        public static ERollOffValues RollOffFromString(string rolloff)
        {
            if (rolloff == "Not defined")
                return ERollOffValues.NotDefined;

            if (rolloff == ".20")
                return ERollOffValues.r20;

            if (rolloff == ".25")
                return ERollOffValues.r25;
            
            if (rolloff == ".35")
                return ERollOffValues.r35;

            return ERollOffValues.NotDefined;
        }

        /// <summary>
        /// Unlike RollOffAsString and ModulationAsString, ret starts as null, so an enum value
        /// missing from the switch returns null rather than an empty string.
        /// </summary>
        public static string FecAsString(EFecValues fec)
        {
            string ret = null;
            switch (fec)
            {
                case BaseTypes.EFecValues.FEC_AUTO:
                    ret = ("auto");
                    break;
                case BaseTypes.EFecValues.FEC_1_2:
                    ret = ("1/2"); break;
                case BaseTypes.EFecValues.FEC_2_3:
                    ret = ("2/3");
                    break;
                case BaseTypes.EFecValues.FEC_3_4:
                    ret = ("3/4");
                    break;
                case BaseTypes.EFecValues.FEC_3_5:
                    ret = ("3/5");
                    break;
                case BaseTypes.EFecValues.FEC_4_5:
                    ret = ("4/5");
                    break;
                case BaseTypes.EFecValues.FEC_5_6:
                    ret = ("5/6");
                    break;
                case BaseTypes.EFecValues.FEC_5_11:
                    ret = ("5/11");
                    break;
                case BaseTypes.EFecValues.FEC_7_8:
                    ret = ("7/8");
                    break;
                case BaseTypes.EFecValues.FEC_8_9:
                    ret = ("8/9");
                    break;
                case BaseTypes.EFecValues.FEC_9_10:
                    ret = ("9/10");
                    break;
                case BaseTypes.EFecValues.FEC_1_4:
                    ret = ("1/4");
                    break;
                case BaseTypes.EFecValues.FEC_1_3:
                    ret = ("1/3");
                    break;
                    case BaseTypes.EFecValues.FEC_2_5:
                    ret = ("2/5");
                    break;
            }
            return ret;
        }

        /// <summary>
        /// FEC_AUTO has no text test of its own: the "auto" string written by FecAsString falls
        /// through every comparison and reaches the final return, so it still round-trips. Matching
        /// is exact and case-sensitive, so " 1/2" or "1/2 " also become FEC_AUTO.
        /// </summary>
        public static EFecValues FecFromString(string fec)
        {
            if (fec == "1/2")
                return BaseTypes.EFecValues.FEC_1_2;
            if (fec == "2/3")
                return BaseTypes.EFecValues.FEC_2_3;
            if (fec == "3/4")
                return BaseTypes.EFecValues.FEC_3_4;
            if (fec == "3/5")
                return BaseTypes.EFecValues.FEC_3_5;
            if (fec == "4/5")
                return BaseTypes.EFecValues.FEC_4_5;
            if (fec == "5/6")
                return BaseTypes.EFecValues.FEC_5_6;
            if (fec == "5/11")
                return BaseTypes.EFecValues.FEC_5_11;
            if (fec == "7/8")
                return BaseTypes.EFecValues.FEC_7_8;
            if (fec == "8/9")
                return BaseTypes.EFecValues.FEC_8_9;
            if (fec == "9/10")
                return BaseTypes.EFecValues.FEC_9_10;
            // Any text not matched here maps to FEC_AUTO, so the result is never undefined.
            if (fec == "1/4")
                return BaseTypes.EFecValues.FEC_1_4;
            if (fec == "1/3")
                return BaseTypes.EFecValues.FEC_1_3;
            if (fec == "2/5")
                return BaseTypes.EFecValues.FEC_2_5;

            return EFecValues.FEC_AUTO;
        }

        /// <summary>
        /// Exact, case-sensitive match. For example, "on" in lower case is not matched and returns
        /// NotDefined.
        /// </summary>
        public static EPilotValues PilotFromString(string pilot)
        {
            if (pilot == "Not defined")
                return BaseTypes.EPilotValues.NotDefined;
            if (pilot == "Off")
                return EPilotValues.Off;
            if (pilot == "On")
                return EPilotValues.On;
            return EPilotValues.NotDefined;
        }

        /// <summary>
        /// An enum value missing from the switch returns an empty string.
        /// </summary>
        public static string PilotAsString(EPilotValues pilot)
        {
            string ret = string.Empty;
            switch (pilot)
            {
                case EPilotValues.NotDefined:
                    ret = "Not definded";
                    break;
                case EPilotValues.Off:
                    ret = "Off";
                    break;
                case EPilotValues.On:
                    ret = "On";
                    break;
            }
            return ret;
        }

        /// <summary>
        /// True for exactly four values: 16APSK, 32APSK and the two NBC variants. Every other
        /// modulation, including NotDefined, returns false.
        /// </summary>
        public static bool IsDvbS2(EModulationValues m)
        {
            return m == EModulationValues.m16APSK || m == EModulationValues.m32APSK || 
                m == EModulationValues.mNBC_8PSK || m == EModulationValues.mNBC_QPSK;
        }

        public  static EModulationValues ModulationFromString(string m)
        {
            // Upper-casing and trimming first lets padded or lower-case input match. For example,
            // the " 16-QAM" written by ModulationAsString becomes "16-QAM" and maps back to
            // m16QAM. A null argument throws NullReferenceException at this call.
            m = m.ToUpper().Trim();
            if (m == "16-QAM")
                return EModulationValues.m16QAM;
            if (m == "32-QAM")
                return EModulationValues.m32QAM;
            if (m == "64-QAM")
                return EModulationValues.m64QAM;
            if (m == "128-QAM")
                return EModulationValues.m128QAM;
            if (m == "256-QAM")
                return EModulationValues.m256QAM;
            // "M-AUTO" maps to NotDefined, the same result as unrecognised text at the end of the
            // method, so both paths give the same value.
            if (m == "M-AUTO")
                return EModulationValues.NotDefined;
            if (m == "QPSK")
                return EModulationValues.mQPSK;
            if (m == "BPSK")
                return EModulationValues.mBPSK;
            if (m == "OQPSK")
                return EModulationValues.mOQPSK;
            if (m == "8VSB")
                return EModulationValues.m8VSB;
            if (m == "16VSB")
                return EModulationValues.m16VSB;
            if (m == "16APSK")
                return EModulationValues.m16APSK;
            if (m == "32APSK")
                return EModulationValues.m32APSK;
            if (m == "NBC_QPSK")
                return EModulationValues.mNBC_QPSK;
            if (m == "NBC_8PSK")
                return EModulationValues.mNBC_8PSK;

            return EModulationValues.NotDefined;
         }

        /// <summary>
        /// The ui flag changes only two kinds of output. NotDefined becomes "Auto" instead of
        /// "M-AUTO", and the NBC values use a hyphen instead of an underscore. All other values
        /// give the same text either way.
        /// </summary>
        public static string ModulationAsString(EModulationValues qam, bool ui)
        {
            string ret = string.Empty;
            switch (qam)
            {
                case EModulationValues.NotDefined:
                    ret = ui? "Auto": "M-AUTO";
                    break;
                case EModulationValues.m16QAM:
                    // The 16-, 32- and 64-QAM labels have a leading space, so they are as long as
                    // the 128- and 256-QAM labels. ModulationFromString trims the space when
                    // parsing.
                    ret = " 16-QAM";
                    break;
                case EModulationValues.m32QAM:
                    ret = " 32-QAM";
                    break;
                case EModulationValues.m64QAM:
                    ret = " 64-QAM";
                    break;
                case EModulationValues.m128QAM:
                    ret = "128-QAM";
                    break;
                case EModulationValues.m256QAM:
                    ret = "256-QAM";
                    break;
                case EModulationValues.mQPSK:
                    ret = "QPSK";
                    break;
                case EModulationValues.mBPSK:
                    ret = "BPSK";
                    break;
                case EModulationValues.mOQPSK:
                    ret = "OQPSK";
                    break;
                case EModulationValues.m8VSB:
                    ret = "8VSB";
                    break;
                case EModulationValues.m16VSB:
                    ret = "16VSB";
                    break;
                case EModulationValues.m16APSK:
                    ret = "16APSK";
                    break;
                case EModulationValues.m32APSK:
                    ret = "32APSK";
                    break;
                case EModulationValues.mNBC_QPSK:
                    ret = ui ? "NBC-QPSK" : "NBC_QPSK"; 
                    break;
                case EModulationValues.mNBC_8PSK:
                    ret = ui ? "NBC-8PSK" : "NBC_8PSK"; 
                    break;
            }
            return ret;
        }

    }
}

namespace BaseTypes.ChannelsTreeFormat
{
    /// <summary>
    /// Settings for building one channel tree: grouping, sorting, numbering, which service kinds
    /// are included (TV, radio, other), provider filters and a bitrate range.
    /// </summary>
    public class TreeParams
    {
        public string m_FileName;
        public string m_Caption;
        public EGroupType m_GroupType;
        public ESortType m_SortType;
        public EChannelNumberMode m_ChannelNumberMode;
        public bool m_bLocalNumber;
        public bool m_bIsPossibleChannelsInRootInGroupMode;
        public bool m_bCompactStyle;
        public bool m_bTV;
        public bool m_bRadio;
        public bool m_bOther;
        public ShortProviderID[] m_ShortProviderIDs;

        public int m_MaxBitrate;
        public int m_MinBitrate;

        /// <summary>
        /// The m_ShortProviderIDs array is shared with the source, not cloned.
        /// </summary>
        public TreeParams(TreeParams tree)
        {
            m_FileName = tree.m_FileName;
            m_Caption = tree.m_Caption;
            m_GroupType = tree.m_GroupType;
            m_SortType = tree.m_SortType;
            m_bIsPossibleChannelsInRootInGroupMode = tree.m_bIsPossibleChannelsInRootInGroupMode;
            m_ChannelNumberMode = tree.m_ChannelNumberMode;
            m_bLocalNumber = tree.m_bLocalNumber;
            m_bTV = tree.m_bTV;
            m_bRadio = tree.m_bRadio;
            m_bOther = tree.m_bOther;
            m_bCompactStyle = tree.m_bCompactStyle;
            m_ShortProviderIDs = tree.m_ShortProviderIDs;
            m_MaxBitrate = tree.m_MaxBitrate;
            m_MinBitrate = tree.m_MinBitrate;
        }

        /// <summary>
        /// Leaves every field at its default: null strings and array, zero enums and integers,
        /// false flags.
        /// </summary>
        public TreeParams()
        {
        }
    };
}

namespace BaseEngine
{
    /// <summary>
    /// Negative values are error codes: -1 is a general error, and the network-specific ones run
    /// from -102 to -122. Values from 0 to 7 are connection stages that rise from Offline to
    /// Playing, so a value below zero means failure.
    /// </summary>
    public enum ENetworkConnectionStatus //aka StreamingStatus (for Android)
    {
        Error = -1,
        NetError_HostNotFounded = -102,
        NetError_BadAddress = -103,
        NetError_DnsError = -104,
        NetError_ConnectionFailed = -105,
        NetError_SendDataFailed = -106,
        NetError_InvalidURL = -107,
        NetError_AnswerNotRecognized = -108,
        NetError_ResourceNotFounded404 = -109,
        NetError_HtmlAnswer = -110,
        NetError_TimeOut = -111,
        NetError_WindowsMediaNotInstalled = -112,
        NetError_NotSupported = -113,
        NetError_401InvalidLoginPass = -114,
        NetError_CannotFindActivePeers = -120,
        NetError_AceNotInstalled = -121,
        NetError_NoAdsOnly=-122,

        Offline = 0,
        LinkUpdating = 1,
        Locating2 = 2,
        Connecting = 3,
        Preparing2 = 4,
        PreparingTooLong = 5,
        Buffering = 6,
        Playing = 7
    };
}

namespace BaseEngine
{
    public enum EPlaybackType
    {
        PT_Channel = 0,
        PT_File = 1,
        PT_Clip = 2,
        PT_ClipOverNetModule = 3,
        PT_ChannelWithoutTimeShift = 4		//used for channels card reader
    };

    /// <summary>
    /// Base record-process handle whose virtual methods have neutral defaults. IsSame returns true
    /// for any argument, GetStatus returns null and Stop reports false.
    /// </summary>
    public class RecordProcessID
    {
        public virtual bool IsSame(RecordProcessID id)
        {
            return true;
        }
        public virtual RecordStatus GetStatus() 
        {
            return null;
        }
        public virtual bool Stop() 
        {
            return false;
        }
    };

    /// <summary>
    /// Status of one recording. m_RecordProcessID links it back to the process handle whose
    /// GetStatus produced it.
    /// </summary>
    public class RecordStatus
    {
        public DateTime m_UtcStartTime;
        public DateTime m_UtcFinishTime;
        public long m_FreeOnDisk;
        public long m_FileSize;
        public string m_FileName;
        public int m_FinishCommand;
        public bool m_bPossibleForRename;

        public RecordProcessID m_RecordProcessID;
    };

    public class RecordPossibility
    {
        public bool m_bIsRecodingNow;			//if true all below params not correct

        public bool m_bPossibleRecord;
        public bool m_bPossibleDownload;
        public string m_ClipUrl;
        public string m_ClipExt;
    };

    /// <summary>
    /// Teletext access point with do-nothing virtual defaults. The getters return null or false and
    /// leave their ref arguments and the passed arrays or lists unchanged.
    /// </summary>
    public class TeletextApi
    {
        public enum ECodePage
        {
            /// <summary>
            /// Unknow is 0, and the languages after it take the implicit values 1 through 15 in the
            /// order listed.
            /// </summary>
            Unknow = 0,
            Czech,
            Danish,
            Estonian,
            French,
            German,
            Italian,
            Lithuanian,
            Polish,
            Portuguese,
            Romaian,
            Russian,
            Slovak,
            Swedish,
            Turkish,
            Arabic,

            PSEVDO_CODEPAGE = 42240,
        }

        public virtual void EnableParser(bool enable, ECodePage cp)
        {
        }
        public virtual void SetCodePage(ECodePage cp)
        {
        }
        /// <summary>
        /// The base version returns null and leaves numberOfUpdate as the caller passed it.
        /// </summary>
        public virtual string GetPage(int page, int subpage, ref int numberOfUpdate)
        {
            return null;
        }
        public virtual bool GetPresentPageArray(bool[] ar)
        {
            return false;
        }
        public virtual bool GetPresentSubPageArray(int page,  bool[] ar)
        {
            return false;
        }
        /// <summary>
        /// The base version adds nothing to pages or subpages, leaves lastNumberOfUpdate and
        /// totalcount untouched, and returns false.
        /// </summary>
        public virtual bool GetTeletextState(uint requestMinNumberOfUpdate, 
                                             ref uint lastNumberOfUpdate, 
                                             List<int> pages, List<int> subpages, 
                                             ref int totalcount)
        {
            return false;
        }
    }
}

namespace BaseEngine
{
    /// <summary>
    /// Properties of the currently decoded media. Frame rate and formats are strings, and
    /// m_WidthAfterCut and m_HeightAfterCut hold the picture size after cropping, kept apart from
    /// the raw m_Width and m_Height.
    /// </summary>
    public class MediaProperties
    {
        public int m_Width;
        public int m_Height;
        public string m_FrameRate;
        public Ratio m_StreamRatio;
        public int m_VideoBitrate;
        public int m_AudioBitrare;
        public string m_AudioFormat;
        public string m_VideoFormat;
        public string m_RenderMode;
        public int m_AudioChannels;
        public int m_WidthAfterCut;
        public int m_HeightAfterCut;
        public bool m_bVideoPresent;
        public int m_AudioStreams;
        public bool m_IsSubtitlesPresent;
        public bool m_IsTeletextPresent;

        public int m_EmptyAduioPid;
    };
}

namespace BaseEngine
{
    public class AboutEngineInfo
    {
        public string m_ExtName;
        public ERegistrationState m_RegistrationState;
        public ELicenceType m_LicenceType;
        public int m_EngineApiVersion;
        public int m_TrialDays;
        public int m_EngineVerion;			        //without build number
        public int m_ModuleApiVersion;
        public int m_PluginApiVersion;

        public bool m_bRelease;
        public bool m_bX64;
        public string m_CurDevice;
        public bool m_bNextGen;
        public bool m_bProgDVBActived;
        public bool m_bProgTvActived;
        public bool m_bActivedButNotProvTV;
    };


    /// <summary>
    /// The values are implicit: Freeware is 0, Pro is 1, COMPUTERBILD is 2 and NET_Pro is 3.
    /// </summary>
    public enum ELicenceType
    {
        Freeware,
        Pro,
        COMPUTERBILD,
        NET_Pro
    };
}

namespace BaseEngine
{
    public class EngineRegistrationParams
    {
        public string m_Name;
        public string m_Key;

        /// <summary>
        /// Result of a registration attempt. rOkRequestRestart is a success that also asks for a
        /// restart.
        /// </summary>
        public enum EResult
        {
            rOK,
            rOkRequestRestart,

            rParamsNotCorrect
        };

    }
    public class EngineRegistrationState
    {

        /// <summary>
        /// A finer-grained registration state than ERegistrationState, telling apart the kinds of
        /// license failure.
        /// </summary>
        public enum ELongRegistrationState
        {
            sIsTrial,
            sIsRegistered,
            sInvalidLicense,
            sInvalidHardwareLicense,
            sNoMoreHwdChanges,
            sLicenseExpired,
        };
        public ELongRegistrationState m_LongState;
        public ELicenceType m_LicenceType;
        public int m_TrialDays;
        public string m_HardwareID;
        public string m_Name;
        public bool m_bRequestName;
    };

    /// <summary>
    /// Registred is 0, so a default-initialised field of this type reads as registered.
    /// </summary>
    public enum ERegistrationState
    {
        Registred,
        Trial,
        InvalidKey,
    };
}

namespace BaseEngine
{
    /// <summary>
    /// One menu entry. m_SubItems nests entries recursively and stays null unless a caller assigns
    /// it.
    /// </summary>
    public class PluginMenuItem
    {
        public string m_Caption;
        public bool m_bChecked;
        public bool m_bDefault;
        public bool m_bSeparator;
        public bool m_bDisabled;
        public int m_ID;
        public List<PluginMenuItem> m_SubItems;
    };
}

namespace BaseEngine
{
    public class RemoteControlModuleItem
    {
        public string Name;
        public string ID;
    };
}


namespace BaseEngine
{
    public class TimeShiftStatus
    {
        public DateTime m_UtcRecordTime;
        public DateTime m_UtcBeginTime;
        public DateTime m_UtcEndTime;
        public DateTime m_UtcViewTime;
        public DateTime m_UtcStartRecordTime;
        public float    m_BufferUsedPercent;

        public DateTime m_UtcEngineStartTime;
        public DateTime m_UtcProviderStartTime;
        public EPlaybackType m_Type;
        public int m_Generation;
        /// <summary>
        /// DateTime.MinValue marks each time as not yet set. m_UtcEngineStartTime and
        /// m_UtcProviderStartTime are not assigned, but their default(DateTime) is the same
        /// MinValue, so all seven times start equal.
        /// </summary>
        public TimeShiftStatus()
        {
            m_UtcRecordTime = DateTime.MinValue;
            m_UtcBeginTime = DateTime.MinValue;
            m_UtcEndTime = DateTime.MinValue;
            m_UtcViewTime = DateTime.MinValue;
            m_UtcStartRecordTime = DateTime.MinValue;
            m_BufferUsedPercent = 0.0f;
            m_Type = EPlaybackType.PT_Channel;
            m_Generation = 0;
        }
    }
}

namespace BaseEngine
{
    public class ProxyParams
    {
        public bool m_bEnabled;
        public string m_Host;
        public int  m_Port;
        public bool m_bAuthenticationEnabled;
        public string m_Login;
        public string m_Password;
    };
}

namespace BaseEngine
{
    public enum ESubChannelUrlLinkType
    {
        Unknow,
        Html,
        M3uChannelList,
        OtherList,

        Stream2,
        HlsStreamAudio,
        HlsStreamSubtitles,
        HlsManifest
    };

    /// <summary>
    /// One selectable link in a sub-channel list. m_Level is its nesting depth, which MakeTree uses
    /// to fill m_Childs and m_Owner.
    /// </summary>
    public class SubChannelUrl
    {
        public ushort m_ID;
        public string m_Caption;
        public string m_Url;
        public bool m_IsSupportedForPlayback;   // false, when Engine doesn't know link type and must load content to identify it
        public bool m_IsRecordPossible;
        public bool m_IsDownloadPossible;
        public bool m_Is3D;
        public bool m_IsRadio;
        public bool m_bIsDefault;
        public int m_BitrateBPS;
        public int m_VideoWidth;
        public int m_VideoHeight;
        public EBandwidthAlias m_BandwidthAlias;
        public string      m_TransportFormat;
        public string      m_RecordExt;
        public int m_Level;
        public ESubChannelUrlLinkType m_LinkType;
        public List<SubChannelUrl>    m_Childs;
        public SubChannelUrl          m_Owner;
        public AdditionLink m_AdditionLink;

        public int m_GuiTag;
    };

    /// <summary>
    /// m_Current and m_M3uUrl start null. m_SubChannels starts as an empty list, so the public
    /// IsMoreOneItemPressent can be called at once without null checks.
    /// </summary>
    public class SubChannelsUrlCollection
    {
        public List<SubChannelUrl> m_SubChannels;
        public SubChannelUrl m_Current;
        public string m_M3uUrl;

        /// <summary>
        /// Follows single-child chains downward. It returns true as soon as some node has two or
        /// more children, and false when a chain ends in a null or empty child list. For example, a
        /// node with one child that has three children gives true.
        /// </summary>
        private bool IsMoreOneItemPressent(SubChannelUrl sub)
        {
            if (sub.m_Childs == null)
                return false;
            if( sub.m_Childs.Count == 0)
                return false;
            if (sub.m_Childs.Count > 1)
                return true;
            return IsMoreOneItemPressent(sub.m_Childs[0]);
        }

        public SubChannelsUrlCollection()
        {
            m_Current = null;
            m_M3uUrl = null;
            m_SubChannels = new List<SubChannelUrl>();
        }

        /// <summary>
        /// True when there are two or more top-level links. With exactly one, it checks that link's
        /// subtree, so one root with a single leaf child gives false.
        /// </summary>
        public bool IsMoreOneItemPressent()
        {
            if (m_SubChannels.Count > 1)
                return true;
            if (m_SubChannels.Count == 0)
                return false;
            return IsMoreOneItemPressent(m_SubChannels[0]);
        }

        /// <summary>
        /// Rebuilds the list in place. Each node's deeper-level successors are moved into its new
        /// m_Childs list and removed from nodes, so only the shallowest nodes stay at the top.
        /// Tracing levels [0,1,1,0,1]: the first node takes both 1s, the list becomes [0,0,1], then
        /// the second 0 takes the last 1, leaving two roots with two and one children. A jump of
        /// more than one level, as in [0,2], still makes a direct child.
        /// </summary>
        public static void MakeTree(List<SubChannelUrl> nodes)
        {
            // nodes.Count is re-read on every pass because the inner loop removes items. A node
            // that is not followed by a deeper one keeps whatever m_Childs it already had.
            for (int i = 0; i < nodes.Count - 1;i++)
            {
                int lev = nodes[i].m_Level;
                if (lev >= nodes[i + 1].m_Level)
                    continue;
                nodes[i].m_Childs = new List<SubChannelUrl>();
                int j=i+1;
                for( ; j < nodes.Count; j++)
                {
                    if( nodes[j].m_Level <= lev)
                        break;
                    nodes[i].m_Childs.Add(nodes[j]);
                    nodes[j].m_Owner = nodes[i];
                    // After RemoveAt the next node moves into index j, so j is stepped back to
                    // re-examine that same index on the next loop turn.
                    nodes.RemoveAt(j);
                    j--;
                }
                // Recursing on the collected children nests deeper levels in turn. For example,
                // children at levels [1,2] become one child holding a grandchild.
                MakeTree(nodes[i].m_Childs);
            }
        }
    }
}

namespace BaseEngine.DeviceInfo
{
    public class DevDllNameID
    {
        public string DllNameID;
        public ushort SubID;

        /// <summary>
        /// True only when both the identifier string (ordinal, case-sensitive) and SubID match. A
        /// null d throws NullReferenceException.
        /// </summary>
        public bool StrictSame(DevDllNameID d)
        {
            return d.DllNameID == DllNameID && d.SubID == SubID;
        }
    }
    public class DeviceInfo
    {
        public string m_Name2;
        public DevDllNameID m_DllNameID;
        public string m_Author;
        public int m_Version;
        public int m_ApiVersion;
        public ECaps m_Caps;
        public EState m_State;
        public DeviceIDWT m_ID;

        public DeviceInfo()
        {
        }
        /// <summary>
        /// Sets only m_ID. Every other field keeps its default, the same as with the parameterless
        /// constructor.
        /// </summary>
        public DeviceInfo(DeviceIDWT devID)
        {
            m_ID = devID;
        }
    };
}
