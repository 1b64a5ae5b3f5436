using System.Collections.Generic;
using BaseTypes;

namespace ChList.Storage
{
    /// <summary>
    /// Finds a DVB channel by device, service ID and transport stream ID, for guide events whose
    /// transponder key is not known. Built on first use after a Reset.
    /// </summary>
    internal class IndexWithoutTransponder
    {
        SortedChannelList m_List;
        Dictionary<(uint, ushort, ushort, int), Channel> m_Index;

        public IndexWithoutTransponder(SortedChannelList list)
        {
            m_List = list;
        }

        public void Reset()
        {
            m_Index = null;
        }

        static (uint, ushort, ushort, int) Key(uint dev, int sid, int tid, int nid)
        {
            return (dev, (ushort)sid, (ushort)tid, nid < 0 ? -1 : (ushort)nid);
        }

        /// <summary>
        /// A negative nid matches any network.
        /// </summary>
        public Channel Find(ChannelID id, int tid, int nid)
        {
            if (m_Index == null)
            {
                m_Index = new Dictionary<(uint, ushort, ushort, int), Channel>();
                foreach (Channel ch in m_List.Channels)
                {
                    m_Index[Key(ch.m_ID.m_DevID.All, ch.m_ID.m_SID, ch.m_TID, ch.m_NID)] = ch;
                    m_Index[Key(ch.m_ID.m_DevID.All, ch.m_ID.m_SID, ch.m_TID, -1)] = ch;
                }
            }
            Channel res;
            m_Index.TryGetValue(Key(id.m_DevID.All, id.m_SID, tid, nid), out res);
            return res;
        }
    }
}
