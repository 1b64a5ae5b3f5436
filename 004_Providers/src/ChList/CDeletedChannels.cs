/*
 * Keeps the IDs of deleted channels in a list sorted by ChannelID.CompareIDes, with the class
 * serving as its own comparer. IsDeleted and the undelete methods depend on that order because
 * they look IDs up with BinarySearch. Delete and FromArray add IDs, while ToArray and Assign copy
 * the contents out or in.
 */
using System;
using System.Collections.Generic;

using BaseTypes;
namespace ChList
{
  internal class CDeletedChannels : IComparer<ChannelID>
  {
    List<ChannelID> m_DeletedChannels = new List<ChannelID>();
    private void Sort()
    {
      m_DeletedChannels.Sort(this);
    }
    public void Assign(CDeletedChannels sr)
    {
      m_DeletedChannels.Clear();
      // The copy takes on sr's order, which stays sorted because every method that changes the
      // list keeps it sorted.
      m_DeletedChannels.AddRange(sr.ToArray());
    }
    public int Compare(ChannelID ch1, ChannelID ch2)
    {
      return ch1.CompareIDes(ch2);
    }
    public Boolean IsDeleted(ChannelID id)
    {
      // A non-negative result means the ID was found; this is only correct while the list is
      // sorted by this same comparer.
      return m_DeletedChannels.BinarySearch(id, this) >= 0;
    }
    public Boolean UndeleteChannel(Channel ch)
    {
      int inr = m_DeletedChannels.BinarySearch(ch.m_ID, this);
      if (inr >= 0)
        m_DeletedChannels.RemoveAt(inr);
      return inr >= 0;
    }
    public Boolean Undelete(List<Node> selected_list)
    {
      // Becomes true if at least one selected channel was actually removed from the deleted list.
      Boolean bDone = false;
      foreach (Node n in selected_list)
      {
        // Undelete only channels, not folders
        if (n.Type == Node.EType.Channel)
          bDone |= UndeleteChannel(n.Channel);
      }
      return bDone;
    }
    public Boolean Undelete(List<Channel> selected_list)
    {
      Boolean bDone = false;
      foreach (Channel ch in selected_list)
        bDone |= UndeleteChannel(ch);
      return bDone;
    }
    /// <summary>
    /// Duplicates are skipped; each new ID is inserted at its place, so the list stays sorted for
    /// BinarySearch during the loop.
    /// </summary>
    public void Delete(List<ChannelID> id_list)
    {
      Boolean bAdded = false;
      foreach (ChannelID id in id_list)
      {
        int inr = m_DeletedChannels.BinarySearch(id, this);
        if (inr < 0)
        {
          // For a missing ID, BinarySearch returns the complement of its insertion point, so -3
          // becomes index 2.
          m_DeletedChannels.Insert(~inr, id);
          bAdded = true;
        }
      }
      if (bAdded)
        Sort();
    }
    public ChannelID[] ToArray()
    {
      return m_DeletedChannels.ToArray();
    }
    public void FromArray(ChannelID[] id_list)
    {
      m_DeletedChannels.Clear();
      m_DeletedChannels.AddRange(id_list);
      // The incoming array may be unsorted, so it is sorted here before BinarySearch relies on it.
      Sort();
    }
  }
}
