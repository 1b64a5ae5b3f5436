/*
 * Draws the undo tree from TopNode down, bolding and selecting CurrentNode and marking the node
 * passed as LastSaveNode. Go to, or a double click on a node, moves the manager's UndoTree to the
 * selected node and draws the tree again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DaldeRix.SkinEditor.Design;

namespace DaldeRix.SkinEditor
{
    /// <summary>
    /// The undo history as a tree: the current step in bold, the saved one marked. "Go to" moves to the chosen step.
    /// </summary>
    public class UndoDialog : DialogBase
    {
        private FormHostManager _manager;
        private UndoNode _lastSaveNode;
        private TreeView historyTreeView;
        private Button gotoButton;

        public UndoDialog(FormHostManager manager) : base("Actions", new Size(360, 380), false)
        {
            _manager = manager;
            // Built without Cancel, so the single button at the right is renamed Close.
            okButton.Text = "Close";
            historyTreeView = Add(new TreeView(), 10, 10, 340, 320);
            // Keeps the current step highlighted while focus is elsewhere.
            historyTreeView.HideSelection = false;
            historyTreeView.NodeMouseDoubleClick += delegate { GoToSelected(); };
            gotoButton = Add(new Button(), 10, 345, 75, 25);
            gotoButton.Text = "Go to";
            gotoButton.Click += delegate { GoToSelected(); };
        }

        public UndoNode LastSaveNode
        {
            // Compared by reference in CreateNode; it must be set before the dialog loads for the
            // mark to show on the first drawing.
            set { _lastSaveNode = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RefreshView();
        }

        private void GoToSelected()
        {
            if (historyTreeView.SelectedNode == null) return;
            _manager.UndoTree.GoTo((UndoNode)historyTreeView.SelectedNode.Tag);
            // Redrawn so the bold font and the selection follow the new current step.
            RefreshView();
        }

        private void RefreshView()
        {
            historyTreeView.Nodes.Clear();
            historyTreeView.Nodes.Add(CreateNode(_manager.UndoTree.TopNode));
            historyTreeView.ExpandAll();
        }

        private TreeNode CreateNode(UndoNode undoNode)
        {
            TreeNode node = new TreeNode(undoNode.Comment + (undoNode == _lastSaveNode ? " (saved)" : ""));
            node.Tag = undoNode;
            if (undoNode == _manager.UndoTree.CurrentNode)
            {
                // The tree is rebuilt on every refresh, so only the new current node is bold and
                // selected.
                node.NodeFont = new Font(historyTreeView.Font, FontStyle.Bold);
                historyTreeView.SelectedNode = node;
            }
            foreach (UndoNode child in undoNode.Children)
                node.Nodes.Add(CreateNode(child));
            return node;
        }
    }
}
