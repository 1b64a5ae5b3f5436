using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using BaseTypes;
using ProvidersEngine;
using ChList.BasicForms;

namespace ChList
{
  /// <summary>
  /// Tree of the channels with the most clicks, capped at m_Settings.m_Count entries and at
  /// m_Settings.m_MinClicks clicks per channel, saved to its own file.
  /// </summary>
  public class MostPoularTreeView : ChannelTree
  {
    ChListOptions.MostPopularSettings m_Settings;
    public static string FILE_NAME = "MostPopular.tree";
    public MostPoularTreeView()
    {
      m_Settings = ChListOptions._m.m_MostPopularSettings;
      m_Parameters = new ChannelsTreeFormat.TreeParams();
      m_Parameters.m_bLocalNumber = true;
      m_Parameters.m_SortType = ChannelsTreeFormat.ESortType.MostPopular;
      m_Parameters.m_FileName = FILE_NAME;
      // Also stored under m_NameForSave so the MostPopular parameters can be opened from this
      // file name.
      m_NameForSave = m_Parameters.m_FileName; // For compatibility, to be able open the File for MostPopular parameters
      UpdateSettings();
    }
    public override String GetTreeCaption()
    {
      return ChList.Helpers.PredefindedTreeCaptions._m.GetMostPopularCaption();
    }
    public override void SetTreeCaption(String s)
    {
      ChList.Helpers.PredefindedTreeCaptions._m.SetMostPopularCaption(s);
    }
    public void UpdateSettings()
    {
      m_Parameters.m_SortType = m_Settings.m_SortType;
      m_Parameters.m_bCompactStyle = m_Settings.m_bCompactStyle;
      m_Parameters.m_ChannelNumberMode = m_Settings.m_NumbersStyle;
    }

    /// <summary>
    /// Rebuilds the list from the global channel list, keeping at most m_Count channels with at
    /// least m_MinClicks clicks, ordered by click count from high to low.
    /// </summary>
    public void TotalRecreate2()
    {
      List<Channel> global_channels = ChannelList._m.GetSubChannelListProc(ChannelsTreeFormat.ESubListType.GLOBAL_LIST, null, null);
      List<Channel> selected_list = new List<Channel>();
      int min_clicks = m_Settings.m_MinClicks;
      for (int i = 0; i < global_channels.Count; i++)
      {
        Channel ch = global_channels[i];
        if (ch.m_ChCounter >= min_clicks)
        {
          int inr = -1;
          // Finds the first entry with fewer clicks than ch; channels with equal counts keep their
          // global-list order.
          for (int k = 0; inr == -1 && k < selected_list.Count; k++)
          {
            if (selected_list[k].m_ChCounter < ch.m_ChCounter)
              inr = k;
          }
          if (inr < 0)
          {
            // A channel with fewer clicks than every entry is only appended while there is room.
            if (selected_list.Count < m_Settings.m_Count)
              selected_list.Add(ch);
          }
          else
          {
            selected_list.Insert(inr, ch);
            // With m_Count 3 and the list full, inserting a fourth drops the last entry, and later
            // channels must have at least the clicks of the new last entry.
            if (selected_list.Count > m_Settings.m_Count)
            {
              selected_list.RemoveAt(m_Settings.m_Count);
              min_clicks = selected_list[m_Settings.m_Count - 1].m_ChCounter;
            }
          }
        }
      }
      Nodes.Clear();
      for (int i = 0; i < selected_list.Count; i ++)
      {
        Nodes.Add(new Node(selected_list[i], null));
      }
      // Reorders by the tree's own comparison, which may differ from the click order used to pick
      // the channels.
      SortNodes(Nodes);
      IUIChannelTree ui_tree = ChannelList._m.GetUiChannelTreeIfCurrent(this);
      if (ui_tree != null)
        ui_tree.TotalRecreate();
    }

