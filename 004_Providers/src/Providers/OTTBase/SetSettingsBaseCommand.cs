/*
 * Applies a SessionSettings object to the server in one or more request steps. m_Step counts the
 * replies received. Only after the last step are the new settings copied into
 * ApiManagerBase.m_SessionSettings. It can then queue a TV channel-list refresh and refresh the
 * current channel, if that channel belongs to this provider. Without a ready session, the command
 * fails with ERROR_NOT_SESSION and sends nothing.
 */
using System.Collections.Generic;
using BaseTypes;
using JalmeTec;

namespace Providers.OTTBase
{
    internal class SetSettingsBaseCommand : ApiCommand
    {
        /// <summary>
        /// The settings to apply. They are copied into the session only after every step has
        /// finished.
        /// </summary>
        protected SessionSettings m_Settings;
        /// <summary>
        /// Starts at 0 and is incremented once per reply. Subclasses can read it in MakeUrl to
        /// build each step's request.
        /// </summary>
        protected int m_Step;

        private ChannelID m_ResetThisChannel = new ChannelID(); // if channel is not empty, then we need to change only specified channel
        private bool m_bUpdateListAfterSettings;

        internal SetSettingsBaseCommand(ApiManagerBase manager, SessionSettings ss, bool bUpdateListAfterSettings) : base(manager)
        {
            m_Settings = ss;
            m_bUpdateListAfterSettings = bUpdateListAfterSettings;

            // init m_ResetThisChannel with current channel
            m_ResetThisChannel.SetEmpty();

            // The current channel is recorded only when its device ID matches the device ID of
            // this provider's TV source or VOD source. Otherwise it stays empty.
            Channel currCh = PEMain.st.BackApi.GetCurrentChannel();
            if (currCh != null)
            {
                if ((ApiManagerBase.GetProviderType().GetTvProvider() != null && currCh.m_ID.m_DevID.Compare(ApiManagerBase.GetProviderType().GetTvProvider().GetDeviceID()) == 0)
                    || (ApiManagerBase.GetProviderType().GetVodProvider() != null && currCh.m_ID.m_DevID.Compare(ApiManagerBase.GetProviderType().GetVodProvider().GetDeviceID()) == 0))
                {
                    m_ResetThisChannel = currCh.m_ID;
                }
            }
        }

        protected virtual int GetStepsCount()
        {
            return 0;
        }

        protected virtual string MakeUrl()
        {
            return "";
        }

        public override bool Do()
        {
            // When there is no session, the error is reported through OnError and false is
            // returned, without calling the router.
            if (!ApiManagerBase.IsSessionReady)
            {
                ApiManagerBase.m_Log.WriteLine("SetSettingsCommand skiped. Session=0");
                bool repeat = false;
                OnError(ERROR_NOT_SESSION, ref repeat);
                return false;
            }

            string url = MakeUrl();
            ApiManagerBase.DownloadRouter(url, this);
            return true;
        }

        internal override string GetApiCommandCaption()
        {
            return "SetSettings";
        }

        public override bool ApplyResult(string text, out bool repeat)
        {
            base.ApplyResult(text, out repeat);
            if (OTTBase.ApiManagerBase.bOfflineMode)
                text = GetDebugXmlText();
            else
                SaveForDebug("SetSettings", text);

            // A parse error is only logged. It does not stop the step count, so the settings are
            // still committed after the final step.
            string err = ParseResult(text);
            if (!string.IsNullOrEmpty(err))
                ApiManagerBase.m_Log.WriteLine("SetSettins: ERROR :" + err);

            ++m_Step;
            // Example: with GetStepsCount() == 3, the first two replies set repeat to true, and
            // the third commits the settings. With 0 steps, the first reply commits.
            if (m_Step >= GetStepsCount())
            {
                ApiManagerBase.m_Log.WriteLine("SetSettins: OK");

                // delete old settings(for groups and channels) and apply new one
                ApiManagerBase.m_SessionSettings.SetSettingsFrom(m_Settings);
                
                if (m_bUpdateListAfterSettings)
                {
                    // update group and channel list after update settings
                    List<Task> tasks = new List<Task>();

                    // Only the TV provider's channel list is refreshed. Its tasks are collected
                    // into the list and queued as one batch.
                    var prov = ApiManagerBase.GetProviderType().GetTvProvider();
                    if (prov != null)
                    {
                        UpdateProviderRequestParams param =
                            new UpdateProviderRequestParams(tasks, Task.EForceMode.ShowError);
                        param.bNeedChannelList = true;
                        prov.GetTaskListForProviderUpdate(param);
                    }
                    TaskManager._m.AddTasks(tasks);
                }

                // after task - also update current channel for what the task could be work
                if (!m_ResetThisChannel.IsEmpty())
                {
                    PEMain.st.BackApi.RefreshCurrentChannel();
                }
            }
            else
                repeat = true;

            return true;
        }

        protected virtual string ParseResult(string text)
        {
            return null;
        }
    }
}
