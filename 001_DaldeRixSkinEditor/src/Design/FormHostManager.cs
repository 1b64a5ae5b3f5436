/*
 * Keeps the hosted forms, the undo history, the selection and the cut and copied state, and keeps
 * a TreeView, ComboBox and PropertyGrid in step with one selected component. Selecting in any of
 * those views, or calling Select, sets that component in all three and in its form host, while
 * _selecting keeps the views' own change events from starting a second selection. Whenever the
 * undo tree raises Done, UpdateTreeView rebuilds the tree and selects the last component again.
 * Clear and ImportFromFolder drop the selection, cut and grid state; only the import clears the
 * history.
 */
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
        private ServiceContainer _services = new ServiceContainer();
        /// <summary>
        /// Kept in the order CreateFormHosts added them; the tree roots, GetSkins and the form
        /// ImportFromFolder selects all follow this order.
        /// </summary>
        private List<FormHost> _formHostes = new List<FormHost>();
        private UndoTree _undoTree = new UndoTree();
        private SkinDefinition _definition = SkinDefinition.Undefined;
        /// <summary>
        /// The last component given to Select; UpdateTreeView selects it again, or its parent once
        /// its form host no longer contains it.
        /// </summary>
        private ComponentHost _selected;
        private ComponentHost _cutComponent;
        private CopiedProperties _copiedProperties;
        private List<Form> _testForms = new List<Form>();
        private TreeView _treeView;
        private ComboBox _comboBox;
        private PropertyGrid _propertyGrid;
        /// <summary>
        /// Set while the tree is rebuilt and while Select sets the views, so the AfterSelect and
        /// SelectedIndexChanged handlers reach Select and return at once.
        /// </summary>
        private bool _selecting;
        /// <summary>
        /// The component whose grid object the property grid shows; selecting it again only
        /// refreshes the grid.
        /// </summary>
        private ComponentHost _gridComponent;

        public event SelectedChangedEventHandler SelectedChanged;
        public event EventHandler NeedSave;
        public event EventHandler DefinitionChanged;

        public FormHostManager()
        {
            _undoTree.Done += delegate { UpdateTreeView(); };
        }

        public UndoTree UndoTree { get { return _undoTree; } }
        public SkinDefinition Definition { get { return _definition; } }
        public FormHost[] FormHostes { get { return _formHostes.ToArray(); } }
        public ComponentHost CutComponent { get { return _cutComponent; } internal set { _cutComponent = value; } }
        public CopiedProperties CopiedProperties { get { return _copiedProperties; } internal set { _copiedProperties = value; } }

        /// <summary>
        /// Registers a service; a TreeView, ComboBox or PropertyGrid is hooked, so selecting in it selects the component.
        /// </summary>
        public void AddService(Type serviceType, object service)
        {
            _services.AddService(serviceType, service);
            if (service is TreeView)
            {
                _treeView = (TreeView)service;
                // A node whose Tag is not a ComponentHost gives null, which Select ignores.
                _treeView.AfterSelect += delegate (object sender, TreeViewEventArgs e) { if (e.Node != null) Select(e.Node.Tag as ComponentHost); };
            }
            else if (service is ComboBox)
            {
                _comboBox = (ComboBox)service;
                _comboBox.SelectedIndexChanged += delegate { Select(_comboBox.SelectedItem as ComponentHost); };
            }
            else if (service is PropertyGrid)
                _propertyGrid = (PropertyGrid)service;
        }

        public void Clear()
        {
            CloseAllTestForm();
            foreach (FormHost formHost in _formHostes)
            {
                // Setting Parent to null removes the page control from its parent before the form
                // is disposed.
                formHost.PageControl.Parent = null;
                formHost.Form.Dispose();
            }
            // The undo history and the definition are kept; only ImportFromFolder clears the
            // history.
            _formHostes.Clear();
            _selected = null;
            _cutComponent = null;
            _copiedProperties = null;
            if (_treeView != null) _treeView.Nodes.Clear();
            if (_comboBox != null) _comboBox.Items.Clear();
            if (_propertyGrid != null) _propertyGrid.SelectedObject = null;
            _gridComponent = null;
        }

        /// <summary>
        /// Hosts the forms (fresh instances of their types) with the skin applied; skins may be null.
        /// </summary>
        public FormHost[] CreateFormHosts(SkinForm[] forms, SkinObjectCollection skins)
        {
            // Hosts are appended, so the returned array holds earlier ones too: 2 forms and then 1
            // form give 3 hosts. The tree is not rebuilt here.
            foreach (SkinForm form in forms)
                _formHostes.Add(new FormHost(this, form, skins));
            return _formHostes.ToArray();
        }

        public FormHost GetFormHost(ComponentHost ch)
        {
            return ch == null ? null : ch._formHost;
        }

        /// <summary>
        /// Rebuilds the tree (one root a form) and the combo (the selected form's components) and selects again.
        /// </summary>
        public void UpdateTreeView()
        {
            // Without a tree nothing is rebuilt and no component is selected again.
            if (_treeView == null) return;
            _selecting = true;
            _treeView.BeginUpdate();
            _treeView.Nodes.Clear();
            foreach (FormHost formHost in _formHostes)
                _treeView.Nodes.Add(CreateNode(formHost.RootComponentHost));
            _treeView.ExpandAll();
            _treeView.EndUpdate();
            _selecting = false;
            ComponentHost selected = _selected;
            // A component its form host no longer contains has no node, so its parent is tried
            // instead, and only one level up.
            if (selected != null && !selected._formHost.ContainsComponentHost(selected))
                selected = selected.Parent;
            // With _selected cleared, Select treats the component as being on another form and
            // refills the combo with that form's current components.
            _selected = null;
            if (selected != null)
                Select(selected);
        }

        private TreeNode CreateNode(ComponentHost ch)
        {
            TreeNode node = new TreeNode(ch.Name);
            node.Tag = ch;
            // Deleted components stay in the tree, drawn gray; gray wins over the blue of the cut
            // component.
            if (ch.IsDeleted)
                node.ForeColor = System.Drawing.Color.Gray;
            else if (ch == _cutComponent)
                node.ForeColor = System.Drawing.Color.Blue;
            foreach (ComponentHost child in ch.Children)
                node.Nodes.Add(CreateNode(child));
            return node;
        }

        private TreeNode FindNode(TreeNodeCollection nodes, ComponentHost ch)
        {
            // Depth first, each node before its children; the first node whose Tag is the same
            // object wins, and null is returned if none matches.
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
            // A null component, or a call made while the views are being set, does nothing and
            // raises no event.
            if (ch == null || _selecting) return;
            _selecting = true;
            try
            {
                // True when nothing was selected, the form host changes, there is no combo, or the
                // combo lacks the component, such as one added since the list was filled.
                bool otherForm = _selected == null || _selected._formHost != ch._formHost || _comboBox == null || !_comboBox.Items.Contains(ch);
                _selected = ch;
                ch._formHost.SelectedComponentHost = ch;
                if (_treeView != null)
                {
                    TreeNode node = FindNode(_treeView.Nodes, ch);
                    if (node != null)
                        _treeView.SelectedNode = node;
                }
                if (_comboBox != null)
                {
                    if (otherForm)
                    {
                        _comboBox.Items.Clear();
                        _comboBox.Items.AddRange(ch._formHost.GetComponentHosts().ToArray());
                    }
                    _comboBox.SelectedItem = ch;
                }
                // The same component with a grid object already shown is only refreshed, keeping
                // that object; any other component gets a new one.
                if (_propertyGrid != null && _gridComponent == ch && _propertyGrid.SelectedObject != null)
                    _propertyGrid.Refresh();
                else if (_propertyGrid != null)
                    _propertyGrid.SelectedObject = CreateGridObject(ch);
                _gridComponent = ch;
            }
            finally
            {
                _selecting = false;
            }
            // Raised after _selecting is cleared, so a handler may call Select again.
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
                // Copying pd into a local gives each delegate its own descriptor; compilers that
                // share one foreach variable across iterations would otherwise leave every
                // delegate with the last one.
                PropertyDescriptor inner = pd;
                // Reads come from the live component, writes go through the form host's
                // SetProperty, and the reset value is read from DefaultComponent.
                list.Add(new GridProperty(inner, delegate { return inner.GetValue(ch.Component); },
                    delegate (object value) { ch._formHost.SetProperty(ch, inner, value); },
                    delegate { return inner.GetValue(ch.DefaultComponent); }));
            }
            return new GridObject(list.ToArray());
        }

        public void ChangeDefinition(SkinDefinition definition)
        {
            _definition = definition;
            // Only the layout of each page changes; no undo step is recorded.
            foreach (FormHost formHost in _formHostes)
                formHost.PageControl.LayoutScreen(definition);
            if (DefinitionChanged != null)
                DefinitionChanged(this, EventArgs.Empty);
        }

        public SkinObjectCollection GetSkins()
        {
            SkinObjectCollection skins = new SkinObjectCollection();
            foreach (FormHost formHost in _formHostes)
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
            // The folder is read first, so when reading throws, the test forms, hosts and history
            // are left as they were.
            SkinObjectCollection skins = SkinObjectCollection.ImportFromFolder(dir);
            CloseAllTestForm();
            _cutComponent = null;
            foreach (FormHost formHost in _formHostes)
            {
                formHost.Load(skins);
                formHost.PageControl.LayoutScreen(_definition);
            }
            // The history, the selection and the grid object all refer to the replaced components,
            // so all three are dropped.
            _undoTree.Clear();
            _selected = null;
            _gridComponent = null;
            // _selected is null here, so nothing is selected again; selecting the first root next
            // builds a new grid object, as _gridComponent is null.
            UpdateTreeView();
            if (_formHostes.Count > 0)
                Select(_formHostes[0].RootComponentHost);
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
            // A container that accepts ToolStripItem is offered only item types, and any other
            // container only control types; each type is then filtered by Accepts.
            foreach (Type type in container.Accepts(typeof(ToolStripItem)) ? g_ItemTypes : g_ControlTypes)
            {
                if (!container.Accepts(type)) continue;
                // The menu text is the type name, such as SkinButton; a container that accepts
                // none of the types gets an empty array.
                ToolStripMenuItem item = new ToolStripMenuItem(type.Name);
                item.Tag = type;
                items.Add(item);
            }
            return items.ToArray();
        }

        internal void AddTestForm(Form form)
        {
            _testForms.Add(form);
        }

        public void CloseAllTestForm()
        {
            foreach (Form form in _testForms)
                form.Close();
            _testForms.Clear();
        }

        /// <summary>
        /// Sets the property selected in the grid back to the application's value.
        /// </summary>
        public void ResetSelectedProperty()
        {
            GridItem item = _propertyGrid == null ? null : _propertyGrid.SelectedGridItem;
            // Nothing happens without a grid, a selected item, a descriptor or a parent item; a
            // category row, for one, has no descriptor.
            if (item == null || item.PropertyDescriptor == null || item.Parent == null) return;
            // The reset is applied to the object the parent item holds; Refresh then redraws the
            // grid with the new value.
            item.PropertyDescriptor.ResetValue(item.Parent.Value);
            _propertyGrid.Refresh();
        }
    }
}