    public static bool IsMostPopularChannelsPressent(List<Channel> global_channels)
    {
      for (int i = 0; i < global_channels.Count; i++)
        if (global_channels[i].m_ChCounter >= ChListOptions._m.m_MostPopularSettings.m_MinClicks)
          return true;
      return false;
    }
    // This function is called from channel list, just after tree to play has changed.
    // It verifies if number of clicks of clicked channel is enough and if so adds it to the MostPopularTreeView tree (if needed)
    // Also it updates sorting order of MostPopularTreeView tree, if new item was added or position of the chaannel is changed
    void AfterChannelClick(Channel clicked_channel)
    {
      if (clicked_channel == null)
        return;
      if (clicked_channel.m_ChCounter < m_Settings.m_MinClicks)
        return;
      int index = -1;
      for (int i = 0; index < 0 && i < this.Nodes.Count; i ++)
        if (this.Nodes[i].Type == Node.EType.Channel && clicked_channel == this.Nodes[i].Channel)
          index = i;
      Node node_to_insert = null;
      if (index == -1)
      {
        if (this.Nodes.Count < m_Settings.m_Count)
          node_to_insert = new Node(clicked_channel, null);
        else
        {
          // The tree is full: the channel takes the place of the entry with the fewest clicks,
          // when it has more.
          int lowest = -1;
          for (int i = 0; i < this.Nodes.Count; i++)
            if (this.Nodes[i].Type == Node.EType.Channel && (lowest < 0 || this.Nodes[i].Channel.m_ChCounter < this.Nodes[lowest].Channel.m_ChCounter))
              lowest = i;
          if (lowest >= 0 && this.Nodes[lowest].Channel.m_ChCounter < clicked_channel.m_ChCounter)
          {
            this.Nodes.RemoveAt(lowest);
            node_to_insert = new Node(clicked_channel, null);
          }
        }
      }
      else // Channel already is present
      {
        node_to_insert = this.Nodes[index];
      }
      if (node_to_insert != null)
      {
        // The node goes before the first node that compares greater than it, or at the end if none
        // does.
        int new_index = this.Nodes.Count;
        for (int i = 0; i < this.Nodes.Count; i++)
          if (Compare(Nodes[i], node_to_insert) > 0)
          {
            new_index = i;
            break;
          }
        if (new_index != index) // Position in the list should change
        {
          IUIChannelTree ui_tree = ChannelList._m.GetUiChannelTreeIfCurrent(this);
          if (ui_tree != null)
            ui_tree.BeginUpdate();
          if (index >= 0)
          {
            Nodes.RemoveAt(index);
            // Removing the old entry shifts later positions down by one, so a target after it must
            // move back one.
            if (index < new_index)
              new_index --;
          }
          // Inserting with no other change means the tree is saved only when the order or
          // membership changed.
          Nodes.Insert(new_index, node_to_insert);
          if (ui_tree != null)
            ui_tree.EndUpdate();
          // save tree to file
          Save(null);
        }
      }
    }
    public override void Save(SortedDictionary<uint, bool> mapDevIDListOrNull)
    { 
      base.Save(mapDevIDListOrNull);
    }
    public override EListCaps GetCaps(Node n, bool isMask, int selectedNodesCount)
    {
      // Removes a fixed set of capability flags from those the base tree allows.
      return base.GetCaps(n, isMask, selectedNodesCount) & ~(EListCaps)0x536C0;
    }

    // Creates the most popular channels tree if it is enabled, otherwise deletes it.
    public static void RefreshMostPopularListState()
    {
      if (ChListOptions._m.m_bShowMostPopularChannels == true)
        CreateMostPopularListIfNeed();
      else
        ChannelList._m.DeleteTree(InfoFunctions.GetMostPopularList());
    }
    // Tryes to create most Popular Tree, if it is not yet created.
    // makes some checks, returns true if new tree was created
    public static bool CreateMostPopularListIfNeed()
    {
      if (!ChListOptions._m.m_bShowMostPopularChannels)
        return false;
      if (InfoFunctions.GetMostPopularList() != null)
        return false;
      if (!IsMostPopularChannelsPressent(ChannelList._m.GetSubChannelListProc(ChannelsTreeFormat.ESubListType.GLOBAL_LIST, null, null)))
        return false;
      // If we are here, we must create the tree and add to the list of trees
      MostPoularTreeView tree = new MostPoularTreeView();
      // The tree must be registered before TotalRecreate2, which only refreshes the UI when the
      // tree is the current one.
      ChannelList._m.AddNewTree(tree, PEMain.st.GetString(ProvidersEngine.EStrings.ChannelListCaption_MostPopular), false);
      tree.TotalRecreate2();
      SaveParameters pars = new SaveParameters();
      ChannelList._m.Save(pars);
      return true;
    }

    public static void stAfterChannelClick(Channel ch)
    {
      if (!ChListOptions._m.m_bShowMostPopularChannels)
        return; // most popular channel is disabled
      // No tracking when g_bIsNotSameOS is set.
      if (PEMain.st.g_bIsNotSameOS)
        return;
      MostPoularTreeView tree = InfoFunctions.GetMostPopularList();
      if (tree == null)
      {
        // Without a tree, this click may be what makes one, so the state is refreshed instead of
        // updating.
        RefreshMostPopularListState();
        return;
      }
      tree.AfterChannelClick(ch);
    }
  }
}
