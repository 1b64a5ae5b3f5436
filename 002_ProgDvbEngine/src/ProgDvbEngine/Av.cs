/*
 * Static wrappers and data types for the engine's audio and video side. The static methods forward
 * volume, record-sync, render-capability, PMT and ECM requests straight to native calls,
 * converting enums by their integer values. The nested enums and classes are plain carriers of
 * renderer types, capability flags, filter identities, playback settings, buffer status and
 * default-language options. Only CDsFilterInfo.Compare holds logic of its own, and no state is
 * kept between calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using BaseEngine;
using BaseTypes;
using System.Drawing;
using ChListFormat;
using ProgDvbEngine.Record;

namespace ProgDvbEngine
{
    public struct AV
    {

        public static void SetVolume2(int v, [MarshalAs(UnmanagedType.U1)] bool mute)
        {
            NativeMethods.AV_SetVolume(v, mute);
        }
        public static void SetSyncRecordMode([MarshalAs(UnmanagedType.U1)] bool sync)
        {
            NativeMethods.AV_SetSyncRecordMode(sync);
        }
        /// <summary>
        /// The cast to the native enum keeps the integer, so each ERenderType member stands for the
        /// native member with the same number; the returned integer is read back as
        /// EVideoRenderCaps flags.
        /// </summary>
        public static EVideoRenderCaps GetRenderSupportedCaps(ERenderType render_type)
        {
            return (EVideoRenderCaps)NativeMethods.AV_GetRenderSupportedCaps((TAVSettings.ERenderType)render_type);
        }
        #region double passing

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool UpdatePmtAgain()
        {
            // Passes a fixed 0 as the native call's first argument; only the bool result comes
            // back.
            return NativeMethods.AV_UpdatePmtAgain(0);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool SetEcmPid(int pid)
        {
            return NativeMethods.AV_SetEcmPid(0, pid);
        }
        public static string GetFilterName(EDsFilterType type, ValueType filterID)
        {
            return "";
        }
        #endregion double passing

        /// <summary>
        /// The numbering has gaps (no 3, 4 or 5), and VRT_Current and VRT_Empty share -1, so the
        /// two compare equal and cannot be told apart once stored.
        /// </summary>
        public enum ERenderType
        {
            VRT_madVR = 11,
            VRT_EVR_Custom = 10,
            VRT_VMR9_Custom = 9,
            VRT_VMR7_Custom = 8,
            VRT_GUI = 7,
            VRT_EVR = 6,
            VRT_VMR9 = 2,
            VRT_VMR7 = 1,
            VRT_VR = 0,
            VRT_Current = -1,
            VRT_Empty = -1,
        }
        /// <summary>
        /// Flag values combine: 3 means VRC_Supported together with VRC_SupperZoom.
        /// VRC_NotSupported is 0, the empty set, so HasFlag(VRC_NotSupported) is true for every
        /// value; test it with == instead.
        /// </summary>
        [Flags]
        public enum EVideoRenderCaps
        {
            VRC_ColorProfiler = 4,
            VRC_SupperZoom = 2,
            VRC_Supported = 1,
            VRC_NotSupported = 0,
        }
        #region Nested Classes

        /// <summary>
        /// Identifies a filter by name, by ID, or both.
        /// </summary>
        public class CDsFilterInfo
        {
            public string m_Name;
            public CDsFilterID m_ID;
            /// <summary>
            /// Names decide when both are non-empty, compared case-insensitively through ToLower:
            /// "Dec" and "DEC" match even with different IDs, and different names fail even with
            /// equal IDs. If either name is null or empty, both ID halves must be equal. A null
            /// argument throws.
            /// </summary>
            [return: MarshalAs(UnmanagedType.U1)]
            public bool Compare(CDsFilterInfo c)
            {
                if (!string.IsNullOrEmpty(c.m_Name) && !string.IsNullOrEmpty(m_Name))
                {
                    return c.m_Name.ToLower() == m_Name.ToLower();
                }
                return (c.m_ID.m_IDLo == m_ID.m_IDLo) && (c.m_ID.m_IDHi == m_ID.m_IDHi);
            }
        }

        /// <summary>
        /// Declared out of numeric order; Slow is 0, so it is the value of an unset field.
        /// </summary>
        public enum EChannelChangeSpeed
        {
            Fast = 2,
            Slow = 0,
            Normal = 1,
        }


        /// <summary>
        /// DD_EM_DISABLE is 0 and therefore the value of an unset field.
        /// </summary>
        public enum EDD_ENABLE_MODE
        {
            DD_EM_ENABLE = 2,
            DD_EM_ENABLE_IF_NEED = 1,
            DD_EM_DISABLE = 0,
        }

        /// <summary>
        /// Elecard is 0 and so the default of an unset field such as CSettings.m_DemuxType.
        /// </summary>
        public enum EDemuxType
        {
            ArcSoft = 4,
            Prog = 3,
            CyberLink = 2,
            Elecard = 0,
            Microsoft = 1,
        }

        /// <summary>
        /// Plain bag of playback options with public fields and no checks; reference-type fields
        /// such as m_AudioRender and m_TsFileName are null until assigned.
        /// </summary>
        public class CSettings
        {
            public int m_Volume;
            public bool m_Mute;
            public int m_dwBrightness;
            public int m_dwContrast;
            public int m_dwSaturation;
            public int m_dwHue;
            public long m_TsBufferSize;
            public ETimeShiftMode m_TsMode;
            public ETimeShiftStorage m_TsStorageType;
            public string m_TsFileName;
            public ERenderType m_VrType;
            public BaseTypes.ELetterBox m_LetterBoxMode;
            public int m_MaxRecordSpeed;
            public int m_CutBorderZoom;
            public EMultiDisplayMode m_MultiDisplayMode;
            public Rectangle m_MainDisplayRect;
            public Ratio m_DisplayRatio;
            public bool m_bKeepOsdRatio;
            public bool m_bGuiOsdMode;
            public CDsFilterInfo m_AudioRender;
            public CDsFilterInfo m_AudioAc3Render;
            public CDsFilterID m_AudioMPEGGuid;
            public CDsFilterID m_AudioAc3Guid;
            public CDsFilterID m_AudioAacGuid;
            public CDsFilterID m_AudioWMAGuid;
            public CDsFilterID m_AudioMP3Guid;
            public CDsFilterID m_AudioVorbisGuid;
            public CDsFilterID m_AudioAes3Guid;
            public CDsFilterID m_VideoMpeg2Guid;
            public CDsFilterID m_VideoH264Guid;
            public CDsFilterID m_VideoH265HevcGuid;
            public CDsFilterID m_VideoWMVGuid;
            public CDsFilterID m_VideoWMV9Guid;
            public CDsFilterID m_VideoMPEG4Guid;
            public CDsFilterID m_VideoMPEG4sGuid;
            public CDsFilterID m_VideoMPEG43Guid;
            public CDsFilterID m_VideoH263Guid;
            public CDsFilterID m_VideoVP6Guid;
            public CDsFilterID m_VideoVP8Guid;
            public CDsFilterID m_VideoVP9Guid;
            public CDsFilterID m_VideoPostProcessor;
            public string m_ColorProfileFile;
            public bool m_bUseColorProfile;
            public EDemuxType m_DemuxType;
            public bool m_bUseDemuxClock;
            public EChannelChangeSpeed m_ChannelChangeSpeed;
            public TimeSpan m_AudioDelay;
            public E3DViewingMethod m_3DViewingMethod;
            public E3DParam m_3DParam;
            public bool m_b3DSwappedLR;
            public int m_3DParallax;
            public int m_MaxMosaicChannelsAtOnce;
            public int m_MaxIPTVChannelsAtOnce;
            public int m_MaxInternetTVChannelsAtOnce;
            public int m_MaxTimeShiftBuffersAtOnce;
            public bool m_bOpenFileAndChannelInSameTime;
            public bool m_bAutoDetectRealVideoSize;
            public Color m_BlackBorderColor;
            public bool m_bHighQualityResize;
            public bool m_bMakeIconsForTimeShift;
        }

        /// <summary>
        /// Snapshot of buffer state: one CTranponderBufferStatus per transponder in m_Transponders,
        /// each listing its open channels, and each open channel listing the files it records into.
        /// </summary>
        public class CBuffersStatus
        {
            public bool m_bPerChannelMode;
            public bool m_bIsSyncRecord;
            public int m_CurrentTransponder;
            /// <summary>
            /// Null until assigned; the class creates no list of its own.
            /// </summary>
            public List<CTranponderBufferStatus> m_Transponders;

            public class CTranponderBufferStatus
            {
                public long m_TransponderDeviceID;
                public int m_BufferUsage10000;
                public long m_TimeShiftBufferSize;
                public int m_BufferingSizeInKBytes;
                public DateTime m_UtcStartTime;
                public int m_CacheSize;
                public int m_CacheUsage100;
                public int m_CacheErrors;
                public Channel m_TransponserParams;
                public List<COpenChannel> m_OpenChannels;

                public class RecordFileInfo
                {
                    public string m_FileName;
                    public long m_Size;
                    public DateTime m_UtcStartTime;
                    public CRecordProcessID m_RecordCursorID;
                }
                public class COpenChannel
                {
                    public CGraph m_Graph;
                    public int m_SID;
                    public RecordFileInfo[] m_RecordInfos;
                    public int m_BufferUsage10000;
                    public DateTime m_UtcStartTime;
                }
            }
        }

        /// <summary>
        /// Three audio and three subtitle language IDs, kept as separate fields, plus three integer
        /// levels.
        /// </summary>
        public class CLngDefaultSelectorOptions
        {
            public LanguageID m_DefaultAudio1;
            public LanguageID m_DefaultAudio2;
            public LanguageID m_DefaultAudio3;
            public LanguageID m_DefaultSubtitles1;
            public LanguageID m_DefaultSubtitles2;
            public LanguageID m_DefaultSubtitles3;
            public int m_AC3Level;
            public int m_MpgLevel;
            public int m_AACLevel;
        }
        #endregion
    }
}
