/*
 * Tracks recordings started by the scheduler. A session is opened with its graph before recording
 * begins. It receives the engine record ID once the start succeeds, and is removed if the start
 * fails or when the engine reports the record stopped. After each change, the status of every open
 * session is pushed to the UI through Win.Scheduler.API.
 */
using System;
using System.Collections.Generic;
using BaseTypes;
using BaseEngine;
using ProvidersEngine.Scheduler;
using ProgDvbEngine.Record;
using Win.Scheduler;

namespace NetSchedulerService
{
    class RecordSessionsManager
    {
        class Session
        {
            internal Graph m_GraphID;
            internal RecordProcessID m_RecordID;
            internal SchedulerItem m_Item;
            /// <summary>
            /// Filled from the scheduler item at construction. Its record status is set only once a
            /// record ID exists.
            /// </summary>
            internal CRecordServiceStatus m_RecordServiceStatus = new CRecordServiceStatus();
            internal Session(SchedulerItem item, DateTime start_Utctime, Channel channel, Graph gr)
            {
                m_Item = item;
                m_GraphID = gr;
                m_RecordServiceStatus.m_SchedulerID = item.m_ID;
                m_RecordServiceStatus.m_UtcStartTime = start_Utctime;
                m_RecordServiceStatus.m_Duration = item.m_Duration;
                m_RecordServiceStatus.m_Name = item.m_Name;
                m_RecordServiceStatus.m_Channel = channel;
            }
        }

        List<Session> m_List = new List<Session>();

        internal bool IsEmpty { get {return m_List.Count == 0;} }

        internal void OpenSession(SchedulerItem item, DateTime start_Utctime, Channel channel, Graph gr)
        {
            m_List.Add(new Session(item, start_Utctime, channel, gr));
        }

        /// <summary>
        /// Matches sessions by SchedulerItem using ==, and only the first match is handled. A null
        /// recID means the start failed, so the session is dropped. If nothing matches, no status
        /// is sent.
        /// </summary>
        internal void OnAfterStartRecord(SchedulerItem item, RecordProcessID recID)
        {
            for (int i = 0; i < m_List.Count; i++)
            {
                if (m_List[i].m_Item == item)
                {
                    if (recID == null)
                        m_List.RemoveAt(i);
                    else
                    {
                        m_List[i].m_RecordID = recID;
                        m_List[i].m_RecordServiceStatus.m_RecordStatus = recID.GetStatus();
                    }
                    SendStatusToUI();
                    return;
                }
            }
        }
        internal void OnAfterStopRecord(CRecordProcessID id)
        {
            for (int i = 0; i < m_List.Count; i++)
            {
                // A session that never got a record ID is passed over; sessions match by engine
                // record ID.
                if (m_List[i].m_RecordID != null && m_List[i].m_RecordID.IsSame(id))
                {
                    m_List.RemoveAt(i);
                    SendStatusToUI();
                    return;
                }
            }
        }


        /// <summary>
        /// Refreshes each session's status from its record ID, then sends every session. Sessions
        /// with no ID keep their last status. Returns the API result, or true when an exception is
        /// caught and logged.
        /// </summary>
        internal bool SendStatusToUI()
        {
            try
            {
                List<CRecordServiceStatus> l = new List<CRecordServiceStatus>();
                foreach (Session s in m_List)
                {
                    if (s.m_RecordID != null)
                        s.m_RecordServiceStatus.m_RecordStatus = s.m_RecordID.GetStatus();
                    l.Add(s.m_RecordServiceStatus);
                }
                return Win.Scheduler.API.Server_SendStatus(l);
            }
            catch (Exception ex)
            {
                ServiceTools.Log(ex.ToString());
            }
            return true;
        }
    }
}
