/*
 * Providers whose channels come from a downloaded M3U or XSPF list. GetTaskListForProviderUpdate
 * queues a CustomListUpdateTask. After the download, that task detects the format and calls
 * ImportList. ImportList replaces the provider's channels, or starts a scan, and queues an
 * XmlTvUpdateTask for the guide address. The guide task unpacks a zip if needed and imports
 * through EpgInstance.ImportXmlTv under the provider's device ID. GenUrlIptvProvider builds the
 * list address from a template and a login.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BaseTypes;
using ChList;
using ChList.Import;
using JalmeTec;
using NoPCL;
using Tools;

namespace Providers
{
    /// <summary>
    /// The guide (XMLTV) address of a list; bFromM3u takes it from the list's header.
    /// </summary>
    public class XmlTvLink
    {
        public string Url = "";
        public string Alias = "";
        /// <summary>
        /// When true, a guide address found in an M3U header replaces Url on every import.
        /// </summary>
        public bool bFromM3u = true;
    }

    /// <summary>
    /// A channel list (M3U or XSPF) at an address the user gave: a task downloads it, its
    /// channels replace the provider's channels in the channel list, and its guide is imported.
    /// </summary>
    public class CustomListProvider : Provider, IAutoUpdateInterface
    {
        protected string m_Caption = "";
        protected string m_ListUrl = "";
        protected XmlTvLink m_XmlTvLink = new XmlTvLink();
        protected bool m_bImportXmlTVFromM3u;
        protected bool m_bImportM3uWithoutScanner;

        /// <summary>
        /// The base constructor calls the virtual SetDefault, so subclass overrides run before the
        /// subclass constructor bodies.
        /// </summary>
        public CustomListProvider(DeviceIDWT dev, ProviderType pt)
            : base(dev, pt)
        {
            SetDefault();
        }

        protected virtual void SetDefault()
        {
            // These two flags are set here only and are not saved or loaded.
            m_bImportXmlTVFromM3u = true;
            m_bImportM3uWithoutScanner = true;
            ProviderParams.m_DvbEpgParseMode = EDvbEpgParseMode.Disabled;
        }

        public void SetCaption(string caption)
        {
            m_Caption = caption;
        }

        /// <summary>
        /// Falls back to the base caption while no caption is set; ImportList can fill it from the
        /// list.
        /// </summary>
        public override string GetCaption()
        {
            return string.IsNullOrEmpty(m_Caption) ? base.GetCaption() : m_Caption;
        }

        public override string GetToolTip()
        {
            return GetListUrl();
        }

        public override AvailableFunctions GetAvailableFunctions()
        {
            return AvailableFunctions.Guide | AvailableFunctions.SubChannels;
        }

        public override EChannelPropertesDlgType GetChannelPropertiesDlgType()
        {
            return EChannelPropertesDlgType.InternetTV;
        }

        public override void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
        {
            PEMain.st.Dialogs.IptvOptionsDlg(owner, this, result_action);
        }

        /// <summary>
        /// Import the list even when its channels need a scan.
        /// </summary>
        public virtual bool IsUpdateM3uInAnyCase(bool forscan)
        {
            return false;
        }

        /// <summary>
        /// A provider without its own caption takes the list's.
        /// </summary>
        public virtual bool IsUseDefaultNameFromM3u()
        {
            return true;
        }

        public virtual bool IsProviderHaveUrl()
        {
            return true;
        }

        public string IAutoUpdateInterface_GetChannelListUrlAsUserEnter()
        {
            return m_ListUrl;
        }

        public override IAutoUpdateInterface GetAutoUpdateInterface()
        {
            return this;
        }

        /// <summary>
        /// The address the list is downloaded from.
        /// </summary>
        protected virtual string GetListUrl()
        {
            return m_ListUrl;
        }

        public override void GetTaskListForProviderUpdate(UpdateProviderRequestParams p)
        {
            // A task is queued only when the provider has an address, the resolved URL is
            // non-empty and the request asks for the channel list.
            if (IsProviderHaveUrl() && !string.IsNullOrEmpty(GetListUrl()) && p.bNeedChannelList)
                p.m_Tasks.Add(new CustomListUpdateTask(this, GetListUrl(), p.m_ForceMode));
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            ini.WriteString(key, "Caption", m_Caption);
            ini.WriteString(key, "ListUrl", m_ListUrl);
            ini.WriteString(key, "XmlTvUrl", m_XmlTvLink.Url);
            ini.WriteString(key, "XmlTvAlias", m_XmlTvLink.Alias);
            ini.WriteBool(key, "XmlTvFromM3u", m_XmlTvLink.bFromM3u);
        }

        /// <summary>
        /// Each current value is the default, so keys missing from the ini keep the values set by
        /// SetDefault and the field initialisers.
        /// </summary>
        internal override void Load(ProvidersConfigFile ini, string key)
        {
            m_Caption = ini.ReadString(key, "Caption", m_Caption);
            m_ListUrl = ini.ReadString(key, "ListUrl", m_ListUrl);
            m_XmlTvLink.Url = ini.ReadString(key, "XmlTvUrl", m_XmlTvLink.Url);
            m_XmlTvLink.Alias = ini.ReadString(key, "XmlTvAlias", m_XmlTvLink.Alias);
            m_XmlTvLink.bFromM3u = ini.ReadBool(key, "XmlTvFromM3u", m_XmlTvLink.bFromM3u);
        }

        /// <summary>
        /// Puts the channels of a downloaded list into the channel list and queues its guide.
        /// </summary>
        internal bool ImportList(PclFile file, bool isXspf, List<Task> newTasks, ref string err)
        {
            // Only M3U supplies a guide address; for XSPF, xmlTvUrl stays empty.
            List<Channel> channels;
            string caption;
            string xmlTvUrl = "";
            if (isXspf)
                channels = XspfImport.Import(file, GetDeviceIDWT(), out caption);
            else
            {
                M3uFormat.M3uFileInfo info = M3uFormat.Import(file, GetDeviceIDWT());
                channels = info.m_Channels;
                caption = info.m_Caption;
                xmlTvUrl = info.m_XmlTvUrl;
            }
            // An empty list fails before anything changes, so the existing channels and caption
            // stay as they were.
            if (channels.Count == 0)
            {
                err = "No channels in the list";
                return false;
            }
            // A caption the user gave is never overwritten; the list's caption only fills an empty
            // one.
            if (IsUseDefaultNameFromM3u() && string.IsNullOrEmpty(m_Caption) && !string.IsNullOrEmpty(caption))
                SetCaption(caption);
            if (m_bImportXmlTVFromM3u && m_XmlTvLink.bFromM3u && !string.IsNullOrEmpty(xmlTvUrl))
                m_XmlTvLink.Url = xmlTvUrl;

            // Channels go in straight away when scanning is not needed; otherwise the provider is
            // handed to a scan and this list is not imported here.
            if (m_bImportM3uWithoutScanner || IsUpdateM3uInAnyCase(false))
                ChannelList._m.ImportChannels(new ImportChannelsParams(channels, this, EUpdateChannelsMode.UpdateWithoutDialog), true);
            else
                PEMain.st.BackApi.DoScanProviders(new List<Provider>() { this });

            // The guide task is only added to newTasks here; it runs when that list is handed to
            // the task queue.
            if (!string.IsNullOrEmpty(m_XmlTvLink.Url))
                newTasks.Add(new XmlTvUpdateTask(this, m_XmlTvLink.Url));
            return true;
        }
    }

    /// <summary>
    /// An IPTV list: streams over RTP or HTTP.
    /// </summary>
    public class IptvProvider : CustomListProvider
    {
        public IptvProvider(DeviceIDWT dev, ProviderType pt)
            : base(dev, pt)
        {
        }

        protected override void SetDefault()
        {
            base.SetDefault();
            // IPTV lists start with automatic RTP mode and 1000 ms buffering on top of the base
            // defaults.
            ProviderParams.m_IptvRtpMode = EIptvRtpMode.Auto;
            ProviderParams.m_BufferingInMs = 1000;
        }
    }

    public class EdemTvProvider : IptvProvider
    {
        public EdemTvProvider(DeviceIDWT dev, ProviderType pt)
            : base(dev, pt)
        {
        }
    }

    /// <summary>
    /// An IPTV list whose address is made from a template: @login@ stands for the user's login.
    /// The template and the guide address are settings of the list.
    /// </summary>
    public class GenUrlIptvProvider : IptvProvider
    {
        protected string m_UrlTemplate = "";
        protected string m_Login = "";

        public GenUrlIptvProvider(DeviceIDWT dev, ProviderType pt)
            : base(dev, pt)
        {
        }

        protected override void SetDefault()
        {
            base.SetDefault();
            // Runs during the base constructor through SetDefault; subclasses override
            // SetGuideSource to preset the guide.
            SetGuideSource();
        }

        protected virtual void SetGuideSource()
        {
        }

        /// <summary>
        /// The list needs a login only (no password).
        /// </summary>
        public virtual bool IsOnlyLogin()
        {
            return false;
        }

        protected override string GetListUrl()
        {
            if (string.IsNullOrEmpty(m_Login))
                return "";
            return m_UrlTemplate.Replace("@login@", Uri.EscapeDataString(m_Login));
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);
            ini.WriteString(key, "Login", m_Login);
            ini.WriteString(key, "UrlTemplate", m_UrlTemplate);
        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            base.Load(ini, key);
            m_Login = ini.ReadString(key, "Login", m_Login);
            m_UrlTemplate = ini.ReadString(key, "UrlTemplate", m_UrlTemplate);
        }
    }

    /// <summary>
    /// Downloads a provider's list and imports it.
    /// </summary>
    class CustomListUpdateTask : Task
    {
        CustomListProvider m_Provider;
        EForceMode m_ForceMode;

        public CustomListUpdateTask(CustomListProvider prov, string url, EForceMode mode)
            : base(url)
        {
            m_Provider = prov;
            m_ForceMode = mode;
            m_Caption = "List " + prov.GetCaption();
            // The unique ID comes from the device, so each provider has at most one list task
            // queued or running.
            m_UniqClassID = string.Format("List{0:X8}", prov.GetDeviceID().All);
            m_FileName = API.Owner.File_GetTempFile();
        }

        public override EForceMode GetForceMode()
        {
            return m_ForceMode;
        }

        /// <summary>
        /// A URL that parses as absolute is reduced to its path, so a query does not hide the
        /// extension: "…/list.xspf?x=1" gives ".xspf". Otherwise, text that starts with "&lt;"
        /// after a BOM and whitespace is treated as XSPF, and anything else as M3U.
        /// </summary>
        public override bool TryOfflineUpdate(List<Task> newTasks, ref string ErrorOrNull)
        {
            string path = m_Url;
            Uri u;
            if (Uri.TryCreate(m_Url, UriKind.Absolute, out u))
                path = u.AbsolutePath;
            string text = m_FileName.ReadAllText();
            bool isXspf = CfgString.ToLower(Path.GetExtension(path)) == ".xspf" || (text != null && text.TrimStart('\uFEFF', ' ', '\r', '\n', '\t').StartsWith("<"));
            return m_Provider.ImportList(m_FileName, isXspf, newTasks, ref ErrorOrNull);
        }
    }

    /// <summary>
    /// Downloads a list's guide (XMLTV: plain, gzip or in a zip) into the guide store.
    /// </summary>
    class XmlTvUpdateTask : Task
    {
        DeviceID m_DevID;

        public XmlTvUpdateTask(Provider prov, string url)
            : base(url)
        {
            m_DevID = prov.GetDeviceID();
            m_Caption = "Guide " + prov.GetCaption();
            // One guide task per device can be queued or running at a time.
            m_UniqClassID = string.Format("XmlTv{0:X8}", m_DevID.All);
            m_FileName = API.Owner.File_GetTempFile();
        }

        public override bool TryOfflineUpdate(List<Task> newTasks, ref string ErrorOrNull)
        {
            PclFile guide = m_FileName;
            // A file shorter than two bytes leaves zeros here and is treated as unpacked XMLTV.
            byte[] head = new byte[2];
            using (Stream s = m_FileName.OpenExistsStreamForRead())
                s.Read(head, 0, 2);
            m_FileName.AfterCloseLastStream();
            // "PK" starts a zip archive; its content goes to a separate temp file that
            // FileFunctions.updateFile2 writes, and the downloaded file itself is left as it is.
            if (head[0] == 'P' && head[1] == 'K')
            {
                guide = API.Owner.File_GetTempFile();
                FileFunctions.updateFile2(m_FileName, guide, DateTime.Now);
            }
            // The extra temp file is deleted even when the import throws. The number of imported
            // channels is not used, so an import that matches nothing still counts as success.
            try
            {
                EPG.EpgInstance.ImportXmlTv(guide, m_DevID);
            }
            finally
            {
                if (guide != m_FileName)
                    SafeDeleteFile(guide);
            }
            return true;
        }
    }
}
