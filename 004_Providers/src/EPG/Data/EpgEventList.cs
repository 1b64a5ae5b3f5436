/*
 * Keeps EPG events sorted by UTC start time and finds the one covering a given time. The list is
 * its own comparer, so lookups are binary searches that need MySort to have run first;
 * FindNearEvent falls back from FindEventForTime, which builds on FindAndIndex.
 */
using System;
using System.Collections.Generic;
using BaseTypes;

namespace EPG.Data
{
    public class EpgEventList: List<EpgEvent>, IComparer<EpgEvent>, IDisposable
    {
        #region IComparer

        public int Compare(EpgEvent x, EpgEvent y)
        {
            return x.UtcTime.CompareTo(y.UtcTime);
        }

        #endregion

        public EpgEvent FindAndIndex(DateTime time, out int good_index)
        {
            EpgEvent evt = new EpgEvent();
            evt.UtcTime = time;

            // Only an event whose start time matches exactly is found here.
            good_index = BinarySearch(evt, this);
            if (good_index >= 0)
                return this[good_index];
            // On a miss, the complement gives the index of the first later event.
            good_index = ~good_index;
            return null;
        }

        protected void Sort(int initParam)
        {
            Sort(this);
        }

        public void MySort()
        {
            Sort(this);
        }

        public int FindEventForTime(DateTime time)
        {
            int good_index = 0;
            EpgEvent evt = FindAndIndex(time, out good_index);

            if (evt != null)
                return good_index;

            //previous event
            //time < good_index.starttime
            if (good_index > 0)
                good_index--;
            // Example: with events 10:00–11:00 and 11:00, time 10:30 gives insertion point 1,
            // stepped back to 0, which covers it.
            if (good_index < Count && this[good_index].UtcTime <= time &&
               this[good_index].UtcEndTime > time)
                return good_index;

            return -1;
        }

        public int FindNearEvent(DateTime t)
        {
            if (Count == 0) return -1;
            int right_index = FindEventForTime(t);
            if (right_index < 0)
            {
                int last_index = Count - 1;
                // If the last event has already ended, pick it; otherwise, including gaps between
                // events, fall back to the first.
                if (this[last_index].UtcEndTime <= t)
                    right_index = last_index;
                else
                    right_index = 0;
            }
            return right_index;
        }

        public void Dispose()
        {
            // Each event is disposed before the list is emptied.
            foreach (EpgEvent evt in this)
            {
                evt.Dispose();
            }
            this.Clear();
        }
    }
}
