/*
 * Wraps recording control for one graph. A CRecord keeps the CGraph it was created with and sends
 * that graph's ID to the Record_ calls, while the static check passes -1 instead. Record processes
 * are named by CRecordProcessID, which stores a 64-bit value and converts it to and from decimal
 * strings. Stop accepts a null ID and sends 0 in its place. The nested settings, possibility and
 * status classes only hold fields.
 */
using System;
using System.Runtime.InteropServices;

using BaseTypes;

namespace ProgDvbEngine
{
    public partial class CRecord
    {
        /// <summary>
        /// m_ID is internal, so code outside this assembly builds IDs only from strings and reads
        /// them back with GetAsString or GetAsInt64.
        /// </summary>
        public class CRecordProcessID
        {
            internal Int64 m_ID;
            public string GetAsString()
            {
                return m_ID.ToString();
            }
            internal CRecordProcessID(Int64 id)
            {
                m_ID = id;
            }
            /// <summary>
            /// On null or non-numeric text TryParse leaves id at 0, which Stop treats the same as a
            /// null ID. The unsigned value is cast to signed, so in the default unchecked context
            /// "18446744073709551615" stores -1; GetAsInt64 returns the original unsigned value,
            /// but GetAsString then gives "-1".
            /// </summary>
            public CRecordProcessID(string s)
            {
                UInt64 id;
                ulong.TryParse(s, out id);
                m_ID = (Int64)id;
            }

            public UInt64 GetAsInt64()
            {
                return (UInt64)m_ID;
            }
            /// <summary>
            /// Compares only m_ID, and id must not be null or the member access throws. MarshalAs
            /// makes interop callers see the bool as a single byte.
            /// </summary>
            [return: MarshalAs(UnmanagedType.U1)]
            public bool IsSame(CRecordProcessID id)
            {
                return id.m_ID == m_ID;
            }
        }

        /// <summary>
        /// Starts null; passing null to Stop sends 0 in place of an ID.
        /// </summary>
        public CRecordProcessID m_ManualRecordProcessID;
        private CGraph m_Owner;
        /// <summary>
        /// Internal, so only this assembly creates recorders; both instance calls send the ID of
        /// the graph kept here.
        /// </summary>
        internal CRecord(CGraph v)
        {
            m_Owner = v;
            m_ManualRecordProcessID = null;
        }

        /// <summary>
        /// Passes -1 in place of a graph ID, where IsRecording passes its owner's ID.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsAnyRecording()//использовать с осторожностью !!! (так как никакой синхронизации)
        {
            return Record_IsRecording(-1);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsRecording()
        {
            return Record_IsRecording(m_Owner.GetID());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Stop(CRecordProcessID c)
        {
            // A null process ID is sent as 0, so Stop(null) and Stop with an ID parsed from bad
            // text send the same value.
            return Record_Stop(m_Owner.GetID(), (c == null) ? 0 : c.m_ID); 
        }

        /// <summary>
        /// Each of the five source kinds (MPEG-2 TV, H.264 TV, radio, internet TV, internet radio)
        /// has its own format field and its own transcoder block.
        /// </summary>
        public class CRecordSettings
        {
            /// <summary>
            /// A struct, so each of the five fields below holds its own copy, and assigning one to
            /// another copies every value rather than sharing it.
            /// </summary>
            public struct CTranscoderParams
            {
                public CDsFilterID m_VideoEncoder;
                public int m_VideoBitrate;
                public int m_VideoQuality;
                public int m_NewWidth;
                public int m_NewHeight;
                public bool m_bResize;


                public CDsFilterID m_AudioEncoder;
                public int m_AudioBitrate;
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



            public string m_Directory1;
            public string m_Directory2;
            public string m_Directory3;
           
            /// <summary>
            /// Each value and its bool are stored separately, so setting a value does not set the
            /// flag beside it.
            /// </summary>
            public long m_SplitBySize;
            public bool m_bDoSplitBySize;
            
            public TimeSpan m_SplitByTime;
            public bool m_bDoSplitByTime;
            
            public TimeSpan m_MinFileRec;
            public bool m_bDoMinFileRec2;

            public bool m_bAllAudioStreams;
            public bool m_bSubtitles;
        };
            
        /// <summary>
        /// No constructor, so the strings start null and the flags false.
        /// </summary>
        public class CGraphRecordPossibility
        {
            public bool m_bIsRecodingNow;

            public bool m_bPossibleRecord;
            public bool m_bPossibleDownload;
            
            public string m_ClipUrl;
            public string m_ClipExt;
        }
        /// <summary>
        /// Both times are UTC fields, and m_RecordProcessID has the same type that Stop accepts.
        /// </summary>
        public class CRecordStatus
        {
            public DateTime m_UtcStartTime;
            public long m_FreeOnDisk;
            public long m_FileSize;
            public string m_FileName;
            public DateTime m_UtcFinishTime;
            public int m_FinishCommand;
            public bool m_bPossibleForRename;
            public CRecordProcessID m_RecordProcessID;
        }
    }
};
