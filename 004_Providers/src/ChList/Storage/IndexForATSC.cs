using System.Collections.Generic;
using BaseTypes;

namespace ChList.Storage
{
    /// <summary>
    /// Finds an ATSC channel by device, transport stream ID and source ID (kept in the channel's
    /// network ID field). Built on first use after a Reset.
    /// </summary>
    internal class IndexForATSC
    {
        SortedChannelList m_List;
        Dictionary<ulong, Channel> m_Index;

        public IndexForATSC(SortedChannelList list)
        {
            m_List = list;
        }

        public void Reset()
        {
            m_Index = null;
        }

        static ulong Key(uint dev, int tid, int sourceId)
        {
            return ((ulong)dev << 32) | ((ulong)(ushort)tid << 16) | (ushort)sourceId;
        }

        public Channel Find(ChannelID id, int tid, int sourceId)
        {
            if (m_Index == null)
            {
                m_Index = new Dictionary<ulong, Channel>();
                foreach (Channel ch in m_List.Channels)
                {
                    if (ch.m_TunerType == ETunerTypes.ATSC)
                        m_Index[Key(ch.m_ID.m_DevID.All, ch.m_TID, ch.m_NID)] = ch;
                }
            }
            Channel res;
            m_Index.TryGetValue(Key(id.m_DevID.All, tid, sourceId), out res);
            return res;
        }
    }
}
