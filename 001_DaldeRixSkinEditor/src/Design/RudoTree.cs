using System;
using System.Collections.Generic;

namespace DaldeRix.SkinEditor.Design
{
    public delegate void DoneEventHandler(object sender, DoneEventArgs e);

    public class DoneEventArgs : EventArgs
    {
    }

    /// <summary>
    /// One edit step of the undo history ("Redo/Undo" tree): how to do it again and how to undo it.
    /// </summary>
    public class RudoNode
    {
        private string m_Comment;
        private RudoNode m_Parent;
        private List<RudoNode> m_Children = new List<RudoNode>();
        internal RudoNode m_LastChild;
        internal Action m_Redo;
        internal Action m_Undo;

        internal RudoNode(string comment, RudoNode parent, Action redo, Action undo)
        {
            m_Comment = comment;
            m_Parent = parent;
            m_Redo = redo;
            m_Undo = undo;
        }

        public string Comment { get { return m_Comment; } set { m_Comment = value; } }
        public RudoNode Parent { get { return m_Parent; } }
        public RudoNode[] Children { get { return m_Children.ToArray(); } }

        internal void Add(RudoNode child)
        {
            m_Children.Add(child);
            m_LastChild = child;
        }
    }

    /// <summary>
    /// The branching undo history. Undo goes to the parent step, Redo to the child last visited; a new step after an undo
    /// starts a new branch, and GoTo reaches any step across branches.
    /// </summary>
    public class RudoTree
    {
        private RudoNode m_TopNode;
        private RudoNode m_CurrentNode;

        public event DoneEventHandler Done;

        public RudoTree()
        {
            Clear();
        }

        public RudoNode TopNode { get { return m_TopNode; } }
        public RudoNode CurrentNode { get { return m_CurrentNode; } }
        public bool CanUndo { get { return m_CurrentNode.Parent != null; } }
        public bool CanRedo { get { return m_CurrentNode.m_LastChild != null; } }

        /// <summary>
        /// Runs the step and records it after the current one.
        /// </summary>
        public void Do(string comment, Action redo, Action undo)
        {
            redo();
            RudoNode node = new RudoNode(comment, m_CurrentNode, redo, undo);
            m_CurrentNode.Add(node);
            m_CurrentNode = node;
            OnDone();
        }

        public void Undo()
        {
            if (!CanUndo) return;
            StepBack();
            OnDone();
        }

        public void Redo()
        {
            if (!CanRedo) return;
            StepTo(m_CurrentNode.m_LastChild);
            OnDone();
        }

        /// <summary>
        /// Undoes up to the step shared with the chosen one, then redoes down to it.
        /// </summary>
        public void GoTo(RudoNode node)
        {
            List<RudoNode> path = new List<RudoNode>();
            for (RudoNode n = node; n != null; n = n.Parent)
                path.Insert(0, n);
            if (path[0] != m_TopNode) return;
            while (!path.Contains(m_CurrentNode))
                StepBack();
            for (int i = path.IndexOf(m_CurrentNode) + 1; i < path.Count; i++)
                StepTo(path[i]);
            OnDone();
        }

        public void Clear()
        {
            m_TopNode = new RudoNode("", null, null, null);
            m_CurrentNode = m_TopNode;
        }

        private void StepBack()
        {
            m_CurrentNode.m_Undo();
            m_CurrentNode.Parent.m_LastChild = m_CurrentNode;
            m_CurrentNode = m_CurrentNode.Parent;
        }

        private void StepTo(RudoNode child)
        {
            m_CurrentNode.m_LastChild = child;
            child.m_Redo();
            m_CurrentNode = child;
        }

        private void OnDone()
        {
            if (Done != null)
                Done(this, new DoneEventArgs());
        }
    }
}
