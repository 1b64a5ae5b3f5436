/*
 * Wraps native engine graphs and recordings behind managed handles. A CGraph holds only a numeric
 * graph ID and passes it to NativeMethods calls to close or select the graph, read its current
 * channel or start a recording. Recordings come back as CRecordProcessID, which pairs the graph ID
 * with the engine's recording ID so that later Stop and GetStatus calls reach the same recording.
 * ID 0 marks the current graph and -1 an invalid one. CDsFilterID, COptions, CSignalInfo and
 * CRecordSettings only carry settings and readings as public fields.
 */
using System;
using BaseEngine;
using BaseTypes;
using ProgDvbEngine.Record;

namespace ProgDvbEngine
{
    /// <summary>
    /// Identifies a filter by a 128-bit value kept as two 64-bit halves.
    /// </summary>
    public struct CDsFilterID
    {
        internal UInt64 m_IDLo;
        internal UInt64 m_IDHi;

        /// <summary>
        /// True only when both halves match, so two IDs with their halves swapped differ.
        /// </summary>
        public bool Compare(CDsFilterID c)
        {
            return (c.m_IDLo == m_IDLo) && (c.m_IDHi == m_IDHi);
        }
    }

    /// <summary>
    /// Engine options as public fields; the fields without an initializer take their type's default
    /// value.
    /// </summary>
    public class COptions
    {
        public bool m_bRefreshChannelForNotNetworkChannel = false;
        public bool m_bSendDiseqCommandEveryLock = false;
        public bool m_bLockTunerEveryChannelChange = false;
        public bool m_bPlayTimePmtParser;
        public bool m_bPlayTimePatParser = false;
        public bool m_bDisableScreenSaver = false;
        public System.Diagnostics.ProcessPriorityClass m_ProcessPriority;
        public TimeSpan m_AdditionDelayAfterSetTransponder;
        public bool m_bEnableCI;
        public bool m_bUseOnlyOneCPU = false;
        public bool m_bDebug_ShowAllMessages = false;
        public Int32 m_MinSymbolRate;
        
    }

    /// <summary>
    /// Signal and network readings. The level is kept both as a percent and as a second value, and
    /// m_bLevelMDecibelPresent tells whether that second value was filled.
    /// </summary>
    public class CSignalInfo
    {
        public Int32 m_LevelPercent;
        public Int32 m_LevelMDecibel;
        public bool m_bLevelMDecibelPresent;

        public Int32 m_Quality;

        public bool m_bSignalLocked;
        public bool m_bSignalPresent;
        public bool m_bErrorMessagePresent;

        public Int64 m_TrafficCounter;
        public ENetworkConnectionStatus m_NetworkStatus;
        public Int64 m_DroppedTraffic;
        public Int32 m_TrafficSpeedCurrent;
        public Int32 m_TrafficSpeedMiddle;

        public Int32 m_Peers;

        /// <summary>
        /// Zero and positive values are connection states running from Offline to Playing. Negative
        /// values are errors, and all NetError_ members lie between -102 and -122.
        /// </summary>
        public enum ENetworkConnectionStatus
        {
            Error = -1,
            Offline = 0,
            LinkUpdating = 1,
            Locating2 = 2,
            Connecting = 3,
            Preparing2 = 4,
            PreparingTooLong = 5,
            Buffering = 6,
            Playing = 7,

            NetError_ConnectionFailed = -105,
            NetError_DnsError = -104,
            NetError_BadAddress = -103,
            NetError_HostNotFounded = -102,

            NetError_TimeOut = -111,
            NetError_HtmlAnswer = -110,
            NetError_ResourceNotFounded404 = -109,
            NetError_AnswerNotRecognized = -108,
            NetError_InvalidURL = -107,
            NetError_SendDataFailed = -106,
            NetError_NotSupported = -113,
            NetError_AceNotInstalled = -121,
            NetError_CannotFindActivePeers = -120,
            NetError_401InvalidLoginPass = -114,
            NetError_WindowsMediaNotInstalled = -112,
            NetError_NoAdsOnly = -122
        }


