/*
 * Wraps a full load of the main EPG storage in a service task: the constructor only sets the
 * caption, a temp file name and a unique class ID, and the actual load happens when
 * TryOfflineUpdate is called.
 */
using System.Collections.Generic;
using NoPCL;
using EPG;
using BaseTypes;
using Tools;

namespace JalmeTec
{
    class AsyncEpgBaseLoader : Task
    {
        public AsyncEpgBaseLoader() :
            base("")
        {
            this.m_Caption = "EPG base loaded";
            m_FileName = API.Owner.File_GetTempFile();
            TaskManager._m.m_Log.WriteLine("tmp file: " + this.m_FileName.GetLongFileName());
            this.m_UniqClassID = "AsyncEpgBase";
            m_bIsServiceTask = true;
        }

        public override ESortIndex GetSortIndex()
        {
            return ESortIndex.First;
        }

        public override EForceMode GetForceMode()
        {
            return EForceMode.None;
        }

        public override string GetUICaption()
        {
            return "EPG base loader";
        }

        public override bool TryOfflineUpdate(List<Task> newTasks, ref string ErrorOrNull)
        {
            TaskManager._m.m_Log.WriteLine("AsyncEpgBaseLoader");
            EpgInstance.MainStorage.Load();
            // AfterAsyncLoad runs only after Load has returned, and the method reports success
            // without checking either call.
            EpgInstance.MainStorage.AfterAsyncLoad();
            return true;
        }

    }
}
