using System;
using System.Drawing;
using System.Windows.Forms;
using DaldeRix.SkinEditor.Design;

namespace DaldeRix.SkinEditor
{
    /// <summary>
    /// The undo history as a tree: the current step in bold, the saved one marked. "Go to" moves to the chosen step.
    /// </summary>
    public class RudoDialog : DialogBase
    {
        private FormHostManager _manager;
        private RudoNode _lastSaveNode;
        private TreeView historyTreeView;
        private Button gotoButton;

        public RudoDialog(FormHostManager manager) : base("Actions", new Size(360, 380), false)
        {
            _manager = manager;
            okButton.Text = "Close";
            historyTreeView = Add(new TreeView(), 10, 10, 340, 320);
            historyTreeView.HideSelection = false;
            historyTreeView.NodeMouseDoubleClick += delegate { GoToSelected(); };
            gotoButton = Add(new Button(), 10, 345, 75, 25);
            gotoButton.Text = "Go to";
            gotoButton.Click += delegate { GoToSelected(); };
        }

        public RudoNode LastSaveNode
        {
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
            _manager.RudoTree.GoTo((RudoNode)historyTreeView.SelectedNode.Tag);
            RefreshView();
        }

        private void RefreshView()
        {
            historyTreeView.Nodes.Clear();
            historyTreeView.Nodes.Add(CreateNode(_manager.RudoTree.TopNode));
            historyTreeView.ExpandAll();
        }

        private TreeNode CreateNode(RudoNode rudoNode)
        {
            TreeNode node = new TreeNode(rudoNode.Comment + (rudoNode == _lastSaveNode ? " (saved)" : ""));
            node.Tag = rudoNode;
            if (rudoNode == _manager.RudoTree.CurrentNode)
            {
                node.NodeFont = new Font(historyTreeView.Font, FontStyle.Bold);
                historyTreeView.SelectedNode = node;
            }
            foreach (RudoNode child in rudoNode.Children)
                node.Nodes.Add(CreateNode(child));
            return node;
        }
    }
}
