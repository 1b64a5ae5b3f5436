/*
 * Downloads the programme guide for one provider in steps, one request per step, and imports each
 * step's parsed events into the EPG storage. On the first Do, FirstStep collects the provider's
 * channels with the stalest guide first. Each Do then picks the channel at m_Step, builds its URL
 * with MakeUrl and passes it to DownloadRouter. ApplyResult parses the reply with ParseXml,
 * imports what was parsed, advances m_Step and sets repeat while steps remain. Through
 * ICustomUpdateProcess an owner task starts the command, aborts it and polls its progress. m_Task
 * is told the run finished after the last step, on a parse failure, on an error or abort, or when
 * Do finds no steps left.
 */
using System;
using System.Collections.Generic;
using EPG.Data;
using BaseTypes;
using EPG;
using JalmeTec;

namespace Providers.OTTBase
{
    internal class GuideBaseCommand : ApiCommand, ICustomUpdateProcess
    {
        /// <summary>
        /// Owner task set through ICustomUpdateProcess_SetCustomByProviderTask; every finish
        /// notification checks it for null.
        /// </summary>
        public ICustomByProviderTask m_Task;

        /// <summary>
        /// Pairs a channel with its stored guide and the end time of that guide, so channels can be
        /// ordered by how stale their guide is.
        /// </summary>
        protected class EpgChannelItem
        {
            internal string ID;
            internal EpgChannel EpgChannel;
            internal DateTime LastTime; // Время последней телепрограммы
            internal Channel Channel;
            internal EpgChannelItem(string id, EpgChannel epg)
            {
                ID = id;
                EpgChannel = epg;
                // Takes the end of the last stored event rather than the maximum end. A channel
                // with no guide or no events gets MinValue and so sorts first.
                LastTime = (epg != null && epg.EpgEvents.Count > 0) ?
                    epg.EpgEvents[epg.EpgEvents.Count - 1].UtcEndTime : DateTime.MinValue;
            }

            private static int EpgChannelItemCompare(EpgChannelItem a, EpgChannelItem b)
            {
                return DateTime.Compare(a.LastTime, b.LastTime);
            }

            /// <summary>
            /// Refills the list with every channel in the global channel list whose device ID
            /// compares equal to devID, then sorts it ascending by LastTime.
            /// </summary>
            internal static void GetOldChannelsFromBase(ApiManagerBase ApiManagerBase, DeviceID devID, List<EpgChannelItem> OldEpgChannels)
            {
                OldEpgChannels.Clear();
                foreach (Channel channel in ChList.ChannelList._m.m_Channels)
                {
                    if (channel.m_ID.m_DevID.Compare(devID) == 0)
                    {
                        EpgChannel epgChannel = EpgInstance.MainStorage.Find(channel.m_ID);
                        // The OTT ID string is later passed, along with the channel ID, to the
                        // EpgChannel that parsing builds.
                        EpgChannelItem epgChannelItem = new EpgChannelItem(channel.m_ID.OttID.AsString(), epgChannel);
                        epgChannelItem.Channel = channel;
                        OldEpgChannels.Add(epgChannelItem);
                    }
                }
                OldEpgChannels.Sort(EpgChannelItemCompare);
            }
        };


        /// <summary>
        /// Index of the next step; it is also the index into OldEpgChannels while it stays within
        /// the list.
        /// </summary>
        protected int m_Step;
        /// <summary>
        /// Set by Abort; stops ApplyResult from importing or asking for further steps.
        /// </summary>
        private bool m_bAborted;
        protected OTTBaseProvider _Provider;
        protected List<EpgChannelItem> OldEpgChannels = new List<EpgChannelItem>();
        protected EpgChannelItem _CurrentEpgChannel;
        /// <summary>
        /// Makes FirstStep run only on the first Do, so repeated Do calls keep the same channel
        /// list and order.
        /// </summary>
        bool m_bFirstStepDone;

        internal override bool IsForFastStack() { return false; }
        /// <summary>
        /// Guides parsed in the current step; ApplyResult imports them and clears the list.
        /// </summary>
        protected List<EpgChannel> m_Result = new List<EpgChannel>();


        internal GuideBaseCommand(ApiManagerBase m, OTTBaseProvider prov)
            : base(m)
        {
            _Provider = prov;
        }

