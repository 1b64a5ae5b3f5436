using System;
using System.Collections;
using System.Collections.Generic;
using BaseTypes;
using BaseTypes.ChannelsTreeFormat;
using NoPCL;

namespace ChList
{
  /// <summary>
  /// A view of the channel list: the channels its parameters select, grouped into folders by
  /// EGroupType and sorted by ESortType. Saved as a .tree file in the channels folder.
  /// </summary>
  public class ChannelTree : IEnumerable<Node>
  {
    protected TreeParams m_Parameters = new TreeParams() { m_bTV = true, m_bRadio = true, m_bOther = true, m_GroupType = EGroupType.None };
    /// <summary>
    /// The short file name the tree is saved under.
    /// </summary>
    protected string m_NameForSave;
    public NodesCollection Nodes = new NodesCollection();

    public ChannelTree()
    {
    }

    public TreeParams Parameters { get { return m_Parameters; } }

    public virtual void SetTreeCaption(string caption)
    {
      m_Parameters.m_Caption = caption;
    }

    /// <summary>
    /// Rebuilds the nodes from the given channels (in their order) as the parameters say.
    /// </summary>
    public void Build(IEnumerable<Channel> channels)
    {
      NodesCollection root = new NodesCollection();
      Dictionary<string, Node> folders = new Dictionary<string, Node>();
      foreach (Channel ch in channels)
      {
        if (!IsInTree(ch))
          continue;
        Node n = new Node(ch, ch);
        string group = GetGroupName(ch);
        if (group == null)
        {
          root.Add(n);
          continue;
        }
        Node f;
        if (!folders.TryGetValue(group, out f))
        {
          f = new Node(group);
          folders.Add(group, f);
          root.Add(f);
        }
        f.Nodes.Add(n);
      }
      SortNodes(root);
      Nodes = root;
    }

    bool IsInTree(Channel ch)
    {
      switch (ch.GetChannelType())
      {
        case EChannelType.Tv: if (!m_Parameters.m_bTV) return false; break;
        case EChannelType.Radio: if (!m_Parameters.m_bRadio) return false; break;
        default: if (!m_Parameters.m_bOther) return false; break;
      }
      if (m_Parameters.m_ShortProviderIDs == null || m_Parameters.m_ShortProviderIDs.Length == 0)
        return true;
      foreach (ShortProviderID id in m_Parameters.m_ShortProviderIDs)
      {
        if (id.IsSameProviderID(ch))
          return true;
      }
      return false;
    }

    /// <summary>
    /// The folder of a channel, or null for the root.
    /// </summary>
    string GetGroupName(Channel ch)
    {
      string s;
      switch (m_Parameters.m_GroupType)
      {
        case EGroupType.SatName:
          if (ch.m_TunerType != ETunerTypes.DVB_S)
            return m_Parameters.m_bIsPossibleChannelsInRootInGroupMode ? null : ch.m_TunerType.ToString();
          int pos = (short)ch.m_ID.Position;
          return string.Format("{0}.{1}{2}", Math.Abs(pos) / 10, Math.Abs(pos) % 10, pos < 0 ? "W" : "E");
        case EGroupType.NetworkName:
          s = ch.m_NetworkName;
          break;
        case EGroupType.ProviderName:
          s = ch.m_ProviderName;
          break;
        case EGroupType.Tramsponder:
          s = string.Format("{0} {1}", ch.m_Frequency, ch.m_IsVertPol ? "V" : "H");
          break;
        default:
          return null;
      }
      if (string.IsNullOrEmpty(s))
        return m_Parameters.m_bIsPossibleChannelsInRootInGroupMode ? null : "";
      return s;
    }

    public void SortNodes(NodesCollection nodes)
    {
      if (m_Parameters.m_SortType != ESortType.raw)
      {
        // A stable sort: equal nodes keep the order of the list.
        List<Node> sorted = new List<Node>(nodes);
        for (int i = 1; i < sorted.Count; i++)
        {
          Node n = sorted[i];
          int j = i - 1;
          while (j >= 0 && Compare(sorted[j], n) > 0)
          {
            sorted[j + 1] = sorted[j];
            j--;
          }
          sorted[j + 1] = n;
        }
        nodes.Clear();
        nodes.AddRange(sorted);
      }
      foreach (Node n in nodes)
      {
        if (n.Type == Node.EType.Folder)
          SortNodes(n.Nodes);
      }
    }

