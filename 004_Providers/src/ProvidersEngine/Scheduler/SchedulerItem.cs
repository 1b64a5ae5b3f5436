using System;
using System.Collections.Generic;
using BaseEngine;
using BaseTypes;

namespace ProvidersEngine.Scheduler
{
    public enum EStage
    {
        NotYetStarted = 0,
        ChannelChanged2 = 2,
        Completed = 5
    };

    /// <summary>
    /// One task of the scheduler: a recording, a reminder or a command, once or repeated.
    /// </summary>
    public class SchedulerItem
    {
        public EType m_Type;
        public int m_ID;
        public EStage m_Stage;
        public DateTime m_UtcStartTime;
        public TimeSpan m_Duration;
        public string m_Name;
        /// <summary>
        /// Empty: the program names the recording.
        /// </summary>
        public string m_FileName = "";
        /// <summary>
        /// After a recording: PowerOff, StandBy or Hibernate; the command of a Command item.
        /// </summary>
        public ECommand m_FinishCommand;
        public ChannelID m_ChannelID = new ChannelID();
        public List<ProviderParams> m_DiseqTreeItems = new List<ProviderParams>();
        public ESchedulerSetChannelMode m_SetChannelType;
        public string m_MsSchedulerID;

        public EPeriod m_Period;
        /// <summary>
        /// Days of the week (DayOfWeek values) of an EveryWeek item; empty means every 7 days.
        /// </summary>
        public int[] m_PeriodDays;
        public DateTime m_UtcEndPeriodDateTime;

        public DateTime m_UtcNextExecute;
        public DateTime m_UtcLastExecute;
        public EErrors m_LastExecuteResult;

        public bool m_bDisabled;

        public string GetIDAsString()
        {
            return (m_ID != 0) ? string.Format("#{0}", m_ID) : string.Empty;
        }

        /// <summary>
        /// The next start after the run that started at utcRun, or MinValue when there is none.
        /// Days are counted in local time, so a daily task keeps its hour over clock changes.
        /// </summary>
        internal DateTime GetNextExecute(DateTime utcRun)
        {
            if (m_Period == EPeriod.Once)
                return DateTime.MinValue;
            DateTime local = m_UtcStartTime.ToLocalTime();
            DateTime run = utcRun.ToLocalTime();
            int days = (int)Math.Max(0, (run.Date - local.Date).TotalDays);
            for (int k = days; k <= days + 7; k++)
            {
                DateTime cand = local.Date.AddDays(k) + local.TimeOfDay;
                DateTime utc = cand.ToUniversalTime();
                if (utc <= utcRun)
                    continue;
                if (m_Period == EPeriod.EveryWeek)
                {
                    bool ok = (m_PeriodDays == null || m_PeriodDays.Length == 0) ? k % 7 == 0 : Array.IndexOf(m_PeriodDays, (int)cand.DayOfWeek) >= 0;
                    if (!ok)
                        continue;
                }
                if (m_UtcEndPeriodDateTime != DateTime.MinValue && utc > m_UtcEndPeriodDateTime)
                    return DateTime.MinValue;
                return utc;
            }
            return DateTime.MinValue;
        }
    }
}
