using System;
using System.Runtime.InteropServices;
using ChListFormat;

namespace ProgDvbEngine
{
    // Structures passed to the native engine by pointer or by value. The ones on the service's
    // paths carry the fields their wrappers fill or read, in the order of the engine's header
    // (stubs/engine/engine_api.h); strings are fixed UTF-16 buffers ending in a zero. The others
    // are never read here and stay opaque.

    /// <summary>
    /// A channel returned by the engine; the same record as ChListFormat.TChannelInfoStruct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1926)]
    internal struct TChannel
    {
        private byte m_Data;
    }

    /// <summary>
    /// A UTC time as 100-ns ticks from 0001-01-01 (DateTime.Ticks), so DateTime.MinValue is 0.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TDateTime
    {
        internal Int64 m_Value;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct TTimeSpan
    {
        internal Int64 m_Value;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct TPreinitializationParams
    {
        internal Int32 m_StructSize;
        internal byte m_bNoGraphMode;
        internal byte m_bCheckLastGoodExit;
        internal Int32 m_LogLevel;
        internal fixed char m_ConfigFileName[260];
        internal fixed char m_ConfigPath[260];
        internal fixed char m_LogsPath[260];
    }

    /// <summary>
    /// m_pBackApi is kept by the engine until Engine_Finalization.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct TStartParams
    {
        internal Int32 m_StructSize;
        internal void* m_MainWindow;
        internal CFromEngineBackApi* m_pBackApi;
        internal byte m_bFastSimpleMode;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct TDiseqDevice
    {
        internal Int32 m_Type;
        internal Int32 m_PortOrPosition;
    }

    /// <summary>
    /// The device, DiSEqC chain, dish position and LNB of one source a channel can be tuned through.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TProviderParams
    {
        internal TDeviceID2 m_DeviceID;
        internal TDiseqDevice m_DiseqDevice0;
        internal TDiseqDevice m_DiseqDevice1;
        internal Int32 m_AngularPositionX10;
        internal Int32 m_LnbType;
        internal Int32 m_LOF1;
        internal Int32 m_LOF2;
        internal Int32 m_Switch;
        internal byte m_bPower;
    }

    /// <summary>
    /// A null m_pChannel sets no channel. m_Mode holds a BaseEngine.ESetChildChannelMode.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct TSetChannelParams
    {
        internal TChannelInfoStruct* m_pChannel;
        internal Int32 m_Mode;
        internal TDateTime m_UtcStartTime;
        internal Int32 m_ProvidersCount;
        internal TProviderParams* m_pProviders;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct TDeviceDllNameID
    {
        internal fixed char m_DllNameID[64];
        internal UInt16 m_SubID;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct TDeviceInfo
    {
        internal fixed char m_Name[64];
        internal TDeviceDllNameID m_DllNameID;
        internal fixed char m_Author[64];
        internal Int32 m_Version;
        internal Int32 m_ApiVersion;
        internal Int32 m_Caps;
        internal Int32 m_State;
        internal TDeviceID2 m_ID;
    }

    /// <summary>
    /// In: the device and the graph (-1 for none). Out: the rest, as CSignalInfo holds it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TDeviceTunerState
    {
        internal TDeviceID2 m_DeviceID;
        internal Int64 m_GraphID;
        internal Int32 m_LevelPercent;
        internal Int32 m_LevelMDecibel;
        internal byte m_bLevelMDecibelPresent;
        internal byte m_bSignalLocked;
        internal byte m_bSignalPresent;
        internal byte m_bErrorMessagePresent;
        internal Int32 m_Quality;
        internal Int32 m_NetworkStatus;
        internal Int64 m_TrafficCounter;
        internal Int64 m_DroppedTraffic;
        internal Int32 m_TrafficSpeedCurrent;
        internal Int32 m_TrafficSpeedMiddle;
        internal Int32 m_Peers;
    }

    /// <summary>
    /// m_FinishAction comes back in the record-status callback; m_Result is set by the engine to
    /// a BaseEngine.ERecordResult.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SRecordStartParams
    {
        internal Int64 m_GraphID;
        internal TDateTime m_UtcEndTime;
        internal Int32 m_FinishAction;
        internal Int32 m_Result;
        internal fixed char m_FileName[260];
    }

    /// <summary>
    /// In: the graph and the record. Out: the rest.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct TRecordStatus
    {
        internal Int64 m_GraphID;
        internal Int64 m_RecordID;
        internal TDateTime m_UtcStartTime;
        internal TDateTime m_UtcFinishTime;
        internal Int64 m_FreeOnDisk;
        internal Int64 m_FileSize;
        internal Int32 m_FinishCommand;
        internal byte m_bPossibleForRename;
        internal fixed char m_FileName[260];
    }

    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct TRecordSettings
    {
        internal fixed char m_Directory1[260];
        internal fixed char m_Directory2[260];
        internal fixed char m_Directory3[260];
    }

    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct TGraphRecordPossibility
    {
        internal Int64 m_GraphID;
        internal byte m_bIsRecodingNow;
        internal byte m_bPossibleRecord;
        internal byte m_bPossibleDownload;
        internal fixed char m_ClipUrl[1024];
        internal fixed char m_ClipExt[16];
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct TGraphDescription
    {
        internal Int64 m_GraphID;
        internal UInt64 m_ChannelTransponderID;
        internal UInt32 m_ChannelDevID;
        internal UInt16 m_ChannelSID;
    }

    /// <summary>
    /// In: m_pList with room for m_ListSize graphs. Out: the rest.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct TEnumGraphDesctiptions
    {
        internal Int32 m_ListSize;
        internal Int32 m_Count;
        internal TGraphDescription* m_pList;
        internal Int64 m_CurrentGraph;
        internal tagRECT m_MainDisplay;
        internal Int32 m_MaxGraphsCount;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SProxyParams
    {
        internal byte m_bEnabled;
        internal byte m_bAuthenticationEnabled;
        internal Int32 m_Port;
        internal fixed char m_Host[260];
        internal fixed char m_Login[64];
        internal fixed char m_Password[64];
    }

    /// <summary>
    /// Only the proxy settings: one for internet sources and one for the others.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TOptions2
    {
        internal SProxyParams m_InternetProxy;
        internal SProxyParams m_OtherProxy;
    }

    internal struct STransportPossibility { }

    internal struct SDiseqCommand { }

    internal struct SInputTrafficInfo { }

    internal struct SUsalsSettings { }

    internal struct TAboutEngine { }

    internal struct STeletextSettings { }

    internal struct STeletextState { }

    internal struct STeletextPage { }

    internal struct SMosaicRequestParams
    {
        internal struct SChannelDescr { }
    }

    internal struct TMediaProperties { }

    internal struct TMisInfo { }

    internal struct TModuleInfo
    {
        internal struct ID { }
    }

    internal struct TBlindScannerStepParams { }

    internal struct TShowDevDialogParams { }

    internal struct TBuffersStatus { }

    internal struct SPatParserSidListParams { }

    internal struct TStringItem { }

    internal struct TShowFilterPropertyDlgParams { }

    internal struct TAVSettings
    {
        internal enum ERenderType { }
    }

    internal struct SEngineSettings { }

    internal struct SEqualizerBandsLevels { }

    internal struct SAudioProcessorSettings { }

    internal struct TSetTransponderParams { }

    internal struct SCIAnswer { }

    internal struct TTimeShiftStatus { }

    internal struct SRemoteControlSettings { }

    internal struct TLngDefaultSelectorOptions { }

    internal struct TShowDialogParams { }

    internal struct TPictureColorParams { }

    internal struct SSpectrumParameters { }

    internal struct TEnumDsFilter { }

    internal struct TRFScan { }

    internal struct TCreateScannerEnvironmentParams
    {
        internal struct TChannelsBuffer { }
    }

    internal struct TTransponderInfo5 { }

    internal struct TCreateVideoWindowParams { }

    internal struct TCreateOSDWindowParams { }

    internal struct TMediaChannelStatus { }

    internal struct TOSDSettings { }

    internal enum EVideoRenderCaps { }

    internal class EDeviceAttribute
    {
        internal enum EEnum { }
    }

    internal class EModuleAttribute
    {
        internal enum EEnum { }
    }

    internal class EModuleType
    {
        internal enum EEnum { }
    }

    internal class EApplicationState
    {
        internal enum EEnum { }
    }

    namespace Dialogs
    {
        internal struct SBase { }
    }
}
