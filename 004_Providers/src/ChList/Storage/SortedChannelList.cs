/*
 * Holds channels ordered by ChannelID and finds them by binary search, sorting lazily whenever the
 * sorted flag is clear. The two auxiliary indexes are created over this list and are reset each
 * time it is sorted or ResetSorted runs. EPG lookup picks between an exact ID search and one of
 * those indexes.
 */
using BaseTypes;
using ChList.Storage;

namespace ChList.Storage
{
    public class SortedChannelList
    {
        /// <summary>
        /// Cleared by ResetSorted; every binary search sorts first while it is false.
        /// </summary>
        private bool m_bSorted = false;
        private IndexWithoutTransponder m_IndexWithoutTransponder;
        private IndexForATSC m_IndexForATSC;
        protected bool IsSortedList { get { return m_bSorted; } }

        internal System.Collections.Generic.List<Channel> _Channels = new System.Collections.Generic.List<Channel>();
        internal System.Collections.Generic.List<Channel> Channels { get { return _Channels; } }

        protected void ResetSorted()
        {
            m_bSorted = false;
            m_IndexWithoutTransponder.Reset();
            m_IndexForATSC.Reset();
        }
        /// <summary>
        /// Sets the flag without sorting, so the caller must already have _Channels in CompareIDes
        /// order, or searches will miss existing channels.
        /// </summary>
        protected void ForceSetSortedFlag()
        {
            m_bSorted = true;
        }

        public int Count { get { return _Channels.Count; } }

        public SortedChannelList()
        {
            m_IndexWithoutTransponder = new IndexWithoutTransponder(this);
            m_IndexForATSC = new IndexForATSC(this);
        }
        public int CompareChannelsByID(Channel ch1, Channel ch2)
        {
            return ch1.m_ID.CompareIDes(ch2.m_ID);
        }
        /// <summary>
        /// Tests whether newID can sit at index without breaking the order: the previous ID must
        /// not be greater and the next must not be smaller. Example: neighbours 3 and 7 accept 5
        /// but reject 8.
        /// </summary>
        internal bool IsSamePlaceOfNewChannelsID(int index, ChannelID newID)
        {
            if (index > 0)
            {
                int iCmp1 = this.CompareTwoChannels(_Channels[index - 1].m_ID, newID);
                if (iCmp1 > 0)
                    return false;
            }
            if (index + 1 < _Channels.Count)
            {
                int iCmp2 = CompareTwoChannels(_Channels[index + 1].m_ID, newID);
                if (iCmp2 < 0)
                    return false;
            }
            return true;
        }
        public void Sort()
        {
            _Channels.Sort(this.CompareChannelsByID);
            m_bSorted = true;
            m_IndexWithoutTransponder.Reset();
            m_IndexForATSC.Reset();
        }
        internal void ApendNewList(System.Collections.Generic.List<Channel> channels)
        {
            _Channels.AddRange(channels);
            this.Sort();
        }

        delegate int CCompareTwoIDFunc(ChannelID id1, ChannelID id2);
        int CompareTwoChannels(ChannelID id1, ChannelID id2)
        {
            return id1.CompareIDes(id2);
        }
        /// <summary>
        /// A linear scan that returns the first match and works on an unsorted list without
        /// triggering a sort.
        /// </summary>
        Channel intFindChannelSlow(ChannelID id, CCompareTwoIDFunc Compare_proc)
        {
            foreach (Channel ch in _Channels)
            {
                if (Compare_proc(ch.m_ID, id) == 0)
                    return ch;
            }
            return null;
        }
        int intFindChannelIndex(ChannelID id, CCompareTwoIDFunc Compare_proc)
        {
            if (!m_bSorted)
                Sort();

            int iMin = 0;
            int iMax = _Channels.Count - 1;
            while (iMin <= iMax)
            {
                int iMid = (iMin + iMax) >> 1;
                ChannelID idCur = _Channels[iMid].m_ID;
                int iCmp = Compare_proc(idCur, id);
                // On a match iMin is set to the hit. On a miss the loop leaves iMin at the
                // insertion point.
                if (iCmp == 0)
                {
                    iMin = iMid;
                    break;
                }
                else if (iCmp < 0)
                    iMin = iMid + 1;
                else
                    iMax = iMid - 1;
            }
            // Turns a miss into -1. This also covers an empty list (iMin 0, Count 0). Example:
            // with IDs 1, 3, 5 and a search for 4, iMin ends at 2, which holds 5, so the result is
            // -1.
            if (iMin >= _Channels.Count
                || Compare_proc(_Channels[iMin].m_ID, id) != 0)
                iMin = -1;

            return iMin;
        }
        Channel intFindChannel(ChannelID id, CCompareTwoIDFunc Compare_proc)
        {
            if (!m_bSorted)
                Sort();

            int idx = this.intFindChannelIndex(id, Compare_proc);
            if (idx <= -1)
                return null;

            return _Channels[idx];
        }
        public Channel FindChannel(ChannelID id)
        {
            return intFindChannel(id, CompareTwoChannels);
        }
        internal int FindChannelIndex(ChannelID id)
        {
            if (!m_bSorted)
                Sort();
            return intFindChannelIndex(id, this.CompareTwoChannels);
        }
        public Channel FindAndRemoveChannelForUpdate(ChannelID id)
        {
            // The binary search sorts first if needed. Removing one element keeps the order, so
            // the sorted flag stays valid.
            int idx = intFindChannelIndex(id, this.CompareTwoChannels);
            if (idx >= 0)
            {
                Channel ch = _Channels[idx];
                _Channels.RemoveAt(idx);
                return ch;
            }
			// For network devices a linear scan with the same comparison runs after a binary miss
			// and removes the first match in list order.
			if (id.m_DevID.IsNetDevice)
            {
                for (int i = 0; i < _Channels.Count; i++)
                {
                    Channel ch1 = _Channels[i];
                    if (ch1.m_ID.CompareIDes(id) == 0)
                    {
	                   	_Channels.RemoveAt(i);
	                    return ch1;
                    }
                }
            }
            return null;

        }
        public Channel GetChannelForEpgEvent(NewEpgEventParams p, bool atscMode)
        {
            Channel chEpg_Ch;
            // In ATSC mode a SID of 65534 routes to the ATSC index keyed by TID and NID_SourceID.
            // A negative NID_SourceID falls back to an exact lookup instead.
            if (atscMode && p.ChannelID.m_SID == 65534)
            {
                if (p.NID_SourceID < 0)
                    chEpg_Ch = this.FindChannel(p.ChannelID);
                else
                    chEpg_Ch = m_IndexForATSC.Find(p.ChannelID, p.TID, p.NID_SourceID);
            }
            else
            {
                chEpg_Ch = this.FindChannel(p.ChannelID);
                // After an exact miss, the transponder-free index is tried only when TID is
                // non-negative and the device is not a network device. Otherwise null is returned.
                if (chEpg_Ch == null && p.TID >= 0 && !p.ChannelID.m_DevID.IsNetDevice)
                {
                    chEpg_Ch = m_IndexWithoutTransponder.Find(p.ChannelID, p.TID, p.NID_SourceID);
                }
            }


            return chEpg_Ch;
        }

    }
}