        /// <summary>
        /// Clears level, quality and status flags; traffic, network status and peer fields keep
        /// their default zero values.
        /// </summary>
        public CSignalInfo()
        {
            m_bSignalLocked = false;
            m_bSignalPresent = false;
            m_Quality = 0;
            m_LevelMDecibel = 0;
            m_LevelPercent = 0;
            m_bErrorMessagePresent = false;
        }
    }

    [CLSCompliant(true)]
    public class CGraph : Graph, IEquatable<CGraph>
    {
        /// <summary>
        /// Native graph ID passed to every NativeMethods call; 0 is the current graph and -1 an
        /// invalid one.
        /// </summary>
        private long m_ID;

        /// <summary>
        /// Only stored and handed back to callers; nothing here creates or disposes it.
        /// </summary>
        private CVideoWindow m_pVideoWindow;

        /// <summary>
        /// Starts at ID 0, so a new CGraph refers to the current graph, the same as
        /// GetCurrentValue.
        /// </summary>
        public CGraph()
        {
            m_ID = 0;
            m_pVideoWindow = null;
        }

        internal CGraph(long v)
        {
            m_ID = v;
            m_pVideoWindow = null;
        }

        internal long GetID()
        {
            return m_ID;
        }

        internal void Set(long v)
        {
            m_ID = v;
        }

        /// <summary>
        /// A zero reply from the engine means no recording. Any other ID is wrapped with this
        /// graph's ID, so Stop and GetStatus on the result target this graph.
        /// </summary>
        public override RecordProcessID IsAnyRecordingInGraph()
        {
            unsafe
            {
                Int64 id = NativeMethods.Record_IsRecording(m_ID);
                if (id == 0)
                {
                    return null;
                }
                else
                {
                    return new CRecordProcessID(m_ID, id);
                }
            }
        }

        public class CMediaChannelStatus
        {
            public bool m_bCrypted;
            public bool m_bNoKey;
            public bool m_bTrafficPressent;
        }

        #region Graph Members

        /// <summary>
        /// Compares only graph IDs; obj must be a non-null CGraph, or the cast or field access
        /// throws.
        /// </summary>
        public override bool IsSame(Graph obj)
        {
            return ((CGraph)obj).m_ID == m_ID;
        }

        public override bool IsInvalid()
        {
            return m_ID == -1;
        }

        public override bool Close()
        {
            unsafe
            {
                return NativeMethods.VideoWindow_CloseGraph(m_ID);
            }
        }

        /// <summary>
        /// The engine returns a pointer to its channel structure. A null pointer gives a null
        /// result; otherwise the structure is converted to a managed Channel.
        /// </summary>
        public override Channel GetCurrentChannel()
        {
            unsafe
            {
                ChListFormat.TChannelInfoStruct* channel = (ChListFormat.TChannelInfoStruct*)NativeMethods.Engine_GetCurrentChannel(m_ID);
                if (channel != null)
                {
                    return BaseTypes2Engine.Channel_FromEngine(channel);
                }

            }
            return null;
        }

        /// <summary>
        /// Records the graph's channel into fileName until utcEnd; the engine then reports the end
        /// through Engine.OnRecordStatusUpdate with finishAction. Returns null when it did not
        /// start, with the engine's reason in reason.
        /// </summary>
        public override RecordProcessID StartRecord(string fileName, DateTime utcEnd, int finishAction, ref ERecordResult reason)
        {
            unsafe
            {
                // The block is passed by address, so the engine can write m_Result back into it
                // during Record_Start.
                SRecordStartParams p = new SRecordStartParams();
                p.m_GraphID = m_ID;
                p.m_UtcEndTime = BaseTypes2Engine.DateTime_ToEngine(utcEnd);
                p.m_FinishAction = finishAction;
                // The file name goes into the block through String_ToEngine with a length of 260.
                BaseTypes2Engine.String_ToEngine(fileName, p.m_FileName, 260);
                Int64 id = NativeMethods.Record_Start(&p);
                // reason is set from the engine's result before the ID check, so it is filled on
                // success as well as on failure.
                reason = (ERecordResult)p.m_Result;
                // A zero ID means the recording did not start.
                if (id == 0)
                {
                    return null;
                }
                return new CRecordProcessID(m_ID, id);
            }
        }

