/*
 * Base for downloading a service's channel list as a custom update task.
 * ICustomUpdateProcess_Start hands the command to the API manager; Do checks the session and
 * downloads the address from MakeUrl; ApplyResult parses the reply with the subclass's ParseText
 * and turns the service channels into BaseTypes.Channel records tied to the provider, which are
 * then imported. Every ending path (an error, an abort or a result) calls the owning task's
 * OnFinish, so the update task always learns that the command has ended.
 */
using System;
using System.Collections.Generic;
using BaseTypes;
using ChList;
using JalmeTec;

namespace Providers.OTTBase
{
    /// <summary>
    /// Downloads a service's channel list as an update task; its channels replace the provider's
    /// channels in the channel list.
    /// </summary>
    internal class ChannelListBaseCommand : ApiCommand, ICustomUpdateProcess
    {
        /// <summary>
        /// A channel as the service lists it.
        /// </summary>
        protected class Channel
        {
            public OttID ID;
            public string Name = "", Url = "", IconUrl = "", Categories = "";
            public bool IsTV = true;
            public int ChannelNumber;
            public Ratio Ratio;
            public TimeSpan ArchiveRecordTime;
        }

        protected OTTBaseProvider m_Provider;
        protected object m_Extra;
        /// <summary>
        /// Set through ICustomUpdateProcess_SetCustomByProviderTask; while it is null, the ending
        /// paths tell no one.
        /// </summary>
        ICustomByProviderTask m_Task;

        internal ChannelListBaseCommand(ApiManagerBase manager, OTTBaseProvider ownProvider, object extraOrNull)
            : base(manager)
        {
            m_Provider = ownProvider;
            m_Extra = extraOrNull;
        }

        internal override bool IsForFastStack()
        {
            return false;
        }

        /// <summary>
        /// Subclasses override this; the base gives an empty address.
        /// </summary>
        protected virtual string MakeUrl()
        {
            return "";
        }

        /// <summary>
        /// The base gives null, which ApplyResult treats as having no channels.
        /// </summary>
        protected virtual List<Channel> ParseText(string text)
        {
            return null;
        }

        /// <summary>
        /// A reply where each channel is an element (channelTag) whose children are its fields; a
        /// child is named by its tag or by its first attribute (name="title"). The archive is in
        /// days.
        /// </summary>
        protected List<Channel> ParseChannelsXml(string text, string channelTag, string idName, string nameName, string groupName, string iconName, string archiveName)
        {
            List<Channel> res = new List<Channel>();
            // ch is the channel being filled; fields before the first channel element are skipped,
            // though message elements are still logged.
            Channel ch = null;
            try
            {
                using (System.IO.StringReader sr = new System.IO.StringReader(text))
                using (System.Xml.XmlReader reader = Tools.MyFileFunctions.CreateXmlReader(sr))
                {
                    while (reader.Read())
                    {
                        if (!reader.IsStartElement())
                            continue;
                        string name = Tools.CfgString.ToLower(reader.Name);
                        if (name == channelTag)
                        {
                            ch = new Channel();
                            res.Add(ch);
                            continue;
                        }
                        // For a child such as one with name="title", the value of a first
                        // attribute called name replaces the tag name for matching; MoveToElement
                        // puts the reader back on the element so that ReadString reads its
                        // content.
                        if (reader.HasAttributes)
                        {
                            reader.MoveToAttribute(0);
                            if (Tools.CfgString.ToLower(reader.Name) == "name")
                                name = Tools.CfgString.ToLower(reader.Value);
                            reader.MoveToElement();
                        }
                        // A message element is logged wherever it appears, and parsing goes on.
                        if (name == "message")
                            ApiManagerBase.m_Log.WriteLine("ChannelList error: " + reader.ReadString());
                        else if (ch == null)
                            continue;
                        else if (name == idName)
                            ch.ID = new OttID(EOttIdType.Channel, reader.ReadString());
                        else if (name == nameName)
                            ch.Name = DecodeFromXml(reader.ReadString());
                        else if (name == groupName)
                            ch.Categories = DecodeFromXml(reader.ReadString());
                        else if (name == iconName)
                            ch.IconUrl = reader.ReadString();
                        else if (name == archiveName)
                            ch.ArchiveRecordTime = TimeSpan.FromDays(Tools.MyStrings.SafeToInt(reader.ReadString()));
                    }
                }
            }
            catch
            {
                ApiManagerBase.m_Log.WriteLine("Crash in List Xml parser");
                // An exception drops every channel parsed so far and returns null.
                return null;
            }
            // Channels whose ID is empty are left out.
            return res.FindAll(c => !c.ID.IsEmpty);
        }

        public override bool Do()
        {
            // Without a session the command reports ERROR_NOT_SESSION through OnError, which also
            // finishes the task, ignores repeat and downloads nothing.
            if (!ApiManagerBase.IsSessionReady)
            {
                bool repeat = false;
                OnError(ERROR_NOT_SESSION, ref repeat);
                return false;
            }
            ApiManagerBase.DownloadRouter(MakeUrl(), this);
            return true;
        }

