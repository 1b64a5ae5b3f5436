/*
 * Manages one edited form. It builds a fresh instance of the application's form type, applies a
 * skin to it, and mirrors its controls and items as a tree of ComponentHost objects kept in a
 * component-to-host map. The application's own instance supplies the default values, so
 * GetSkinObjects saves only the differences. Every edit (set, rename, add, cut and paste, delete,
 * restore, reorder, apply copied properties) is recorded as a pair of redo and undo delegates in
 * the undo tree that the manager shares. The manager also holds the cut component and the copied
 * properties for all forms.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DaldeRix.Skins;

namespace DaldeRix.SkinEditor.Design
{
    /// <summary>
    /// One edited form (one tab): a fresh instance of the application's form with the skin applied. The application's
    /// own instance stays untouched and gives the default values.
    /// </summary>
    public class FormHost
    {
        private FormHostManager _manager;
        private SkinForm _source;
        private SkinForm _form;
        private PageControl _pageControl;
        private ComponentHost _root;
        /// <summary>
        /// Maps each edited component to its host. Move transfers entries between forms, and the
        /// add, delete and undo steps add and remove them.
        /// </summary>
        private Dictionary<object, ComponentHost> _hosts = new Dictionary<object, ComponentHost>();
        private ComponentHost _selectedComponentHost;

        internal FormHost(FormHostManager manager, SkinForm source, SkinObjectCollection skins)
        {
            _manager = manager;
            _source = source;
            _pageControl = new PageControl(this);
            Load(skins);
        }

        public string FormName { get { return _source.GetType().Name; } }
        public Form Form { get { return _form; } }
        public bool IsOSD { get { return _source is OSDForm; } }
        public PageControl PageControl { get { return _pageControl; } }
        public ComponentHost RootComponentHost { get { return _root; } }
        /// <summary>
        /// Null until the page is in its tab (Mono raises the tab change while the first tab is added, before its page).
        /// </summary>
        public ComponentHost SelectedComponentHost
        {
            get { return _pageControl.Parent == null ? null : _selectedComponentHost; }
            internal set { _selectedComponentHost = value; }
        }
        /// <summary>The cut component; one for all forms, so it can be pasted into another form.</summary>
        public ComponentHost CutComponent { get { return _manager.CutComponent; } }
        /// <summary>The copied properties; one set for all forms.</summary>
        public CopiedProperties CopiedProperties { get { return _manager.CopiedProperties; } set { _manager.CopiedProperties = value; } }
        internal UndoTree UndoTree { get { return _manager.UndoTree; } }

        /// <summary>
        /// (Re)creates the edited form, applies the skin (null: none) and builds the component hosts.
        /// </summary>
        internal void Load(SkinObjectCollection skins)
        {
            // The previous form is kept so the page control can swap it for the new one.
            SkinForm old = _form;
            _form = SkinForm.CreateDefaulteSkinForm(_source.GetType(), true);
            _hosts.Clear();
            // These hosts are built before the skin is applied, so the walk sees only the form's
            // own components; components the skin adds are hosted below with the added flag set.
            _root = AddHosts(null, _form, false);
            if (skins != null)
            {
                skins.ApplyTo(_form);
                foreach (SkinObject obj in skins)
                {
                    // Only entries for this form type are matched, by name, against the skinned
                    // form.
                    object component = obj.FormType == _form.GetType().FullName ? SkinObject.Find(_form, obj.Name) : null;
                    // The ContainsKey check skips components already hosted through the recursion
                    // of an added parent. Entries written by GetSkinObjects list parents first, so
                    // a parent's host exists by the time its child is reached.
                    if (component != null && obj.Added && !_hosts.ContainsKey(component))
                        AddHosts(GetHost(SkinObject.Find(_form, obj.Parent)), component, true);
                    if (component != null)
                        _hosts[component]._deleted = obj.Deleted;
                }
            }
            // Selection restarts at the form itself after every load.
            _selectedComponentHost = _root;
            // TopLevel is turned off so the form can be placed as a child inside the page.
            _form.TopLevel = false;
            _pageControl.SetForm(_form, old);
        }

        private ComponentHost AddHosts(ComponentHost parent, object component, bool added)
        {
            string name = SkinObject.GetName(component);
            // An added component gets a new instance of its type as its default, so all of its
            // values count as set. An application's component gets the same-named one in the
            // source form, or itself when there is none, which makes all its values count as
            // unchanged.
            object defaultComponent = added ? Activator.CreateInstance(component.GetType()) : SkinObject.Find(_source, name);
            ComponentHost host = new ComponentHost(this, parent, component, defaultComponent ?? component, added);
            _hosts[component] = host;
            HookSelect(host);
            // Children inherit the added flag, so a subtree is either all added or all original.
            foreach (object child in SkinObject.GetChildren(component))
                AddHosts(host, child, added);
            return host;
        }

        private void HookSelect(ComponentHost host)
        {
            // Clicking a component in the edited form selects its host.
            if (host.Component is Control)
                ((Control)host.Component).MouseDown += delegate { _manager.Select(host); };
            else if (host.Component is ToolStripItem)
                ((ToolStripItem)host.Component).MouseDown += delegate { _manager.Select(host); };
        }

        internal ComponentHost GetHost(object component)
        {
            ComponentHost host;
            // A null or unknown component gives null.
            return component != null && _hosts.TryGetValue(component, out host) ? host : null;
        }

        /// <summary>
        /// The hosts in tree order, parents first.
        /// </summary>
        public List<ComponentHost> GetComponentHosts()
        {
            List<ComponentHost> list = new List<ComponentHost>();
            AddInOrder(_root, list);
            return list;
        }

        private static void AddInOrder(ComponentHost host, List<ComponentHost> list)
        {
            list.Add(host);
            foreach (ComponentHost child in host.Children)
                AddInOrder(child, list);
        }

        public bool ContainsComponentHost(ComponentHost ch)
        {
            // A host belongs to this form only while the map still points its component at it;
            // this stops being true once the host is deleted or moved to another form.
            return ch != null && GetHost(ch.Component) == ch;
        }

        public ComponentHost GetComponentHost(string name)
        {
            foreach (ComponentHost host in _hosts.Values)
                if (host.Name == name)
                    return host;
            return null;
        }

        public bool ExistName(string name)
        {
            return name != null && GetComponentHost(name) != null;
        }

        /// <summary>
        /// The skin values of this form: every component with its place, and the values set on it that differ from the application's.
        /// </summary>
        public List<SkinObject> GetSkinObjects()
        {
            List<SkinObject> list = new List<SkinObject>();
            foreach (ComponentHost host in GetComponentHosts())
            {
                SkinObject obj = new SkinObject();
                obj.FormType = _form.GetType().FullName;
                obj.Name = host.Name;
                obj.Type = host.Type.FullName + ", " + host.Type.Assembly.GetName().Name;
                obj.Parent = host.Parent == null ? null : host.Parent.Name;
                obj.Added = host.IsAdded;
                obj.Deleted = host.IsDeleted;
                // Index is the position among the parent's children, so the order can be rebuilt
                // when the skin is loaded.
                obj.Index = host.Parent == null ? 0 : host.Parent.Children.IndexOf(host);
                foreach (PropertyDescriptor pd in SkinObject.GetSkinProperties(host.Component))
                {
                    string text = SkinValue.ToText(pd.GetValue(host.Component), pd.PropertyType);
                    // Added components save every skin property, while the application's ones save
                    // only values whose text differs from the source form's. In both cases a value
                    // that merely follows the parent is skipped, so it keeps following the parent.
                    if ((host.IsAdded || text != SkinValue.ToText(pd.GetValue(host.DefaultComponent), pd.PropertyType)) && !IsInherited(host, pd))
                        obj.Values[pd.Name] = text;
                }
                list.Add(obj);
            }
            return list;
        }

        /// <summary>The properties a control or item takes from its parent while they are not set on it.</summary>
        private static readonly string[] g_InheritedProperties = new string[] { "BackColor", "ForeColor", "Font" };

        /// <summary>
        /// True for a BackColor, ForeColor or Font that the component takes from its parent, as the application's one does.
        /// </summary>
        private static bool IsInherited(ComponentHost host, PropertyDescriptor pd)
        {
            // For added components only the edited one is checked, because their default is a
            // fresh instance with no parent. For example, a label whose BackColor equals its
            // panel's, as the application's label's also does, is not saved.
            return host.Parent != null && Array.IndexOf(g_InheritedProperties, pd.Name) >= 0 && SameAsParent(host.Component, pd)
                && (host.IsAdded || SameAsParent(host.DefaultComponent, pd));
        }

        private static bool SameAsParent(object component, PropertyDescriptor pd)
        {
            // Tool strip items inherit from their Owner and controls from their Parent; with no
            // parent, nothing counts as inherited.
            object parent = component is ToolStripItem ? ((ToolStripItem)component).Owner : (object)((Control)component).Parent;
            return parent != null && Equals(pd.GetValue(component), TypeDescriptor.GetProperties(parent)[pd.Name].GetValue(parent));
        }

        /// <summary>
        /// Sets a property as one undo step.
        /// </summary>
        internal void SetProperty(ComponentHost ch, PropertyDescriptor pd, object value)
        {
            // The old value is read now, before the change, so undo puts back exactly what was
            // there.
            object old = pd.GetValue(ch.Component);
            UndoTree.Do("Set " + ch.Name + "." + pd.Name, delegate { pd.SetValue(ch.Component, value); }, delegate { pd.SetValue(ch.Component, old); });
        }

        public void Rename(ComponentHost ch, string newName)
        {
            string old = ch.Name;
            // Names must be unique within this form; an unchanged or already taken name is ignored
            // without any error.
            if (!ch.CanRename || newName == old || ExistName(newName)) return;
            PropertyDescriptor pd = TypeDescriptor.GetProperties(ch.Component)["Name"];
            UndoTree.Do("Rename '" + old + "' to '" + newName + "'", delegate { pd.SetValue(ch.Component, newName); }, delegate { pd.SetValue(ch.Component, old); });
        }

        public void AddComponent(ComponentHost parent, Type type, Point location, Size size)
        {
            if (parent == null || !parent.Accepts(type)) return;
            object component = Activator.CreateInstance(type);
            // The name is the type name with a lowercase first letter plus the first free number:
            // for a Button this gives button1, or button2 if button1 is taken.
            string baseName = char.ToLower(type.Name[0]) + type.Name.Substring(1);
            int n = 1;
            while (ExistName(baseName + n)) n++;
            TypeDescriptor.GetProperties(component)["Name"].SetValue(component, baseName + n);
            // Controls take the drop position and size; anything else is treated as a tool strip
            // item and shows its name as its text.
            if (component is Control)
            {
                ((Control)component).Location = location;
                ((Control)component).Size = size;
            }
            else
                ((ToolStripItem)component).Text = baseName + n;
            // The hosts are built once here, and the redo step registers them again, so a redo
            // after an undo restores the same host objects.
            ComponentHost host = AddHosts(parent, component, true);
            // New components are inserted at index 0 of the parent's children.
            UndoTree.Do("Add '" + host.Name + "'", delegate { _hosts[component] = host; SkinObject.Insert(parent.Component, component, 0); },
                delegate { SkinObject.Remove(parent.Component, component); _hosts.Remove(component); });
            _manager.Select(host);
        }

        /// <summary>
        /// Marks a component to be moved by PasteTo; null cancels.
        /// </summary>
        public void Cut(ComponentHost ch)
        {
            // A host that cannot be cut clears the cut instead.
            _manager.CutComponent = ch == null || ch.CanCut ? ch : null;
            _manager.UpdateTreeView();
        }

        /// <summary>
        /// Moves the cut component into the target, in this form or from another one.
        /// </summary>
        public void PasteTo(ComponentHost target)
        {
            ComponentHost cut = CutComponent;
            if (target == null || !target.CanPaste(cut)) return;
            // The source form, old parent and old index are captured before the move so undo
            // returns the component to its exact place, even when it came from another form.
            FormHost from = cut._formHost;
            ComponentHost oldParent = cut._parent;
            int oldIndex = oldParent.Children.IndexOf(cut);
            UndoTree.Do("Paste '" + cut.Name + "' to '" + target.Name + "'",
                delegate { Move(cut, from, oldParent, this, target, 0); },
                delegate { Move(cut, this, target, from, oldParent, oldIndex); });
            // One paste uses up the cut.
            _manager.CutComponent = null;
            _manager.Select(cut);
        }

        private static void Move(ComponentHost ch, FormHost from, ComponentHost oldParent, FormHost to, ComponentHost newParent, int index)
        {
            // The hosts of the whole subtree change maps and form host, since children move with
            // the component. When both forms are the same, the entries are simply removed and put
            // back.
            SkinObject.Remove(oldParent.Component, ch.Component);
            foreach (ComponentHost host in from.SubTree(ch))
            {
                from._hosts.Remove(host.Component);
                to._hosts[host.Component] = host;
                host._formHost = to;
            }
            ch._parent = newParent;
            SkinObject.Insert(newParent.Component, ch.Component, index);
        }

        private List<ComponentHost> SubTree(ComponentHost ch)
        {
            List<ComponentHost> list = new List<ComponentHost>();
            AddInOrder(ch, list);
            return list;
        }

        /// <summary>
        /// An added component is removed, an application's one hidden (Restore shows it again).
        /// </summary>
        public void Delete(ComponentHost ch)
        {
            if (ch == null || !ch.CanDelete) return;
            ComponentHost parent = ch._parent;
            // Added components are truly removed together with their subtree; the application's
            // components stay in the form and are only marked deleted, which Restore undoes.
            if (ch.IsAdded)
            {
                // The index and subtree are captured first so undo puts the same hosts back at the
                // same position.
                int index = parent.Children.IndexOf(ch);
                List<ComponentHost> subTree = SubTree(ch);
                UndoTree.Do("Delete '" + ch.Name + "'",
                    delegate { SkinObject.Remove(parent.Component, ch.Component); foreach (ComponentHost h in subTree) _hosts.Remove(h.Component); },
                    delegate { foreach (ComponentHost h in subTree) _hosts[h.Component] = h; SkinObject.Insert(parent.Component, ch.Component, index); });
                // A cut that points at the removed component is dropped so it cannot be pasted.
                if (CutComponent == ch) _manager.CutComponent = null;
            }
            else
                UndoTree.Do("Delete '" + ch.Name + "'", delegate { SetDeleted(ch, true); }, delegate { SetDeleted(ch, false); });
            // Selection moves to the parent, since the deleted component is gone or hidden.
            _manager.Select(parent);
        }

        public void Restore(ComponentHost ch)
        {
            if (ch == null || !ch.CanRestore) return;
            UndoTree.Do("Restore '" + ch.Name + "'", delegate { SetDeleted(ch, false); }, delegate { SetDeleted(ch, true); });
        }

        private static void SetDeleted(ComponentHost ch, bool deleted)
        {
            ch._deleted = deleted;
            SkinObject.SetDeleted(ch.Component, deleted);
        }

        public void BringToFront(ComponentHost ch)
        {
            // Front means index 0 of the parent's children, which Render draws last, on top of the
            // others.
            if (ch != null && ch.CanBringToFront) SetIndex(ch, 0, "Bring '" + ch.Name + "' to front");
        }

        public void SendToBack(ComponentHost ch)
        {
            if (ch != null && ch.CanSendToBack) SetIndex(ch, ch._parent.Children.Count - 1, "Send '" + ch.Name + "' to back");
        }

        private void SetIndex(ComponentHost ch, int index, string comment)
        {
            object parent = ch._parent.Component;
            int old = ch._parent.Children.IndexOf(ch);
            // Both steps go through Insert with a target index; the old index is read before the
            // change.
            UndoTree.Do(comment, delegate { SkinObject.Insert(parent, ch.Component, index); }, delegate { SkinObject.Insert(parent, ch.Component, old); });
        }

        /// <summary>
        /// Copies the skin properties of a component, but its place (Location, Dock, Anchor).
        /// </summary>
        public void CopyProperties(ComponentHost ch)
        {
            if (ch == null) return;
            CopiedProperties copied = new CopiedProperties(ch.Name);
            foreach (PropertyDescriptor pd in SkinObject.GetSkinProperties(ch.Component))
            {
                // Placement properties are left out so applying the set never moves the target.
                if (pd.Name != "Location" && pd.Name != "Dock" && pd.Name != "Anchor")
                    copied.Add(new CopiedProperty(pd.Name, pd.PropertyType,
                        SkinValue.FromText(SkinValue.ToText(pd.GetValue(ch.Component), pd.PropertyType), pd.PropertyType)));
            }
            CopiedProperties = copied;
        }

        /// <summary>
        /// Sets the copied properties chosen to be applied that the component has, as one undo step.
        /// </summary>
        public void ApplyProperties(ComponentHost ch)
        {
            if (ch == null || !ch.CanApplyProperties || CopiedProperties == null) return;
            List<Action> redo = new List<Action>(), undo = new List<Action>();
            PropertyDescriptor[] properties = SkinObject.GetSkinProperties(ch.Component);
            foreach (CopiedProperty property in CopiedProperties)
            {
                // A copied property applies only where the target has a skin property with the
                // same name and type and Apply is still set; all others are skipped without
                // notice.
                PropertyDescriptor pd = Array.Find(properties, delegate (PropertyDescriptor p) { return p.Name == property.Name && p.PropertyType == property.Type; });
                if (pd == null || !property.Apply) continue;
                object value = property.Value, old = pd.GetValue(ch.Component);
                redo.Add(delegate { pd.SetValue(ch.Component, value); });
                // Old values are read now, and the undo list is built in reverse so undo restores
                // the properties in the opposite order to redo.
                undo.Insert(0, delegate { pd.SetValue(ch.Component, old); });
            }
            // All the changes together form a single undo step.
            UndoTree.Do("Apply properties of '" + CopiedProperties.Source + "' to '" + ch.Name + "'",
                delegate { foreach (Action a in redo) a(); }, delegate { foreach (Action a in undo) a(); });
        }

        /// <summary>
        /// Shows a running instance of the form with the current skin.
        /// </summary>
        public void ShowTestForm()
        {
            // The test form is a separate instance with a skin built from the current edits, not
            // the edited form itself.
            SkinForm form = SkinForm.CreateDefaulteSkinForm(_source.GetType(), false);
            SkinObjectCollection skins = new SkinObjectCollection();
            skins.AddRange(GetSkinObjects());
            skins.ApplyTo(form);
            _manager.AddTestForm(form);
            form.Show();
        }

        /// <summary>
        /// The form as it looks (over the TV picture, if one is loaded), scaled to the size.
        /// </summary>
        public Bitmap GetScreenShot(Size size)
        {
            // When the second control of the page has a background picture, that control's size
            // sets the canvas and the form is drawn at its own location over the picture;
            // otherwise the canvas is just the form.
            Image tv = _pageControl.Controls[1].BackgroundImage;
            Size full = tv != null ? _pageControl.Controls[1].Size : _form.Size;
            using (Bitmap bitmap = new Bitmap(full.Width, full.Height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    if (tv != null)
                        g.DrawImage(tv, new Rectangle(Point.Empty, full));
                    Render(g, _form, tv != null ? _form.Location : Point.Empty);
                }
                // The full-size bitmap is scaled to the requested size, and the intermediate
                // bitmap is disposed.
                return new Bitmap(bitmap, size);
            }
        }

        /// <summary>
        /// Draws a control and then its children, last to first (Mono's DrawToBitmap paints no children).
        /// </summary>
        private void Render(Graphics g, Control control, Point at)
        {
            // Controls with zero width or height are skipped, since a bitmap of that size cannot
            // be created.
            if (control.Width <= 0 || control.Height <= 0) return;
            using (Bitmap bitmap = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
                g.DrawImage(bitmap, at);
            }
            Size border = control.Size - control.ClientSize;
            // The client origin assumes equal side borders and a bottom border as wide as a side
            // border, with the rest at the top. For example, a 300x200 form with a 292x166 client
            // area has borders of 8x34, so its children start at (4, 30).
            Point client = new Point(at.X + border.Width / 2, at.Y + border.Height - border.Width / 2);
            // Children are drawn from last to first, so those at lower indices end up on top.
            for (int i = control.Controls.Count - 1; i >= 0; i--)
            {
                Control child = control.Controls[i];
                ComponentHost host = GetHost(child);
                // Components marked deleted are skipped along with their whole subtree; controls
                // without a host are still drawn.
                if (host == null || !host.IsDeleted)
                    Render(g, child, new Point(client.X + child.Left, client.Y + child.Top));
            }
        }

        public void Refresh()
        {
            _pageControl.Refresh();
        }

        public override string ToString()
        {
            return FormName;
        }
    }
}
