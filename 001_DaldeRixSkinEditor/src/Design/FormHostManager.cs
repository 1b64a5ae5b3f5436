using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Windows.Forms;
using DaldeRix.Skins;

namespace DaldeRix.SkinEditor.Design
{
    /// <summary>
    /// Holds the edited forms, the undo history and the selection, and drives the tree, combo and property grid it is
    /// given through AddService.
    /// </summary>
    public class FormHostManager
    {
        private ServiceContainer m_Services = new ServiceContainer();
        private List<FormHost> m_FormHostes = new List<FormHost>();
        private RudoTree m_RudoTree = new RudoTree();
        private SkinDefinition m_Definition = SkinDefinition.Undefined;
        private ComponentHost m_Selected;
        private ComponentHost m_CutComponent;
        private CopiedProperties m_CopiedProperties;
        private List<Form> m_TestForms = new List<Form>();
        private TreeView m_TreeView;
        private ComboBox m_ComboBox;
        private PropertyGrid m_PropertyGrid;
        private bool m_Selecting;
        private ComponentHost m_GridComponent;

        public event SelectedChangedEventHandler SelectedChanged;
        public event EventHandler NeedSave;
        public event EventHandler DefinitionChanged;

        public FormHostManager()
        {
            m_RudoTree.Done += delegate { UpdateTreeView(); };
        }

        public RudoTree RudoTree { get { return m_RudoTree; } }
        public SkinDefinition Definition { get { return m_Definition; } }
        public FormHost[] FormHostes { get { return m_FormHostes.ToArray(); } }
        public ComponentHost CutComponent { get { return m_CutComponent; } internal set { m_CutComponent = value; } }
        public CopiedProperties CopiedProperties { get { return m_CopiedProperties; } internal set { m_CopiedProperties = value; } }

        /// <summary>
        /// Registers a service; a TreeView, ComboBox or PropertyGrid is hooked, so selecting in it selects the component.
        /// </summary>
        public void AddService(Type serviceType, object service)
        {
            m_Services.AddService(serviceType, service);
            if (service is TreeView)
            {
                m_TreeView = (TreeView)service;
                m_TreeView.AfterSelect += delegate (object sender, TreeViewEventArgs e) { if (e.Node != null) Select(e.Node.Tag as ComponentHost); };
            }
            else if (service is ComboBox)
            {
                m_ComboBox = (ComboBox)service;
                m_ComboBox.SelectedIndexChanged += delegate { Select(m_ComboBox.SelectedItem as ComponentHost); };
            }
            else if (service is PropertyGrid)
                m_PropertyGrid = (PropertyGrid)service;
        }

        public void Clear()
        {
            CloseAllTestForm();
            foreach (FormHost formHost in m_FormHostes)
            {
                formHost.PageControl.Parent = null;
                formHost.Form.Dispose();
            }
            m_FormHostes.Clear();
            m_Selected = null;
            m_CutComponent = null;
            m_CopiedProperties = null;
            if (m_TreeView != null) m_TreeView.Nodes.Clear();
            if (m_ComboBox != null) m_ComboBox.Items.Clear();
            if (m_PropertyGrid != null) m_PropertyGrid.SelectedObject = null;
            m_GridComponent = null;
        }

        /// <summary>
        /// Hosts the forms (fresh instances of their types) with the skin applied; skins may be null.
        /// </summary>
        public FormHost[] CreateFormHosts(SkinForm[] forms, SkinObjectCollection skins)
        {
            foreach (SkinForm form in forms)
                m_FormHostes.Add(new FormHost(this, form, skins));
            return m_FormHostes.ToArray();
        }

        public FormHost GetFormHost(ComponentHost ch)
        {
            return ch == null ? null : ch.m_FormHost;
        }

        /// <summary>
        /// Rebuilds the tree (one root a form) and the combo (the selected form's components) and selects again.
        /// </summary>
        public void UpdateTreeView()
        {
            if (m_TreeView == null) return;
            m_Selecting = true;
            m_TreeView.BeginUpdate();
            m_TreeView.Nodes.Clear();
            foreach (FormHost formHost in m_FormHostes)
                m_TreeView.Nodes.Add(CreateNode(formHost.RootComponentHost));
            m_TreeView.ExpandAll();
            m_TreeView.EndUpdate();
            m_Selecting = false;
            ComponentHost selected = m_Selected;
            if (selected != null && !selected.m_FormHost.ContainsComponentHost(selected))
                selected = selected.Parent;
            m_Selected = null;
            if (selected != null)
                Select(selected);
        }

        private TreeNode CreateNode(ComponentHost ch)
        {
            TreeNode node = new TreeNode(ch.Name);
            node.Tag = ch;
            if (ch.IsDeleted)
                node.ForeColor = System.Drawing.Color.Gray;
            else if (ch == m_CutComponent)
                node.ForeColor = System.Drawing.Color.Blue;
            foreach (ComponentHost child in ch.Children)
                node.Nodes.Add(CreateNode(child));
            return node;
        }

