using System;
using BaseTypes;

namespace BaseEngine
{
    /// <summary>
    /// The engine-neutral handle of a playing graph; the engine wrapper implements it.
    /// </summary>
    public abstract class Graph
    {
        public abstract RecordProcessID IsAnyRecordingInGraph();
        public abstract bool IsSame(Graph obj);
        public abstract bool IsInvalid();
        public abstract bool Close();
        public abstract Channel GetCurrentChannel();
        /// <summary>
        /// Records the graph's channel to fileName until utcEnd, then does finishAction. Returns
        /// null and sets reason on failure.
        /// </summary>
        public abstract RecordProcessID StartRecord(string fileName, DateTime utcEnd, int finishAction, ref ERecordResult reason);
    }

    public enum ERecordResult
    {
        Ok = 0,
        Error = 1,
    }

    //-------------------------------------------------------------------------
    public enum ESetChildChannelMode
    {
        /// <summary>
        /// Values 0, 2, 3 and 6 match ESetChannelMode in the scheduler; the others are used only by
        /// graph operations.
        /// </summary>
        None = -1,

        Normal = 0,
        Child = 2,
         //---------------------------------
        OnlyTestForChild = 1,
        BackgroundRecord = 3,
        Background2 = 6,
        //--------------------------------
        AddBlankGraph = 5,
        //--------------------------------
        ApplyDynamicUrlValue = 7,
        KeepingCurrentTunings = 8,
        SetDirectUrlUseCustomTuningData = 9,
    };

    public struct DiseqDevice
    {
        public BaseTypes.EDiseqTypes m_Type;
        public int m_PortOrPosition;
    }

    /// <summary>
    /// Tuning parameters of one source: its device and, for satellite, the DiSEqC chain and LNB.
    /// </summary>
    public class ProviderParams
    {
        public DeviceID m_DeviceID;
        public ETunerTypes m_TunerType;
        public DiseqDevice[] m_DiseqDevices = new DiseqDevice[2];
        public int m_AngularPositionX10;
        public ELnbTypes m_LnbType;
        public int m_LOF1;
        public int m_LOF2;
        public int m_Switch;
        public bool m_Power;
        public bool m_bDisableSdtParser;
        public bool m_bDisableUseUrlForEmptyName;
        public bool m_bEnableModules;
        public int m_BufferingInMs;
        public EIptvRtpMode m_IptvRtpMode;
        public EDvbEpgParseMode m_DvbEpgParseMode;
    }
}
