/*
 * Adapts an ICustomUpdateProcess to the task manager: the constructor links the process back to
 * this task, and most queries are forwarded to it. TryOfflineUpdate starts the process and blocks
 * until it signals completion, the task manager's terminate event is set, or twenty minutes pass.
 * Completion arrives through ICustomByProviderTask_OnFinish or OnFinish, and both set the same
 * finish event.
 */
using System;
using System.Collections.Generic;

using BaseTypes;
using NoPCL;
using Tools;
using System.Threading;
using EPG;
using ProvidersEngine;

namespace JalmeTec
{
    class CustomByProviderTask : Task, ICustomByProviderTask
    {
        internal ManualResetEvent m_evTermitate;
        /// <summary>
        /// Created unsignalled; either finish path sets it, and TryOfflineUpdate waits on it at
        /// index 0.
        /// </summary>
        ManualResetEvent m_evFinishWait = new ManualResetEvent(false);

        public delegate void StartHelperHandler();
        public delegate void StartProcessEventHandler(ICustomUpdateProcess task);

        ICustomUpdateProcess m_CustomUpdateProcess;

        EForceMode m_ForceMode;
        ISyncController m_pSyncController;

        public CustomByProviderTask(ICustomUpdateProcess StartProcess) :
            base("")
        {
            this.m_CustomUpdateProcess = StartProcess;
            this.m_pSyncController = PEMain.st.InitParameters.SyncController;
            this.m_UniqClassID = StartProcess.ICustomUpdateProcess_GetUniqClassID();
            // Hands this task to the process so it can report completion back through
            // ICustomByProviderTask_OnFinish.
            m_CustomUpdateProcess.ICustomUpdateProcess_SetCustomByProviderTask(this);
            m_Caption = "Custom:" + m_CustomUpdateProcess.ICustomUpdateProcess_UiGetCaption();
        }

        public override Task.ESortIndex GetSortIndex()
        {
            return m_CustomUpdateProcess.ICustomUpdateProcess_GetSortIndex();
        }

        internal override Providers.Provider GetProviderForGuide()
        {
            return this.m_CustomUpdateProcess.ICustomUpdateProcess_GetProviderForGuide();
        }

        internal override bool IsGuide()
        {
            return this.m_CustomUpdateProcess.ICustomUpdateProcess_IsGuide();
        }

        internal override bool IsBeforeChannelList()
        {
            return this.m_CustomUpdateProcess.ICustomUpdateProcess_IsBeforeChannelList();
        }

        public override EForceMode GetForceMode()
        {
            return this.m_ForceMode;
        }

        public override string GetUICaption()
        {
            return m_CustomUpdateProcess.ICustomUpdateProcess_UiGetCaption();
        }

        private bool IsNoUpdateMode()
        {
            return !MyUrl.IsUrlStrict(this.m_Url);
        }

        #region ICustomByProviderTask Members

        public void ICustomByProviderTask_OnFinish()
        {
            this.m_evFinishWait.Set();
        }

        #endregion

        public int GetProgress100()
        {
            return this.m_CustomUpdateProcess.ICustomUpdateProcess_GetProgress100();
        }

        public override void OnFinish(EResult result, List<Task> newTasks)
        {
            // The finish event is set before base.OnFinish, so a thread blocked in
            // TryOfflineUpdate is released.
            m_evFinishWait.Set();
            base.OnFinish(result, newTasks);
        }

        public override bool TryOfflineUpdate(List<Task> newTasks, ref string ErrorOrNull)
        {
            if (m_CustomUpdateProcess != null)
            {
                // The order matters: WaitAny returns the index of the signalled handle, so 0 means
                // the process finished and 1 means the task manager's terminate event was set.
                WaitHandle[] waitHandles = new WaitHandle[2] { m_evFinishWait, TaskManager._m.m_evTermitate };
                if (m_CustomUpdateProcess.ICustomUpdateProcess_IsGuide())
                {
                    // For guide processes, the provider's device EPG data is force-loaded before
                    // the process starts.
                    EpgInstance.MainStorage.ForceLoadOneDevID(this.m_CustomUpdateProcess.ICustomUpdateProcess_GetProviderForGuide().GetDeviceID());
                }

                m_CustomUpdateProcess.ICustomUpdateProcess_Start();
                // On timeout WaitAny returns WaitHandle.WaitTimeout, which is neither 0 nor 1, so
                // it falls to the timeout branch.
                int hwait = WaitHandle.WaitAny(waitHandles, TimeSpan.FromMinutes(20), false);
                if (hwait != 0)
                    if (hwait == 1)
                    {
                        TaskManager._m.m_Log.WriteLine("Terminated!!!");
                    }
                    else
                    {
                        TaskManager._m.m_Log.WriteLine("Timeout!!!");
                    }
            }

            // True is returned in every case, including termination, timeout and a null process,
            // and the outcome is only logged.
            return true;
        }

        public override void Abort()
        {
            // Abort is forwarded to the process and does not set the finish event itself.
            m_CustomUpdateProcess.ICustomUpdateProcess_Abort();
        }

        public override void Destroy()
        { }
    }
}
