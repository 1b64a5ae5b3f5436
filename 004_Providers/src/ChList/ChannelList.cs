/*
 * Holds the channel list of one folder and keeps three kinds of files in step: the channels file,
 * the deleted-channels file, and every .tree file. The deleted-channels file holds a single tree
 * node of IDs. Load fills the list, the deleted set and the trees, and picks the first tree as
 * current. ImportChannels merges a provider's scan into the list, refreshes every tree against it,
 * and may save. Save sorts and writes the list and the deleted set, and writes the trees only when
 * asked. All file access goes through PEMain.st.BackApi and the folder object.
 */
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
        /// <summary>
        /// Channel IDs the user deleted. Imports skip these IDs, and Save writes them as one tree
        /// node.
        /// </summary>
        CDeletedChannels m_DeletedChannels = new CDeletedChannels();
        List<ChannelTree> m_Trees = new List<ChannelTree>();
        /// <summary>
        /// This is the first loaded tree, or the tree AddNewTree sets. It is null when there are no
        /// trees.
        /// </summary>
        ChannelTree m_CurrentTree;

        public List<Channel> m_Channels { get { return Channels; } }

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
            // If the back API returns null, the list ends up empty rather than failing.
            _Channels.Clear();
            if (list != null)
                _Channels.AddRange(list);
            Sort();

            bool oldFormat = false;
            TreeParams p;
            List<TreeNode> deleted = new List<TreeNode>();
            // The deleted set is reset first, so a missing or empty deleted file leaves it empty
            // instead of keeping IDs from an earlier load.
            m_DeletedChannels.FromArray(new ChannelID[0]);
            // Only the first node's IDs are read, which matches Save: it writes all deleted IDs
            // into one node.
            if (PEMain.st.BackApi.Win_ChList_LoadTree(GetFileName(DELETED_FILE), ref oldFormat, out p, deleted, null) && deleted.Count > 0)
                m_DeletedChannels.FromArray(deleted[0].m_IDs);

            m_Trees.Clear();
            foreach (string name in CurrentPath.GetShortFileNames(TREE_MASK))
            {
                ChannelTree tree = new ChannelTree();
                // FindChannel is handed to the tree to look up channels by ID in the list just
                // loaded. A tree that fails to load is left out.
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
            List<TreeNode> deleted = new List<TreeNode>();
            deleted.Add(new TreeNode() { m_Caption = "Deleted", m_IDs = m_DeletedChannels.ToArray() });
            PEMain.st.BackApi.Win_ChList_SaveTree(GetFileName(DELETED_FILE), new TreeParams(), deleted);
            if (p.bIncludeTrees)
            {
                // Null means trees are saved with no device filter. Otherwise the dictionary works
                // as a set of the device IDs to keep, so duplicates in DevIDList collapse into
                // one.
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
        /// Puts a provider's channels into the list: a channel already there is replaced but keeps
        /// what the user changed (caption, number, favourites, clicks); deleted channels stay out;
        /// the provider's channels missing from the import go (not with OnlyAddNew). A provider
        /// that has no tree yet gets one with its default parameters.
        /// </summary>
        public void ImportChannels(ImportChannelsParams p, bool save)
        {
            DeviceID dev = p.m_Provider.GetDeviceID();
            // These are the provider's channels as they were before the import, matched on the
            // full device ID. They are shown in the report dialog.
            List<Channel> old = _Channels.FindAll(c => c.m_ID.m_DevID.All == dev.All);
            if (p.m_Mode == EUpdateChannelsMode.UpdateDialog && PEMain.st.Dialogs != null)
                PEMain.st.Dialogs.ScannerReportDlg(new ProvidersEngine.MyDialogOwner(), p.m_Channels, old);
            // The set is seeded with the deleted IDs. A deleted channel therefore counts as
            // imported, and the RemoveAll below never removes it. Duplicate IDs within the import
            // are skipped by the same check.
            SortedDictionary<ChannelID, bool> imported = new SortedDictionary<ChannelID, bool>(m_DeletedChannels);
            List<Channel> added = new List<Channel>();
            foreach (Channel ch in p.m_Channels)
            {
                if (IsDeleted(ch.m_ID) || imported.ContainsKey(ch.m_ID))
                    continue;
                imported.Add(ch.m_ID, true);
                // New channels are collected here and appended only after the loop.
                int idx = FindChannelIndex(ch.m_ID);
                if (idx < 0)
                {
                    added.Add(ch);
                    continue;
                }
                if (p.m_Mode == EUpdateChannelsMode.OnlyAddNew)
                    continue;
                // The stored channel passes its user edits to the incoming one, which then takes
                // its place at the same index. For example, if was has the Caption flag set, a
                // renamed channel keeps the user's caption while its other fields come from the
                // scan.
                Channel was = _Channels[idx];
                if ((was.m_UserChangedFlags & EUserChangedFlags.Caption) != 0)
                    ch.m_Caption = was.m_Caption;
                if ((was.m_UserChangedFlags & EUserChangedFlags.Number) != 0)
                    ch.m_ChannelNumber = was.m_ChannelNumber;
                ch.m_UserChangedFlags |= was.m_UserChangedFlags;
                // Only flags inside ManualFlagsMask carry over; all other flags come from the
                // scan.
                ch.m_Flags |= was.m_Flags & EChFlags.ManualFlagsMask;
                ch.m_Favorites1_9 = was.m_Favorites1_9;
                ch.m_ChCounter = was.m_ChCounter;
                _Channels[idx] = ch;
            }
            if (p.m_Mode != EUpdateChannelsMode.OnlyAddNew)
                _Channels.RemoveAll(c => c.m_ID.m_DevID.All == dev.All && !imported.ContainsKey(c.m_ID));
            _Channels.AddRange(added);
            // The list changed through index writes, removals and appends, so its sorted state is
            // reset before it is sorted again.
            ResetSorted();
            Sort();

            ShortProviderID spid = p.m_Provider.GetShortProviderID();
            if (!m_Trees.Exists(t => t.IsOfProvider(spid)))
            {
                ChannelTree tree = new ChannelTree();
                p.m_Provider.SetDefaultChannelTreeParams(tree.Parameters);
                tree.Parameters.m_ShortProviderIDs = new ShortProviderID[] { spid };
                // Passing false keeps the current tree, unless no tree is current yet.
                AddNewTree(tree, p.m_Provider.GetCaption(), false);
            }
            // Every tree, old or new, is refreshed against the updated list.
            foreach (ChannelTree t in m_Trees)
                t.Refresh(this);
            g_Log.WriteLine(string.Format("Import {0}: {1} channels", p.m_Provider.GetCaption(), p.m_Channels.Count));
            if (save)
                Save(SaveParameters.SaveAllWithoutExt());
        }

        /// <summary>
        /// The tree of a renamed provider takes its new caption.
        /// </summary>
        public void OnProviderRename(Providers.Provider prov)
        {
            ShortProviderID spid = prov.GetShortProviderID();
            foreach (ChannelTree t in m_Trees)
            {
                if (t.IsOfProvider(spid))
                    t.SetTreeCaption(prov.GetCaption());
            }
        }

        public bool IsDeleted(ChannelID id)
        {
            return m_DeletedChannels.IsDeleted(id);
        }

        public ChannelTree GetCurrentTree()
        {
            return m_CurrentTree;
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
            // Trees and the current tree are dropped as well, so Load must run again before the
            // list is used.
            base.Unload();
            m_Trees.Clear();
            m_CurrentTree = null;
        }
    }
}
