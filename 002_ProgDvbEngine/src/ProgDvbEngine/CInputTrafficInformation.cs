/*
 * Data carrier for input traffic figures: per-socket PIDs, types and counts, each socket's
 * streams, the raw TS sockets, and byte totals by kind.
 */
using System.Collections.Generic;

namespace ProgDvbEngine
{
    public class CInputTrafficInformation
    {
        public int m_MaxFilterCount;
        public List<Socket> m_Sockets;
        public Socket m_RawTs_Before;
        public Socket m_RawTs_After;
        public long m_AudioTraffic;
        public long m_VideoTraffic;
        public long m_ChannelTraffic;
        public long m_DroppedChannelTraffic;
        public long m_TotalTraffic;
        public string m_TransportType;
        public bool m_bHtmlSource;
        /// <summary>
        /// Static arrays shared by all instances rather than held per snapshot, and null until some
        /// code assigns them.
        /// </summary>
        public static bool[] m_Pids_Crypted = null;
        public static long[] m_Pids_TrafficCounter = null;

        public class Socket
        {
            /// <summary>
            /// Stream reuses this enum; None is -1, and RawTS is 5 although it is declared after
            /// TS.
            /// </summary>
            public enum EType
            {
                TS = 4,
                PESSection = 3,
                PSISection = 2,
                RawTS = 5,
                Packet920 = 1,
                Packet184 = 0,
                None = -1,
            }
            public int m_Pid;
            public EType m_Type;
            public long m_TraficCount;
            public List<Stream> m_Streams;
            public class Stream
            {
                public int m_UniqID;
                public EType m_Type;
                public string m_Caption;
            }
        }
    }
}