        /// <summary>
        /// Before the first request: the provider's channels, those with the oldest guide first;
        /// by default one request a channel.
        /// </summary>
        protected virtual void FirstStep()
        {
            EpgChannelItem.GetOldChannelsFromBase(ApiManagerBase, _Provider.GetDeviceID(), OldEpgChannels);
        }

        protected virtual string MakeUrl()
        {
            return "";
        }

        /// <summary>
        /// A subclass may return a different count. Once m_Step passes the list, Do sets a null
        /// current channel.
        /// </summary>
        protected virtual int GetStepCount()
        {
            return OldEpgChannels.Count;
        }

        public override bool Do()
        {
            if (!ApiManagerBase.IsSessionReady)
            {
                ApiManagerBase.m_Log.WriteLine("GuideBaseCommand skiped. No Session");
                bool repeat = false;
                OnError(ERROR_NOT_SESSION, ref repeat);
                return false;
            }
            if (!m_bFirstStepDone)
            {
                m_bFirstStepDone = true;
                FirstStep();
            }
            // This is reached when all steps are done or the provider has no channels.
            if (m_Step >= GetStepCount())
            {
                if (m_Task != null) m_Task.ICustomByProviderTask_OnFinish();
                return false;
            }
            _CurrentEpgChannel = m_Step < OldEpgChannels.Count ? OldEpgChannels[m_Step] : null;
            ApiManagerBase.DownloadRouter(MakeUrl(), this);
            return true;
        }

        internal override string GetApiCommandCaption()
        {
            return "GuideCommand";
        }

        int m_Progress100;

        internal override void OnProgress(int ProgressPercentage)
        {
            // Overall percent is the finished steps plus a share of the current download. Example:
            // 4 steps, m_Step 1 and ProgressPercentage 50 give 25 + 12.5 = 37. Clamping cnt to 1
            // avoids dividing by zero.
            int cnt = GetStepCount();
            if (cnt < 1) cnt = 1;
            m_Progress100 = (int)(100f * m_Step / cnt + (float)ProgressPercentage / cnt);
            if (m_Progress100 > 100) m_Progress100 = 100; // На всякий случай
        }

        public override void OnError(string err, ref bool repeat)
        {
            // The owner task is told the run finished on any error, before the base handling runs.
            if (m_Task != null)
            {
                m_Task.ICustomByProviderTask_OnFinish();
            }
            base.OnError(err, ref repeat);
        }

