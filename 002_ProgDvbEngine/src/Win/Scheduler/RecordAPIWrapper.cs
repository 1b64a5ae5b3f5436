using System;
using BaseEngine;
using BaseTypes;
using ProgDvbEngine.Record;

namespace Win.Scheduler
{
    /// <summary>
    /// State of one recording, linked to its scheduler entry by m_SchedulerID.
    /// </summary>
    public class CRecordServiceStatus
    {
        public Channel m_Channel = null;
        public BaseEngine.RecordStatus m_RecordStatus;
        public DateTime m_UtcStartTime;
        public TimeSpan m_Duration;
        public string m_Name;
        public int m_SchedulerID;
    }

    public class API
    {
    }
}