        private TreeNode FindNode(TreeNodeCollection nodes, ComponentHost ch)
        {
            foreach (TreeNode node in nodes)
            {
                TreeNode found = node.Tag == ch ? node : FindNode(node.Nodes, ch);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Selects the component in the tree, the combo and the property grid.
        /// </summary>
        public void Select(ComponentHost ch)
        {
            if (ch == null || m_Selecting) return;
            m_Selecting = true;
            try
            {
                bool otherForm = m_Selected == null || m_Selected.m_FormHost != ch.m_FormHost || m_ComboBox == null || !m_ComboBox.Items.Contains(ch);
                m_Selected = ch;
                ch.m_FormHost.SelectedComponentHost = ch;
                if (m_TreeView != null)
                {
                    TreeNode node = FindNode(m_TreeView.Nodes, ch);
                    if (node != null)
                        m_TreeView.SelectedNode = node;
                }
                if (m_ComboBox != null)
                {
                    if (otherForm)
                    {
                        m_ComboBox.Items.Clear();
                        m_ComboBox.Items.AddRange(ch.m_FormHost.GetComponentHosts().ToArray());
                    }
                    m_ComboBox.SelectedItem = ch;
                }
                if (m_PropertyGrid != null && m_GridComponent == ch && m_PropertyGrid.SelectedObject != null)
                    m_PropertyGrid.Refresh();
                else if (m_PropertyGrid != null)
                    m_PropertyGrid.SelectedObject = CreateGridObject(ch);
                m_GridComponent = ch;
            }
            finally
            {
                m_Selecting = false;
            }
            if (SelectedChanged != null)
                SelectedChanged(this, new SelectedChangedEventArgs(ch));
        }

        /// <summary>
        /// The skin properties of the component for the grid: a change is one undo step, Reset goes back to the
        /// application's value.
        /// </summary>
        private GridObject CreateGridObject(ComponentHost ch)
        {
            List<PropertyDescriptor> list = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor pd in SkinObject.GetSkinProperties(ch.Component))
            {
                PropertyDescriptor inner = pd;
                list.Add(new GridProperty(inner, delegate { return inner.GetValue(ch.Component); },
                    delegate (object value) { ch.m_FormHost.SetProperty(ch, inner, value); },
                    delegate { return inner.GetValue(ch.DefaultComponent); }));
            }
            return new GridObject(list.ToArray());
        }

        public void ChangeDefinition(SkinDefinition definition)
        {
            m_Definition = definition;
            foreach (FormHost formHost in m_FormHostes)
                formHost.PageControl.LayoutScreen(definition);
            if (DefinitionChanged != null)
                DefinitionChanged(this, EventArgs.Empty);
        }

        public SkinObjectCollection GetSkins()
        {
            SkinObjectCollection skins = new SkinObjectCollection();
            foreach (FormHost formHost in m_FormHostes)
                skins.AddRange(formHost.GetSkinObjects());
            return skins;
        }

        public void ExportToFolder(DirectoryInfo dir)
        {
            GetSkins().ExportToFolder(dir);
        }

        /// <summary>
        /// Replaces the skin of every form by the one in the folder. The history is cleared, as its steps act on the
        /// replaced components.
        /// </summary>
        public void ImportFromFolder(DirectoryInfo dir)
        {
            SkinObjectCollection skins = SkinObjectCollection.ImportFromFolder(dir);
            CloseAllTestForm();
            m_CutComponent = null;
            foreach (FormHost formHost in m_FormHostes)
            {
                formHost.Load(skins);
                formHost.PageControl.LayoutScreen(m_Definition);
            }
            m_RudoTree.Clear();
            m_Selected = null;
            m_GridComponent = null;
            UpdateTreeView();
            if (m_FormHostes.Count > 0)
                Select(m_FormHostes[0].RootComponentHost);
            if (NeedSave != null)
                NeedSave(this, EventArgs.Empty);
        }

        private static readonly Type[] g_ControlTypes = new Type[] { typeof(SkinPanel), typeof(SkinButton), typeof(SkinMenuStrip), typeof(SkinToolStrip) };
        private static readonly Type[] g_ItemTypes = new Type[] { typeof(SkinToolStripMenuItem), typeof(SkinToolStripSeparator), typeof(SkinToolStripButton), typeof(SkinToolStripSplitButton) };

        /// <summary>
        /// One menu item for each skin component type the container can hold; Tag is the type.
        /// </summary>
        public ToolStripMenuItem[] CreateAddItems(ComponentHost container)
        {
            List<ToolStripMenuItem> items = new List<ToolStripMenuItem>();
            foreach (Type type in container.Accepts(typeof(ToolStripItem)) ? g_ItemTypes : g_ControlTypes)
            {
                if (!container.Accepts(type)) continue;
                ToolStripMenuItem item = new ToolStripMenuItem(type.Name);
                item.Tag = type;
                items.Add(item);
            }
            return items.ToArray();
        }

        internal void AddTestForm(Form form)
        {
            m_TestForms.Add(form);
        }

        public void CloseAllTestForm()
        {
            foreach (Form form in m_TestForms)
                form.Close();
            m_TestForms.Clear();
        }

        /// <summary>
        /// Sets the property selected in the grid back to the application's value.
        /// </summary>
        public void ResetSelectedProperty()
        {
            GridItem item = m_PropertyGrid == null ? null : m_PropertyGrid.SelectedGridItem;
            if (item == null || item.PropertyDescriptor == null || item.Parent == null) return;
            item.PropertyDescriptor.ResetValue(item.Parent.Value);
            m_PropertyGrid.Refresh();
        }
    }
}
