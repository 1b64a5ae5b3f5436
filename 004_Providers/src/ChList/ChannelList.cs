using System.Collections.Generic;
using BaseTypes;
using BaseTypes.ChannelsTreeFormat;
using ChList.Storage;
using NoPCL;

namespace ChList
{
    /// <summary>
    /// The program's channel list: Channels.dat, the deleted channels and the .tree files of one
    /// channels folder. The files are read and written through the program's back API.
    /// </summary>
    public class ChannelList : ChannelsStorage
    {
        public static ChannelList _m;
        public static Tools.LogFile g_Log = new Tools.LogFile(null, null, false);

        const string CHANNELS_FILE = "Channels.dat";
        const string DELETED_FILE = "DeletedChannels.dat";
        const string TREE_MASK = "*.tree";

        public PclFolder CurrentPath;
        CDeletedChannels m_DeletedChannels = new CDeletedChannels();
        List<ChannelTree> m_Trees = new List<ChannelTree>();
        ChannelTree m_CurrentTree;
        /// <summary>
        /// True while the records in Channels.dat stand in the order of the list, so one record
        /// can be rewritten in place.
        /// </summary>
        bool m_bFileInListOrder;

        public List<Channel> m_Channels { get { return Channels; } }

        public static PclFolder GetDefaultChannelsPath()
        {
            return GetDefaultChannelsPath2(PEMain.st.InitParameters.ApplicationDataPath);
        }

        public static PclFolder GetDefaultChannelsPath2(PclFolder appDataPath)
        {
            return appDataPath.OpenOrCreateFolder("Channels");
        }

        public ChannelList(PclFolder channelsPath)
        {
            CurrentPath = channelsPath;
        }

        string GetFileName(string shortName)
        {
            return CurrentPath.OpenFileInfo(shortName).GetLongFileName();
        }

        public void Load()
        {
            bool requestSort = false;
            List<Channel> list = PEMain.st.BackApi.Win_ChList_Load2(GetFileName(CHANNELS_FILE), null, ref requestSort);
            _Channels.Clear();
            if (list != null)
                _Channels.AddRange(list);
            m_bFileInListOrder = true;
            for (int i = 1; i < _Channels.Count && m_bFileInListOrder; i++)
                m_bFileInListOrder = CompareChannelsByID(_Channels[i - 1], _Channels[i]) <= 0;
            Sort();

            bool oldFormat = false;
            TreeParams p;
            List<TreeNode> deleted = new List<TreeNode>();
            m_DeletedChannels.FromArray(new ChannelID[0]);
            if (PEMain.st.BackApi.Win_ChList_LoadTree(GetFileName(DELETED_FILE), ref oldFormat, out p, deleted, null) && deleted.Count > 0)
                m_DeletedChannels.FromArray(deleted[0].m_IDs);

            m_Trees.Clear();
            foreach (string name in CurrentPath.GetShortFileNames(TREE_MASK))
            {
                ChannelTree tree = new ChannelTree();
                if (tree.Load(CurrentPath.OpenFileInfo(name), FindChannel))
                    m_Trees.Add(tree);
            }
            m_CurrentTree = m_Trees.Count > 0 ? m_Trees[0] : null;
            g_Log.WriteLine(string.Format("Loaded {0} channels, {1} trees", _Channels.Count, m_Trees.Count));
        }

        public void Save(SaveParameters p)
        {
            Sort();
            PEMain.st.BackApi.Win_ChList_SaveChannelList2(GetFileName(CHANNELS_FILE), _Channels, null);
            m_bFileInListOrder = true;
            List<TreeNode> deleted = new List<TreeNode>();
            deleted.Add(new TreeNode() { m_Caption = "Deleted", m_IDs = m_DeletedChannels.ToArray() });
            PEMain.st.BackApi.Win_ChList_SaveTree(GetFileName(DELETED_FILE), new TreeParams(), deleted);
            if (p.bIncludeTrees)
            {
                SortedDictionary<uint, bool> devs = null;
                if (p.DevIDList != null)
                {
                    devs = new SortedDictionary<uint, bool>();
                    foreach (uint d in p.DevIDList)
                        devs[d] = true;
                }
                foreach (ChannelTree t in m_Trees)
                    t.Save(devs);
            }
            g_Log.WriteLine("Saved " + _Channels.Count + " channels");
        }

        /// <summary>
        /// Puts the changed channel in place of the one with oldID and writes only its record when
        /// it keeps its place in the file; otherwise the whole list is saved if fullSaveIfNeed.
        /// </summary>
        public bool TryQuickChannelSave(Channel ch, ChannelID oldID, bool fullSaveIfNeed)
        {
            int idx = FindChannelIndex(oldID);
            if (idx < 0)
                return false;
            bool samePlace = IsSamePlaceOfNewChannelsID(idx, ch.m_ID);
            _Channels[idx] = ch;
            if (!samePlace)
            {
                ResetSorted();
                m_bFileInListOrder = false;
            }
            else if (m_bFileInListOrder && PEMain.st.BackApi.Win_ChList_QuickSaveChannelUnsafe2(GetFileName(CHANNELS_FILE), ch, idx))
                return true;
            if (!fullSaveIfNeed)
                return false;
            Save(SaveParameters.SaveAllWithoutExt());
            return true;
        }

        public bool IsDeleted(ChannelID id)
        {
            return m_DeletedChannels.IsDeleted(id);
        }

        public ChannelTree GetCurrentTree()
        {
            return m_CurrentTree;
        }

        public List<ChannelTree> GetTreesList()
        {
            return m_Trees;
        }

        /// <summary>
        /// Adds a tree built from the list; it is saved with the list.
        /// </summary>
        public void AddNewTree(ChannelTree tree, string caption, bool setCurrent)
        {
            tree.SetTreeCaption(caption);
            if (string.IsNullOrEmpty(tree.GetNameForSave()))
                tree.SetNameForSave(string.Join("_", caption.Split(System.IO.Path.GetInvalidFileNameChars())) + ".tree");
            tree.Build(_Channels);
            m_Trees.Add(tree);
            if (setCurrent || m_CurrentTree == null)
                m_CurrentTree = tree;
        }

        public override void Unload()
        {
            base.Unload();
            m_Trees.Clear();
            m_CurrentTree = null;
        }
    }
}
