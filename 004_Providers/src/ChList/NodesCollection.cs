/*
 * Holds a list of tree nodes and points each node added through Add, Insert or AddRange back to
 * this collection via ParentNodes. FindChannelBySource searches the tree depth-first, descending
 * into folders.
 */
using System;
using System.Collections.Generic;


using BaseTypes;
namespace ChList
{
  public class NodesCollection : List<Node>
  {
    public Node Parent;
    public new void Add(Node item)
    {
      item.ParentNodes = this;
      base.Add(item);
    }
    public new void Insert(int index, Node item)
    {
      item.ParentNodes = this;
      base.Insert(index, item);
    }
    public new void AddRange(IEnumerable<Node> list)
    {
      foreach (Node n in list)
        n.ParentNodes = this;
      base.AddRange(list);
    }
    public Node FindChannelBySource(Object obj)
    {
      for (int i = 0; i < this.Count; i ++)
      {
        // This compares by reference, so a node matches before its children are searched.
        if (this[i].Source == obj)
          return this[i];
        if (this[i].Type == Node.EType.Folder)
        {
          Node n = this[i].Nodes.FindChannelBySource(obj);
          if (n != null)
            return n;
        }
      }
      return null;
    }
  }

}