        #endregion

        /// <summary>
        /// ID 0 refers to whichever graph is current at call time, not to a fixed graph.
        /// </summary>
        public static CGraph GetCurrentValue()
        {
            return new CGraph(0);
        }

        /// <summary>
        /// -1 is the value IsInvalid tests for.
        /// </summary>
        public static CGraph GetInvalid()
        {
            return new CGraph(-1);
        }

        #region IEquatable<CGraph> Members

        /// <summary>
        /// Delegates to IsSame, so a null argument throws instead of returning false.
        /// </summary>
        public virtual bool Equals(CGraph obj)
        {
            return IsSame(obj);
        }

        #endregion

        public bool IsCurrent()
        {
            return m_ID == 0;
        }

        public CVideoWindow GetVideoWindow()
        {
            return m_pVideoWindow;
        }

        public void SetVideoWindow(CVideoWindow v)
        {
            m_pVideoWindow = v;
        }

        public bool Select()
        {
            unsafe
            {
                return NativeMethods.VideoWindow_SelectGraph(m_ID);
            }
        }

        /// <summary>
        /// Passes -2 in place of a graph ID, a value that neither IsCurrent nor IsInvalid matches.
        /// </summary>
        public static bool CloseAllGraphs()
        {
            unsafe
            {
                return NativeMethods.VideoWindow_CloseGraph(-2);
            }
        }

        public bool ParentControlDialogMode(bool en)
        {
            unsafe
            {
                return NativeMethods.VideoWindow_ParentControlDialogMode(GetID(), en);
            }
        }

        /// <summary>
        /// Static form that passes -1 and false instead of a graph's own ID.
        /// </summary>
        public static bool stResetParentControlDialogMode()
        {
            unsafe
            {
               return NativeMethods.VideoWindow_ParentControlDialogMode(-1, false);
            }
        }

        /// <summary>
        /// Hands this graph's ID to the scanner's play-time PMT parser and returns the engine's
        /// result.
        /// </summary>
        public bool Scanner_UpdateCurrentChannelFromPlayTimePmtTable()
        {
            unsafe
            {
                return NativeMethods.Scanner_PlayTimePmtParser_UpdateCurrentChannel(m_ID);
            }
        }

        /// <summary>
        /// Exposes the raw ID, including the 0 and -1 markers.
        /// </summary>
        public Int64 Debug_GetIDValue()
        {
            return m_ID;
        }
    }

    namespace Record
    {
        /// <summary>
        /// Names one recording by the graph it runs in together with the engine's recording ID.
        /// </summary>
        [CLSCompliant(true)]
        public class CRecordProcessID : RecordProcessID
        {
            internal long m_GraphID;
            internal long m_ID;

            /// <summary>
            /// Decimal text of the recording ID only. The graph ID is left out, so the string
            /// constructor takes the graph as a separate argument.
            /// </summary>
            public String GetAsString()
            {
                return m_ID.ToString();
            }

            internal CRecordProcessID(long graphid, long id)
            {
                m_GraphID = graphid;
                m_ID = id;
            }

            /// <summary>
            /// Rebuilds an ID from GetAsString text; a null graph gives graph ID 0, the current
            /// graph. Example: the text "42" gives m_ID 42.
            /// </summary>
            public CRecordProcessID(CGraph graphid, String s)
            {
                if (graphid != null)
                {
                    m_GraphID = graphid.GetID();
                }
                else
                {
                    m_GraphID = 0;
                }
                UInt64 r;
                // On text that does not parse, TryParse leaves r at 0, so m_ID becomes 0, the
                // value IsAnyRecordingInGraph treats as no recording.
                UInt64.TryParse(s, out r);
                // In this unchecked cast, values above Int64.MaxValue become negative; GetAsInt64
                // casts back to the same bits.
                m_ID = (Int64)r;

            }


