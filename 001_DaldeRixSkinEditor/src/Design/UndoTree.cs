using System;
using System.Collections.Generic;

namespace DaldeRix.SkinEditor.Design
{
    public delegate void DoneEventHandler(object sender, DoneEventArgs e);

    public class DoneEventArgs : EventArgs
    {
    }

    /// <summary>
    /// One edit step of the undo history: how to do it again and how to undo it.
    /// </summary>
    public class UndoNode
    {
        private string _comment;
        private UndoNode _parent;
        private List<UndoNode> _children = new List<UndoNode>();
        internal UndoNode _lastChild;
        internal Action _redo;
        internal Action _undo;

        internal UndoNode(string comment, UndoNode parent, Action redo, Action undo)
        {
            _comment = comment;
            _parent = parent;
            _redo = redo;
            _undo = undo;
        }

        public string Comment { get { return _comment; } set { _comment = value; } }
        public UndoNode Parent { get { return _parent; } }
        public UndoNode[] Children { get { return _children.ToArray(); } }

        internal void Add(UndoNode child)
        {
            _children.Add(child);
            _lastChild = child;
        }
    }

    /// <summary>
    /// The branching undo history. Undo goes to the parent step, Redo to the child last visited; a new step after an undo
    /// starts a new branch, and GoTo reaches any step across branches.
    /// </summary>
    public class UndoTree
    {
        private UndoNode _topNode;
        private UndoNode _currentNode;

        public event DoneEventHandler Done;

        public UndoTree()
        {
            Clear();
        }

        public UndoNode TopNode { get { return _topNode; } }
        public UndoNode CurrentNode { get { return _currentNode; } }
        public bool CanUndo { get { return _currentNode.Parent != null; } }
        public bool CanRedo { get { return _currentNode._lastChild != null; } }

        /// <summary>
        /// Runs the step and records it after the current one.
        /// </summary>
        public void Do(string comment, Action redo, Action undo)
        {
            redo();
            UndoNode node = new UndoNode(comment, _currentNode, redo, undo);
            _currentNode.Add(node);
            _currentNode = node;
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
            StepTo(_currentNode._lastChild);
            OnDone();
        }

        /// <summary>
        /// Undoes up to the step shared with the chosen one, then redoes down to it.
        /// </summary>
        public void GoTo(UndoNode node)
        {
            List<UndoNode> path = new List<UndoNode>();
            for (UndoNode n = node; n != null; n = n.Parent)
                path.Insert(0, n);
            if (path[0] != _topNode) return;
            while (!path.Contains(_currentNode))
                StepBack();
            for (int i = path.IndexOf(_currentNode) + 1; i < path.Count; i++)
                StepTo(path[i]);
            OnDone();
        }

        public void Clear()
        {
            _topNode = new UndoNode("", null, null, null);
            _currentNode = _topNode;
        }

        private void StepBack()
        {
            _currentNode._undo();
            _currentNode.Parent._lastChild = _currentNode;
            _currentNode = _currentNode.Parent;
        }

        private void StepTo(UndoNode child)
        {
            _currentNode._lastChild = child;
            child._redo();
            _currentNode = child;
        }

        private void OnDone()
        {
            if (Done != null)
                Done(this, new DoneEventArgs());
        }
    }
}