        public override bool ApplyResult(string text, out bool repeat)
        {
            // The base call assigns repeat; below, repeat is only ever raised to true.
            base.ApplyResult(text, out repeat);

            if (ApiManagerBase.bOfflineMode)
            {
                text = GetDebugXmlText();
            }
            else
            {
                SaveForDebug("Guide", text);
            }

            bool bOk = ParseXml(text);
            // The step advances even when parsing fails.
            m_Step++;
            // Parsed channels are imported after every step and the list is then cleared, so each
            // step imports only its own channels; the step of an aborted command is not imported.
            if (m_Result.Count > 0 && !m_bAborted)
            {
                EpgAliasFileID alias = ApiManagerBase.GetProviderType().GetEpgSourceFileID();
                EpgInstance.ImportItems(m_Result, alias.ID, alias, _Provider);
                ApiManagerBase.m_Log.WriteLine(String.Format("Guide imported for {0} channels", m_Result.Count));
                m_Result.Clear();
            }
            if (m_bAborted)
            {
                ApiManagerBase.m_Log.WriteLine("Canceled!!");
                bOk = false;
            }

            // The task is told it is finished once, when parsing fails or the last step is done
            // (an aborted command has told it already); otherwise repeat asks for the next step.
            if (!bOk || m_Step >= GetStepCount())
            {
                if (m_Task != null && !m_bAborted) m_Task.ICustomByProviderTask_OnFinish();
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

        /// <summary>
        /// The events of the current channel from a reply where each event is an element with
        /// start, end (Unix seconds) and title children; a child is named by its tag or by its
        /// first attribute (name="start"). An event ends where the next starts when no end is given.
        /// </summary>
        protected bool ParseEventsXml(string text, string eventTag, string startName, string endName, string titleName, string descrName)
        {
            // Precondition: _CurrentEpgChannel and its Channel are non-null. This line runs
            // outside the try block.
            EpgChannel res = new EpgChannel(_CurrentEpgChannel.Channel.m_ID, _CurrentEpgChannel.ID);
            EpgEvent e = null;
            try
            {
                using (System.IO.StringReader sr = new System.IO.StringReader(text))
                using (System.Xml.XmlReader reader = Tools.MyFileFunctions.CreateXmlReader(sr))
                {
                    while (reader.Read())
                    {
                        if (!reader.IsStartElement())
                            continue;
                        // Tag names are lowered, so eventTag and the other names must be passed in
                        // lower case to match.
                        string name = Tools.CfgString.ToLower(reader.Name);
                        if (name == eventTag)
                        {
                            // Each event tag opens a new event, and the child elements that follow
                            // fill it until the next event tag.
                            e = new EpgEvent();
                            res.EpgEvents.Add(e);
                            continue;
                        }
                        if (reader.HasAttributes)
                        {
                            // Only the first attribute is checked. If it is name, its lowered
                            // value replaces the tag for matching, so <item name="Start"> matches
                            // startName "start".
                            reader.MoveToAttribute(0);
                            if (Tools.CfgString.ToLower(reader.Name) == "name")
                                name = Tools.CfgString.ToLower(reader.Value);
                            reader.MoveToElement();
                        }
                        // Children before the first event tag are skipped, including error and
                        // message elements.
                        if (e == null)
                            continue;
                        if (name == startName)
                            e.UtcTime = FromUnix(reader.ReadString());
                        else if (name == endName)
                            e.UtcEndTime = FromUnix(reader.ReadString());
                        else if (name == titleName)
                            e.Caption = DecodeFromXml(reader.ReadString());
                        else if (name == descrName)
                            e.Description = DecodeFromXml(reader.ReadString());
                        else if (name == "error" || name == "message")
                            ApiManagerBase.m_Log.WriteLine("Guide error: " + reader.ReadString());
                    }
                }
            }
            catch
            {
                ApiManagerBase.m_Log.WriteLine("Crash in Guide Xml parser");
                return false;
            }
            // Fills in missing ends. Example: events at 10:00 and 11:30 with no ends get 11:30 and
            // 12:30.
            for (int i = 0; i < res.EpgEvents.Count; i++)
            {
                if (res.EpgEvents[i].UtcEndTime == DateTime.MinValue)
                    res.EpgEvents[i].UtcEndTime = i + 1 < res.EpgEvents.Count ? res.EpgEvents[i + 1].UtcTime : res.EpgEvents[i].UtcTime.AddHours(1);
            }
            // A reply with no events adds nothing, so nothing is imported for that channel.
            if (res.EpgEvents.Count > 0)
                m_Result.Add(res);
            return true;
        }

        static DateTime FromUnix(string s)
        {
            // The parsed integer counts seconds from the Unix epoch in UTC, so "3600" gives one
            // hour past the epoch.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(Tools.MyStrings.SafeToInt(s));
        }

        public void ICustomUpdateProcess_SetCustomByProviderTask(ICustomByProviderTask owner)
        {
            m_Task = owner;
        }
        public bool ICustomUpdateProcess_Start()
        {
            // Starting the command only pushes it onto the manager's stack through the router; the
            // steps then run through Do and ApplyResult.
            ApiManagerBase.PushAndStepRouter(this);
            return true;
        }
        public void ICustomUpdateProcess_Abort()
        {
            // The flag is set before the router abort, so a reply applied afterwards is neither
            // imported nor repeated.
            m_bAborted = true;
            ApiManagerBase.AbortStackCurrentTaskRouter(this);
            if (m_Task != null) m_Task.ICustomByProviderTask_OnFinish();
        }
        public int ICustomUpdateProcess_GetProgress100()
        {
            return m_Progress100;
        }
        public virtual string ICustomUpdateProcess_UiGetCaption()
        {
            return GetUiCaption();
        }

        public virtual String ICustomUpdateProcess_GetUniqClassID()
        {
            // Built from the provider's device ID as at least 8 hex digits, so guide tasks for the
            // same device share one ID.
            return string.Format("Guide{0:X8}", _Provider.GetDeviceID().All);
        }
        protected override String GetUiCaption()
        {
            return "Guide " + _Provider.GetCaption();
        }
        public Task.ESortIndex ICustomUpdateProcess_GetSortIndex()
        {
            return Task.ESortIndex.Normal;
        }
        public Provider ICustomUpdateProcess_GetProviderForGuide()
        {
            return _Provider;
        }
        public bool ICustomUpdateProcess_IsGuide()
        {
            return true;
        }
        public bool ICustomUpdateProcess_IsBeforeChannelList()
        {
            return false;
        }


    }
}
