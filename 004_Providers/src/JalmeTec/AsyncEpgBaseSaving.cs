/*
 * Wraps saving all of the main EPG storage in a service task with sort index Last, the counterpart
 * of the loaders that use First; the save and the finish callback both run in TryOfflineUpdate.
 */
using System.Collections.Generic;

using BaseTypes;
using NoPCL;
using EPG;
using Tools;

namespace JalmeTec
{
    public class AsyncEpgBaseSaving : Task
    {
        public AsyncEpgBaseSaving() :
            base("")   
        {
            this.m_Caption = "EPG base saving";
            m_FileName = API.Owner.File_GetTempFile();
            TaskManager._m.m_Log.WriteLine("tmp file: " + this.m_FileName.GetLongFileName());
            this.m_UniqClassID = "AsyncEpgBaseSave";
            m_bIsServiceTask = true;
        }

        public override ESortIndex GetSortIndex()
        {
            return ESortIndex.Last;
        }

        public override EForceMode GetForceMode()
        {
            return EForceMode.None;
        }

        public override string GetUICaption()
        {
            // The caption comes from the localized string table, unlike the loader's fixed English
            // text.
            return PEMain.st.BackApi.GetLocString(ProvidersEngine.EStrings.SavingData);
        }

        public override bool TryOfflineUpdate(List<Task> newTasks, ref string ErrorOrNull)
        {
            TaskManager._m.m_Log.WriteLine("AsyncEpgBaseSaving");
            EpgInstance.MainStorage.SaveAll("AsyncEpgBaseSaving");
            // DoOnFinish is called only once SaveAll has returned, so it follows the completed
            // save.
            DoOnFinish();
            return true;
        }
   
   
    }
}
