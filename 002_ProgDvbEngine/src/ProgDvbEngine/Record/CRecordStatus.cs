/*
 * Plain record of one recording's state: UTC start and finish times, file name and size, free disk
 * space, finish command, rename flag and process ID.
 */
using System;

namespace ProgDvbEngine.Record
{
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
