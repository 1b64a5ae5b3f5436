/*
 * Loads the EPG data of one device as a service task, keyed by the device ID that the constructor
 * stores and TryOfflineUpdate later passes to storage.
 */
using System.Collections.Generic;

using BaseTypes;
using NoPCL;
using EPG;
using Tools;
using ProvidersEngine;

namespace JalmeTec
{
    internal class AsyncForceEpgBaseLoader : Task
    {
        DeviceID _DevID;
        public AsyncForceEpgBaseLoader(DeviceID id) :
            base("")
        {
            this._DevID = id;

            // The caption and unique class ID both embed the ID's All value as eight hex digits,
            // so an All of 0x1A2B gives "EPG base load 00001A2B" and "AsyncForce00001A2B", and
            // each device value yields its own ID.
            this.m_Caption = string.Format("EPG base load {0:X8}", id.All);
            m_FileName = API.Owner.File_GetTempFile();
            TaskManager._m.m_Log.WriteLine("tmp file: " + this.m_FileName.GetLongFileName());
            this.m_UniqClassID = string.Format("AsyncForce{0:X8}", id.All);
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
            return this.m_Caption;
        }

        public override bool TryOfflineUpdate(List<Task> newTasks, ref string ErrorOrNull)
        {
            TaskManager._m.m_Log.WriteLine(this.m_Caption);
            // Unlike the full loader, this loads only the one device and calls no post-load step.
            EpgInstance.MainStorage.ForceLoadOneDevID(this._DevID);
            return true;
        }
    }
}
