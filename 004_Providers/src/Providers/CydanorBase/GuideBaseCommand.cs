using System;
using System.Collections.Generic;
using EPG.Data;
using BaseTypes;
using BaseUtilities;
using EPG;
using JalmeTec;

namespace Providers.CydanorBase
{
    class GuideBaseCommand : ApiCommand, ICustomUpdateProcess
    {
        public ICustomByProviderTask m_Task;

        protected class EpgChannelItem
        {
            internal string ID;
            internal EpgChannel EpgChannel;
            /// <summary>
            /// LastTime is the end of the last event in the stored guide, or DateTime.MinValue when
            /// there is no guide or it has no events.
            /// </summary>
            internal DateTime LastTime; // Время последней телепрограммы
            internal Channel Channel;
            internal EpgChannelItem(string id, EpgChannel epg)
            {
                ID = id;
                EpgChannel = epg;
                LastTime = (epg != null && epg.EpgEvents.Count > 0) ?
                    epg.EpgEvents[epg.EpgEvents.Count - 1].UtcEndTime : DateTime.MinValue;
            }

            private static int EpgChannelItemCompare(EpgChannelItem a, EpgChannelItem b)
            {
                return DateTime.Compare(a.LastTime, b.LastTime);
            }

            /// <summary>
            /// Rebuilds the list from the channels of the given device only; any earlier contents
            /// are discarded.
            /// </summary>
            internal static void GetOldChannelsFromBase(ApiManagerBase ApiManagerBase, DeviceID devID, List<EpgChannelItem> OldEpgChannels)
            {
                OldEpgChannels.Clear();
                foreach (Channel channel in ChList.ChannelList._m.m_Channels)
                {
                    if (channel.m_ID.m_DevID.Compare(devID) == 0)
                    {
                        EpgChannel epgChannel = EpgInstance.MainStorage.Find(channel.m_ID);
                        EpgChannelItem epgChannelItem = new EpgChannelItem(channel.m_ID.OttID.AsString(), epgChannel);
                        epgChannelItem.Channel = channel;
                        OldEpgChannels.Add(epgChannelItem);
                    }
                }
                // Sorting by LastTime puts channels with the oldest or missing guide first.
                OldEpgChannels.Sort(EpgChannelItemCompare);
            }
        };


        protected int m_Step;
        private bool m_bAborted;

        internal override bool IsForFastStack() { return false; }
        protected List<EpgChannel> m_Result = new List<EpgChannel>();


        internal GuideBaseCommand(ApiManagerBase m)
            : base(m)
        {
        }

        protected virtual string MakeUrl()
        {
            return "";
        }

        protected virtual int GetStepCount()
        {
            return 0;
        }

        public override bool Do()
        {
            if (!ApiManagerBase.IsSessionReady)
            {
                ApiManagerBase.m_Log.WriteLine("GuideBaseCommand skiped. No Session");
                OnError(ERROR_NOT_SESSION);
                return false;
            }
            ApiManagerBase.DownloadRouter(MakeUrl(), this);
            return true;
        }

        public override String GetCaption()
        {
            return "GuideCommand";
        }

        int m_Progress100;

        internal override void OnProgress(int ProgressPercentage)
        {
            int cnt = GetStepCount();
            // A step count of zero or less is treated as one, so the division below never divides
            // by zero.
            if (cnt < 1) cnt = 1;
            // Progress is spread evenly over the steps: completed steps count as whole shares and
            // the current download adds its percentage divided by the step count. With 4 steps, at
            // step 1 and 50%, 100*1/4 + 50/4 = 37.
            m_Progress100 = (int)(100f * m_Step / cnt + (float)ProgressPercentage / cnt);
            if (m_Progress100 > 100) m_Progress100 = 100; // На всякий случай
        }

        /// <summary>
        /// The owning task is told it is finished before the base error handling runs.
        /// </summary>
        public override void OnError(string err)
        {
            if (m_Task != null)
            {
                m_Task.ICustomByProviderTask_OnFinish();
            }
            base.OnError(err);
        }

        public override bool ApplyResult(string text, out bool repeat)
        {
            // The base call sets repeat first; it is overwritten only when more steps remain.
            base.ApplyResult(text, out repeat);

            // In offline mode the downloaded text is replaced by the saved debug text, so parsing
            // runs on it instead.
            if (ApiManagerBase.bOfflineMode)
            {
                text = GetDebugXmlText();
            }
            else
            {
                SaveForDebug("Guide", text);
            }

            bool bOk = ParseXml(text);
            // The step counter advances even when parsing failed, so progress and the finish check
            // always see the step just handled.
            m_Step++;
            // Parsed channels are imported after every step and the list is then cleared, so each
            // step imports only its own channels.
            if (m_Result.Count > 0)
            {
                EpgInstance.ImportItems(m_Result, ApiManagerBase.GetEpgSourceFileID().ID, ApiManagerBase.GetEpgSourceFileID(), ApiManagerBase.GetProviderType().GetTvProvider());
                ApiManagerBase.m_Log.WriteLine(String.Format("Guide imported for {0} channels", m_Result.Count));
                m_Result.Clear();
            }
            if (m_bAborted)
            {
                ApiManagerBase.m_Log.WriteLine("Canceled!!");
                bOk = false;
            }

            // The task is told it is finished once, when parsing fails, the command was aborted or
            // the last step is done; otherwise repeat asks for the next step.
            if (!bOk || m_Step >= GetStepCount())
            {
                if (m_Task != null) m_Task.ICustomByProviderTask_OnFinish();
            }
            else
            {
                repeat = true;
            }
            return true;
        }

        protected virtual bool ParseXml(string text)
        {
            return false;
        }

        public void ICustomUpdateProcess_SetCustomByProviderTask(ICustomByProviderTask owner)
        {
            m_Task = owner;
        }
        public bool ICustomUpdateProcess_Start()
        {
            ApiManagerBase.PushAndStepRouter(this);
            return true;
        }
        public void ICustomUpdateProcess_Abort()
        {
            // The flag is set before the router abort so that a result still arriving is reported
            // as cancelled and does not request another step.
            m_bAborted = true;
            ApiManagerBase.AboutStackCurrentTaskRouter(this);
            if (m_Task != null) m_Task.ICustomByProviderTask_OnFinish();
        }
        public int ICustomUpdateProcess_GetProgress100()
        {
            return m_Progress100;
        }
        public string ICustomUpdateProcess_UiGetCaption()
        {
            return GetUiCaption();
        }

        public String ICustomUpdateProcess_GetUniqClassID()
        {
            return GetUiCaption();
        }
        protected virtual String GetUiCaption()
        {
            return "Guide";
        }


    }
}