            /// <summary>
            /// Sends both IDs, so the engine stops the recording within the stored graph.
            /// </summary>
            public override bool Stop()
            {
                unsafe
                {
                    return NativeMethods.Record_Stop(m_GraphID, m_ID);
                }
            }

            public UInt64 GetAsInt64()
            {
                return (UInt64)m_ID;
            }

            /// <summary>
            /// Matches on the recording ID only and ignores the graph ID; id must be a
            /// CRecordProcessID or the cast throws.
            /// </summary>
            public override bool IsSame(RecordProcessID id)
            {
                return m_ID == ((CRecordProcessID)id).m_ID;
            }

            /// <summary>
            /// Null once the engine no longer knows the recording, as after it ended.
            /// </summary>
            public override RecordStatus GetStatus()
            {
                unsafe
                {
                    // Keyed by both IDs; the engine fills the rest of the block through the
                    // pointer.
                    TRecordStatus s = new TRecordStatus();
                    s.m_GraphID = m_GraphID;
                    s.m_RecordID = m_ID;
                    if (!NativeMethods.Record_GetStatus(&s))
                    {
                        return null;
                    }
                    RecordStatus r = new RecordStatus();
                    r.m_UtcStartTime = BaseTypes2Engine.DateTime_FromEngine(s.m_UtcStartTime);
                    r.m_UtcFinishTime = BaseTypes2Engine.DateTime_FromEngine(s.m_UtcFinishTime);
                    r.m_FreeOnDisk = s.m_FreeOnDisk;
                    r.m_FileSize = s.m_FileSize;
                    // Builds the string from the character buffer, reading up to its terminating
                    // null.
                    r.m_FileName = new string(s.m_FileName);
                    r.m_FinishCommand = s.m_FinishCommand;
                    // The engine gives an integer flag; any nonzero value counts as true.
                    r.m_bPossibleForRename = s.m_bPossibleForRename != 0;
                    // Links the status back to this ID, so a caller holding only the status can
                    // still stop the recording.
                    r.m_RecordProcessID = this;
                    return r;
                }
            }
        }

        /// <summary>
        /// Recording options for five channel kinds, each with its own format and transcoder
        /// parameters. Splitting by size and splitting by time each pair a value with a flag that
        /// turns it on.
        /// </summary>
        public class CRecordSettings
        {
            public struct CTranscoderParams
            {
                public CDsFilterID m_VideoEncoder;
                public Int32 m_VideoBitrate;
                public Int32 m_VideoQuality;

                public Int32 m_NewWidth;
                public Int32 m_NewHeight;
                public bool m_bResize;

                public CDsFilterID m_AudioEncoder;
                public Int32 m_AudioBitrate;
            }

	public ERecordFormat m_Mpeg2TvChannels;
	public ERecordFormat m_h264TvChannels;
	public ERecordFormat m_RadioChannels;
	public ERecordFormat m_InternetTV;
	public ERecordFormat m_InternetRadio;

	public CTranscoderParams m_Mpeg2TvTranscoderParams;
	public CTranscoderParams m_h264TvTranscoderParams;
	public CTranscoderParams m_RadioTranscoderParams;
	public CTranscoderParams m_InternetTvTranscoderParams;
	public CTranscoderParams m_InternetRadioTranscoderParams;

	public String m_Directory1;
    public String m_Directory2;
    public String m_Directory3;

    public Int64 m_SplitBySize;
	public bool m_bDoSplitBySize = false;

	public TimeSpan m_SplitByTime;
	public bool m_bDoSplitByTime = false;

    public TimeSpan m_MinFileRec;
    public bool m_bDoMinFileRec2;

	public bool m_bAllAudioStreams = false;
	public bool m_bSubtitles = false;
        }
    }


}