    /// <summary>
    /// Folders come before channels and are sorted by caption; channels as ESortType says.
    /// </summary>
    public int Compare(Node n1, Node n2)
    {
      if (n1.Type != n2.Type)
        return n1.Type == Node.EType.Folder ? -1 : 1;
      if (n1.Type == Node.EType.Folder)
        return string.Compare(n1.Caption, n2.Caption, StringComparison.CurrentCultureIgnoreCase);
      Channel c1 = n1.Channel, c2 = n2.Channel;
      switch (m_Parameters.m_SortType)
      {
        case ESortType.BY_CHANNEL_NAME:
          return string.Compare(c1.m_Caption, c2.m_Caption, StringComparison.CurrentCultureIgnoreCase);
        case ESortType.ByPosition:
          int r = c1.m_ChannelNumber.CompareTo(c2.m_ChannelNumber);
          return r != 0 ? r : c1.m_IndexInSourceList.CompareTo(c2.m_IndexInSourceList);
        case ESortType.MostPopular:
          return c2.m_ChCounter.CompareTo(c1.m_ChCounter);
      }
      return 0;
    }

    /// <summary>
    /// The channels of the tree, depth first.
    /// </summary>
    public IEnumerator<Node> GetEnumerator()
    {
      Stack<IEnumerator<Node>> stack = new Stack<IEnumerator<Node>>();
      stack.Push(Nodes.GetEnumerator());
      while (stack.Count > 0)
      {
        if (!stack.Peek().MoveNext())
        {
          stack.Pop();
          continue;
        }
        Node n = stack.Peek().Current;
        if (n.Type == Node.EType.Folder)
          stack.Push(n.Nodes.GetEnumerator());
        else
          yield return n;
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <summary>
    /// Writes the parameters and the channels in tree order; devIdsOrNull keeps only the channels
    /// of those devices.
    /// </summary>
    public virtual void Save(SortedDictionary<uint, bool> devIdsOrNull)
    {
      List<TreeNode> list = new List<TreeNode>();
      foreach (Node n in this)
      {
        if (devIdsOrNull == null || devIdsOrNull.ContainsKey(n.Channel.m_ID.m_DevID.All))
          list.Add(new TreeNode() { m_Caption = n.Channel.m_Caption, m_IDs = new ChannelID[] { n.Channel.m_ID } });
      }
      m_Parameters.m_FileName = m_NameForSave;
      PEMain.st.BackApi.Win_ChList_SaveTree(ChannelList._m.CurrentPath.OpenFileInfo(m_NameForSave).GetLongFileName(), m_Parameters, list);
    }

    /// <summary>
    /// Reads a .tree file; the channels it names are taken from the list, in the file's order.
    /// </summary>
    internal bool Load(PclFile file, SortedChannelListFinder list)
    {
      bool oldFormat = false;
      TreeParams p;
      List<TreeNode> nodes = new List<TreeNode>();
      if (!PEMain.st.BackApi.Win_ChList_LoadTree(file.GetLongFileName(), ref oldFormat, out p, nodes, null))
        return false;
      m_Parameters = p;
      m_NameForSave = file.GetShortFileName2();
      List<Channel> channels = new List<Channel>();
      foreach (TreeNode tn in nodes)
      {
        if (tn.m_IDs == null)
          continue;
        foreach (ChannelID id in tn.m_IDs)
        {
          Channel ch = list(id);
          if (ch != null)
            channels.Add(ch);
        }
      }
      Build(channels);
      return true;
    }

    internal delegate Channel SortedChannelListFinder(ChannelID id);

    /// <summary>
    /// True for the tree of one provider's channels.
    /// </summary>
    internal bool IsOfProvider(ShortProviderID id)
    {
      return m_Parameters.m_ShortProviderIDs != null && Array.Exists(m_Parameters.m_ShortProviderIDs, s => s.IsSameProviderID(id));
    }

    /// <summary>
    /// After the list changed: a provider's tree takes all its channels again; another tree keeps
    /// its channels, now taken from the list.
    /// </summary>
    internal void Refresh(ChannelList list)
    {
      if (m_Parameters.m_ShortProviderIDs != null && m_Parameters.m_ShortProviderIDs.Length > 0)
      {
        Build(list.m_Channels);
        return;
      }
      List<Channel> channels = new List<Channel>();
      foreach (Node n in this)
      {
        Channel ch = list.FindChannel(n.Channel.m_ID);
        if (ch != null)
          channels.Add(ch);
      }
      Build(channels);
    }

    internal void SetNameForSave(string name)
    {
      m_NameForSave = name;
    }

    internal string GetNameForSave()
    {
      return m_NameForSave;
    }
  }
}
