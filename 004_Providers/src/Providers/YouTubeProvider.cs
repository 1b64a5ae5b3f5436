/*
 * Serves YouTube channels for one mode and search line. UpdateParams stores both values, then runs
 * ScanOrUpdate to queue download tasks through YouTubeXmlDownloaderTask. If tasks were produced it
 * hands them to the task manager; otherwise it imports an empty channel list for this provider.
 * Afterwards it saves the whole sources tree. Save and Load persist buffering, default bandwidth,
 * mode and search line under the given key.
 */
using System.Collections.Generic;
using BaseTypes;
using BaseTypes.ChannelsTreeFormat;
using ProvidersEngine;
using Utils;

namespace Providers
{
    public class YouTubeProvider : Provider
    {

        /// <summary>
        /// These values are written to the config as integers under "Mode", so renumbering them
        /// changes how saved settings load.
        /// </summary>
        public enum EMode
        {
            Search = 0,
            most_recent = 1,
            most_viewed = 2,
            top_rated = 3,
            top_favorites = 4,
            most_linked = 5
        }

        /// <summary>
        /// The same caption is shown to the user and used by IsItYouTubeChannelTree to recognise a
        /// YouTube tree.
        /// </summary>
        static string LIST_CAPTION = "YouTube";
        EMode m_Mode;


        public YouTubeProvider(DeviceIDWT dev, ProviderType pt)
            :base(dev,pt)
        {
            SetDefault();
        }

        public EMode Mode
        {
            get { return m_Mode; }
        }

        public override AvailableFunctions GetAvailableFunctions()
        {
            return AvailableFunctions.SubChannels;
        }

        public override string GetCaption() { return LIST_CAPTION; }

        string m_SearchLine = "";
        /// <summary>
        /// The dialog parent and forscan arguments are not used, and the result is true in every
        /// case.
        /// </summary>
        public override bool ScanOrUpdate(ProvidersEngine.MyDialogOwner parent, List<JalmeTec.Task> tasks, bool forscan)
        {
            YouTube.YouTubeXmlDownloaderTask.UpdateList(m_Mode, m_SearchLine, this, tasks);
            return true;

        }

        public void UpdateParams(EMode mode, string line)
        {
            m_SearchLine = line;
            m_Mode = mode;

            var lNewT = new List<JalmeTec.Task>();
            ScanOrUpdate(null, lNewT, false);

            // With no tasks queued, an empty import is sent in UpdateWithoutDialog mode for this
            // provider instead.
            if (lNewT.Count > 0)
                JalmeTec.TaskManager._m.AddTasks(lNewT);
            else
            {
                ChList.ChannelList._m.ImportChannels(new ChList.ImportChannelsParams(new List<Channel>(), this, ChList.EUpdateChannelsMode.UpdateWithoutDialog), true);
            }

            // Saving the whole tree runs Save on this provider, which stores the new mode and
            // search line.
            SaveOptions();
        }

        public override void SetDefaultChannelTreeParams(TreeParams p)
        {
            base.SetDefaultChannelTreeParams(p);
            p.m_bCompactStyle = false;
            p.m_GroupType = EGroupType.ON_ONLY_SORT_FIELD_CHANGE;
            p.m_SortType = ESortType.BY_CHANNEL_NAME;
            p.m_ChannelNumberMode = EChannelNumberMode.AS_ADDRESIAL;
        }

        public override void ShowDialog(MyDialogOwner owner, DialogResultAction result_action)
        {
            PEMain.st.Dialogs.InternetTVOptionsDlg(owner, this, Devices.NetProviders.g_YouTube.m_BaseDeviceID.m_ID, result_action);
        }

        public override EChannelPropertesDlgType GetChannelPropertiesDlgType()
        {
            return EChannelPropertesDlgType.InternetTV;
        }

        public void SetDefaultBandwith(EBandwidthAlias al)
        {
            ProviderParams.m_DefaultBandwith = al;
            SaveOptions();
        }

        string m_SaveKey = "empty";
        internal override void Save(ProvidersEngine.ProvidersConfigFile ini, string key)
        {
            if (ini == null) return;
            m_SaveKey = key;
            base.Save(ini, key);
            ini.WriteInt(key, "BufferingSizeInMS", ProviderParams.m_BufferingInMs);
            ini.WriteInt(key, "DefaultBandwith", (int)ProviderParams.m_DefaultBandwith);
            ini.WriteInt(key, "Mode", (int)m_Mode);
            ini.WriteString(key, "SearchLine", m_SearchLine);
        }

        void SaveOptions()
        {
            TvSourcesManager._m.SaveTree(null, null);
        }

        /// <summary>
        /// SetDefault runs first, so any missing key falls back to the built-in default rather than
        /// to earlier in-memory values. Unlike Save, the base class is loaded after this class's
        /// own fields.
        /// </summary>
        internal override void Load(ProvidersEngine.ProvidersConfigFile ini, string key)
        {
            if (ini == null) return;
            m_SaveKey = key;
            SetDefault();
            ProviderParams.m_BufferingInMs = ini.ReadInt(key, "BufferingSizeInMS", ProviderParams.m_BufferingInMs);
            ProviderParams.m_DefaultBandwith = (EBandwidthAlias)ini.ReadInt(key, "DefaultBandwith", (int)ProviderParams.m_DefaultBandwith);
            m_Mode = (EMode)ini.ReadInt(key, "Mode", (int)m_Mode);
            m_SearchLine = ini.ReadString(key, "SearchLine", m_SearchLine);
            base.Load(ini, key);
        }

        void SetDefault()
        {
            // 3000 ms of buffering.
            ProviderParams.m_BufferingInMs = 1000 * 3;
            ProviderParams.m_DefaultBandwith = EBandwidthAlias.Mbit_35;
            m_Mode = EMode.most_viewed;
            m_SearchLine = "";
        }

        public static bool IsItYouTubeChannelTree(ChList.ChannelTree tree)
        {
            // A null tree gives false. Otherwise any tree whose caption equals "YouTube" counts,
            // whatever provider built it.
            if (tree == null) return false; 
            return tree.GetTreeCaption() == YouTubeProvider.LIST_CAPTION;
        }
    }
}
