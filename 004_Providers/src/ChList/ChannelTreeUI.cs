/*
 * Looks up the channel trees of ChannelList._m by exact runtime type, and keeps an undo/redo
 * history for one tree as full copies of it. Callers bracket each edit with BeforeChanges and
 * AfterChanges. Undo and Redo copy a stored snapshot back into the owner tree and rebuild its UI
 * if that tree is the one shown.
 */
using System;
using System.Collections.Generic;
using BaseTypes;

namespace ChList
{
   public partial class InfoFunctions
   {
      public static PlaylistTreeView GetPlayList()
      {
         foreach (ChannelTree t in ChannelList._m.GetTreesList())
         {
            // Compares exact types, so a subclass instance is not returned. The first match wins,
            // and null means no such tree.
            if (t.GetType() == typeof(PlaylistTreeView))
               return t as PlaylistTreeView;
         }
         return null;
      }

      public static RecordedTreeView GetRecordedList()
      {
         foreach (ChannelTree t in ChannelList._m.GetTreesList())
         {
            if (t.GetType() == typeof(RecordedTreeView))
               return t as RecordedTreeView;
         }
         return null;
      }

      public static List<FavoritesTreeView> GetFavoritesTreeView()
      {
         List<FavoritesTreeView> res = new List<FavoritesTreeView>();
         // Every exact-type match is collected. With none, the result is an empty list, not null.
         foreach (ChannelTree t in ChannelList._m.GetTreesList())
         {
            if (t.GetType() == typeof(FavoritesTreeView))
               res.Add(t as FavoritesTreeView);
         }
         return res;
      }

      public static MostPoularTreeView GetMostPopularList()
      {
         foreach (ChannelTree t in ChannelList._m.GetTreesList())
         {
            if (t.GetType() == typeof(MostPoularTreeView))
               return t as MostPoularTreeView;
         }
         return null;
      }
   }

   public class ChannelTreeChangesHisotry
   {
      private ChannelTree m_Owner = null;
      private List<ChangesStep> m_History = new List<ChangesStep>();
      /// <summary>
      /// -1 means the live tree is not a stored step. Otherwise it is the index of the step last
      /// restored by Undo or Redo.
      /// </summary>
      private int m_HistorCursor = -1;

      public ChannelTreeChangesHisotry(ChannelTree owner)
      {
         m_Owner = owner;
      }

      internal void BeforeChanges()
      {
         ChangesStep step = new ChangesStep(m_Owner);
         if (m_HistorCursor >= 0)
         {
            // After an undo, the step at the cursor and every later one are dropped, so a new edit
            // ends any redo. The new snapshot stands for the current state.
            m_History.RemoveRange(m_HistorCursor, m_History.Count - m_HistorCursor);
            m_HistorCursor = -1;
         }
         m_History.Add(step);
      }

      internal void AfterChanges(bool changes_result)
      {
         // A failed edit left the tree unchanged, so its step is removed and Undo won't restore an
         // identical state.
         if (!changes_result && m_History.Count > 0)
            m_History.RemoveAt(m_History.Count - 1);
      }

      public bool IsPossibleUndo()
      {
         return (m_HistorCursor == -1 || m_HistorCursor > 0) && m_History.Count > 0;
      }

      public bool Undo()
      {
         if (!IsPossibleUndo())
            return false;
         if (m_HistorCursor == -1)
         {
            // The live state is saved so Redo can come back to it. For example, steps [A,B] with
            // live C become [A,B,C] with cursor 1, and B is restored. A second Undo moves to
            // cursor 0 and A, after which IsPossibleUndo is false.
            m_History.Add(new ChangesStep(m_Owner));
            m_HistorCursor = m_History.Count - 2;
         }
         else
            m_HistorCursor--;
         m_History[m_HistorCursor].RestoreTree(m_Owner);
         return true;
      }

      public bool IsPossibleRedo()
      {
         return m_HistorCursor >= 0 && m_HistorCursor + 1 < m_History.Count;
      }

      public bool Redo()
      {
         if (!IsPossibleRedo())
            return false;
         m_HistorCursor++;
         m_History[m_HistorCursor].RestoreTree(m_Owner);
         return true;
      }

      private class ChangesStep
      {
         ChannelTree m_Tree;
         public ChangesStep(ChannelTree tree)
         {
            // The snapshot is a separate tree, so later edits of the owner leave it unchanged.
            m_Tree = new ChannelTree();
            m_Tree.CopyFrom(tree);
         }

         internal void RestoreTree(ChannelTree tree)
         {
            tree.CopyFrom(m_Tree);
            // Only a tree currently shown in the UI is rebuilt.
            IUIChannelTree iTree = ChannelList._m.GetUiChannelTreeIfCurrent(tree);
            if (iTree != null)
               iTree.TotalRecreate();
         }
      }
   }
}