        public override void OnError(string err, ref bool repeat)
        {
            // The base handling runs first, then the task is finished.
            base.OnError(err, ref repeat);
            if (m_Task != null)
                m_Task.ICustomByProviderTask_OnFinish();
        }

        public override bool ApplyResult(string text, out bool repeat)
        {
            base.ApplyResult(text, out repeat);
            // In offline mode the downloaded text is replaced by GetDebugXmlText; otherwise the
            // reply is passed to SaveForDebug before parsing.
            if (ApiManagerBase.bOfflineMode)
                text = GetDebugXmlText();
            else
                SaveForDebug("ChannelList", text);
            List<Channel> list = ParseText(text);
            // A null or empty list imports nothing, so this command leaves the existing channels
            // as they are.
            if (list != null && list.Count > 0)
            {
                List<BaseTypes.Channel> res = new List<BaseTypes.Channel>();
                // The logo root is read once and used for every channel.
                string root = ApiManagerBase.GetProviderType().GetLogosRootUrl();
                foreach (Channel c in list)
                {
                    BaseTypes.Channel ch = new BaseTypes.Channel();
                    // The channel ID joins the service's ID with the provider's device ID, so the
                    // same service ID under two providers gives two channels.
                    ch.m_ID = new ChannelID(c.ID, m_Provider.GetDeviceID());
                    ch.m_TunerType = m_Provider.GetTunerType();
                    ch.m_Caption = c.Name;
                    // Without a link in the list, the link is asked for when the channel opens.
                    ch.m_Url = string.IsNullOrEmpty(c.Url) ? BaseTypes.Channel.GetDelayedUrl() : c.Url;
                    ch.m_LogoUrl = Logos.UpdateLogoUrl(c.Name, c.IconUrl, root);
                    ch.m_NetworkName = c.Categories;
                    // Categories fill both the network name and the provider name.
                    ch.m_ProviderName = c.Categories;
                    ch.m_ChannelNumber = c.ChannelNumber;
                    ch.m_Ratio = c.Ratio;
                    ch.ArchiveRecordTime = c.ArchiveRecordTime;
                    // The position is 1-based: the first channel gets 1, the second 2.
                    ch.m_IndexInSourceList = (ushort)(res.Count + 1);
                    Tools.ItvFunctions.SetChannelFakeAudioVideoPids(ch, c.IsTV);
                    res.Add(ch);
                }
                ImportChannels(res, m_Provider.GetCaption(), m_Provider);
            }
            else
                ApiManagerBase.m_Log.WriteLine("ChannelList: no channels");
            // The task is finished whether or not channels were imported, and the method always
            // returns true.
            if (m_Task != null)
                m_Task.ICustomByProviderTask_OnFinish();
            return true;
        }

        /// <summary>
        /// The channels replace the provider's channels in the channel list.
        /// </summary>
        internal static void ImportChannels(List<BaseTypes.Channel> list, string caption, Provider prov)
        {
            ChannelList.g_Log.WriteLine(string.Format("{0}: {1} channels", caption, list.Count));
            // UpdateWithoutDialog imports the channels without asking the user.
            ChannelList._m.ImportChannels(new ImportChannelsParams(list, prov, EUpdateChannelsMode.UpdateWithoutDialog), true);
        }

        public void ICustomUpdateProcess_SetCustomByProviderTask(ICustomByProviderTask owner)
        {
            m_Task = owner;
        }
        public Task.ESortIndex ICustomUpdateProcess_GetSortIndex()
        {
            return Task.ESortIndex.ChannelCategories;
        }
        public Provider ICustomUpdateProcess_GetProviderForGuide()
        {
            return m_Provider;
        }
        public bool ICustomUpdateProcess_IsGuide()
        {
            return false;
        }
        public bool ICustomUpdateProcess_IsBeforeChannelList()
        {
            return false;
        }
        public bool ICustomUpdateProcess_Start()
        {
            // Only hands the command to the manager's PushAndStepRouter and always reports a
            // start; the download itself happens in Do.
            ApiManagerBase.PushAndStepRouter(this);
            return true;
        }
        public void ICustomUpdateProcess_Abort()
        {
            // The command is removed from the manager's stack first, then the task is finished.
            ApiManagerBase.AbortStackCurrentTaskRouter(this);
            if (m_Task != null)
                m_Task.ICustomByProviderTask_OnFinish();
        }
        public int ICustomUpdateProcess_GetProgress100()
        {
            // No progress is reported; the value is always 0.
            return 0;
        }
        public string ICustomUpdateProcess_UiGetCaption()
        {
            return "Channel list " + m_Provider.GetCaption();
        }
        public string ICustomUpdateProcess_GetUniqClassID()
        {
            // A provider whose device ID All is 0x1234 gives OttList00001234, so each provider's
            // list task has its own ID.
            return string.Format("OttList{0:X8}", m_Provider.GetDeviceID().All);
        }
    }
}
