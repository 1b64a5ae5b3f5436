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
        private FormHostManager m_Manager;
        private SkinForm m_Source;
        private SkinForm m_Form;
        private PageControl m_PageControl;
        private ComponentHost m_Root;
        private Dictionary<object, ComponentHost> m_Hosts = new Dictionary<object, ComponentHost>();
        private ComponentHost m_SelectedComponentHost;

        internal FormHost(FormHostManager manager, SkinForm source, SkinObjectCollection skins)
        {
            m_Manager = manager;
            m_Source = source;
            m_PageControl = new PageControl(this);
            Load(skins);
        }

        public string FormName { get { return m_Source.GetType().Name; } }
        public Form Form { get { return m_Form; } }
        public bool IsOSD { get { return m_Source is OSDForm; } }
        public PageControl PageControl { get { return m_PageControl; } }
        public ComponentHost RootComponentHost { get { return m_Root; } }
        /// <summary>
        /// Null until the page is in its tab (Mono raises the tab change while the first tab is added, before its page).
        /// </summary>
        public ComponentHost SelectedComponentHost
        {
            get { return m_PageControl.Parent == null ? null : m_SelectedComponentHost; }
            internal set { m_SelectedComponentHost = value; }
        }
        /// <summary>The cut component; one for all forms, so it can be pasted into another form.</summary>
        public ComponentHost CutComponent { get { return m_Manager.CutComponent; } }
        /// <summary>The copied properties; one set for all forms.</summary>
        public CopiedProperties CopiedProperties { get { return m_Manager.CopiedProperties; } set { m_Manager.CopiedProperties = value; } }
        internal RudoTree RudoTree { get { return m_Manager.RudoTree; } }

        /// <summary>
        /// (Re)creates the edited form, applies the skin (null: none) and builds the component hosts.
        /// </summary>
        internal void Load(SkinObjectCollection skins)
        {
            SkinForm old = m_Form;
            m_Form = SkinForm.CreateDefaulteSkinForm(m_Source.GetType(), true);
            m_Hosts.Clear();
            m_Root = AddHosts(null, m_Form, false);
            if (skins != null)
            {
                skins.ApplyTo(m_Form);
                foreach (SkinObject obj in skins)
                {
                    object component = obj.FormType == m_Form.GetType().FullName ? SkinObject.Find(m_Form, obj.Name) : null;
                    if (component != null && obj.Added && !m_Hosts.ContainsKey(component))
                        AddHosts(GetHost(SkinObject.Find(m_Form, obj.Parent)), component, true);
                    if (component != null)
                        m_Hosts[component].m_Deleted = obj.Deleted;
                }
            }
            m_SelectedComponentHost = m_Root;
            m_Form.TopLevel = false;
            m_PageControl.SetForm(m_Form, old);
        }

        private ComponentHost AddHosts(ComponentHost parent, object component, bool added)
        {
            string name = SkinObject.GetName(component);
            object defaultComponent = added ? Activator.CreateInstance(component.GetType()) : SkinObject.Find(m_Source, name);
            ComponentHost host = new ComponentHost(this, parent, component, defaultComponent ?? component, added);
            m_Hosts[component] = host;
            HookSelect(host);
            foreach (object child in SkinObject.GetChildren(component))
                AddHosts(host, child, added);
            return host;
        }

        private void HookSelect(ComponentHost host)
        {
            if (host.Component is Control)
                ((Control)host.Component).MouseDown += delegate { m_Manager.Select(host); };
            else if (host.Component is ToolStripItem)
                ((ToolStripItem)host.Component).MouseDown += delegate { m_Manager.Select(host); };
        }

        internal ComponentHost GetHost(object component)
        {
            ComponentHost host;
            return component != null && m_Hosts.TryGetValue(component, out host) ? host : null;
        }

        /// <summary>
        /// The hosts in tree order, parents first.
        /// </summary>
        public List<ComponentHost> GetComponentHosts()
        {
            List<ComponentHost> list = new List<ComponentHost>();
            AddInOrder(m_Root, list);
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
            return ch != null && GetHost(ch.Component) == ch;
        }

        public ComponentHost GetComponentHost(string name)
        {
            foreach (ComponentHost host in m_Hosts.Values)
                if (host.Name == name)
                    return host;
            return null;
        }

        public bool ExistName(string name)
        {
            return name != null && GetComponentHost(name) != null;
        }

        /// <summary>
        /// The skin values of this form: every component with its place, and the values that differ from the application's.
        /// </summary>
        public List<SkinObject> GetSkinObjects()
        {
            List<SkinObject> list = new List<SkinObject>();
            foreach (ComponentHost host in GetComponentHosts())
            {
                SkinObject obj = new SkinObject();
                obj.FormType = m_Form.GetType().FullName;
                obj.Name = host.Name;
                obj.Type = host.Type.FullName + ", " + host.Type.Assembly.GetName().Name;
                obj.Parent = host.Parent == null ? null : host.Parent.Name;
                obj.Added = host.IsAdded;
                obj.Deleted = host.IsDeleted;
                obj.Index = host.Parent == null ? 0 : host.Parent.Children.IndexOf(host);
                foreach (PropertyDescriptor pd in SkinObject.GetSkinProperties(host.Component))
                {
                    string text = SkinValue.ToText(pd.GetValue(host.Component), pd.PropertyType);
                    if (host.IsAdded || text != SkinValue.ToText(pd.GetValue(host.DefaultComponent), pd.PropertyType))
                        obj.Values[pd.Name] = text;
                }
                list.Add(obj);
            }
            return list;
        }

        /// <summary>
        /// Sets a property as one undo step.
        /// </summary>
        internal void SetProperty(ComponentHost ch, PropertyDescriptor pd, object value)
        {
            object old = pd.GetValue(ch.Component);
            RudoTree.Do("Set " + ch.Name + "." + pd.Name, delegate { pd.SetValue(ch.Component, value); }, delegate { pd.SetValue(ch.Component, old); });
        }

        public void Rename(ComponentHost ch, string newName)
        {
            string old = ch.Name;
            if (!ch.CanRename || newName == old || ExistName(newName)) return;
            PropertyDescriptor pd = TypeDescriptor.GetProperties(ch.Component)["Name"];
            RudoTree.Do("Rename '" + old + "' to '" + newName + "'", delegate { pd.SetValue(ch.Component, newName); }, delegate { pd.SetValue(ch.Component, old); });
        }

        public void AddComponent(ComponentHost parent, Type type, Point location, Size size)
        {
            if (parent == null || !parent.Accepts(type)) return;
            object component = Activator.CreateInstance(type);
            string baseName = char.ToLower(type.Name[0]) + type.Name.Substring(1);
            int n = 1;
            while (ExistName(baseName + n)) n++;
            TypeDescriptor.GetProperties(component)["Name"].SetValue(component, baseName + n);
            if (component is Control)
            {
                ((Control)component).Location = location;
                ((Control)component).Size = size;
            }
            else
                ((ToolStripItem)component).Text = baseName + n;
            ComponentHost host = AddHosts(parent, component, true);
            RudoTree.Do("Add '" + host.Name + "'", delegate { m_Hosts[component] = host; SkinObject.Insert(parent.Component, component, 0); },
                delegate { SkinObject.Remove(parent.Component, component); m_Hosts.Remove(component); });
            m_Manager.Select(host);
        }

        /// <summary>
        /// Marks a component to be moved by PasteTo; null cancels.
        /// </summary>
        public void Cut(ComponentHost ch)
        {
            m_Manager.CutComponent = ch == null || ch.CanCut ? ch : null;
            m_Manager.UpdateTreeView();
        }

        /// <summary>
        /// Moves the cut component into the target, in this form or from another one.
        /// </summary>
        public void PasteTo(ComponentHost target)
        {
            ComponentHost cut = CutComponent;
            if (target == null || !target.CanPaste(cut)) return;
            FormHost from = cut.m_FormHost;
            ComponentHost oldParent = cut.m_Parent;
            int oldIndex = oldParent.Children.IndexOf(cut);
            RudoTree.Do("Paste '" + cut.Name + "' to '" + target.Name + "'",
                delegate { Move(cut, from, oldParent, this, target, 0); },
                delegate { Move(cut, this, target, from, oldParent, oldIndex); });
            m_Manager.CutComponent = null;
            m_Manager.Select(cut);
        }

        private static void Move(ComponentHost ch, FormHost from, ComponentHost oldParent, FormHost to, ComponentHost newParent, int index)
        {
            SkinObject.Remove(oldParent.Component, ch.Component);
            foreach (ComponentHost host in from.SubTree(ch))
            {
                from.m_Hosts.Remove(host.Component);
                to.m_Hosts[host.Component] = host;
                host.m_FormHost = to;
            }
            ch.m_Parent = newParent;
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
            ComponentHost parent = ch.m_Parent;
            if (ch.IsAdded)
            {
                int index = parent.Children.IndexOf(ch);
                List<ComponentHost> subTree = SubTree(ch);
                RudoTree.Do("Delete '" + ch.Name + "'",
                    delegate { SkinObject.Remove(parent.Component, ch.Component); foreach (ComponentHost h in subTree) m_Hosts.Remove(h.Component); },
                    delegate { foreach (ComponentHost h in subTree) m_Hosts[h.Component] = h; SkinObject.Insert(parent.Component, ch.Component, index); });
                if (CutComponent == ch) m_Manager.CutComponent = null;
            }
            else
                RudoTree.Do("Delete '" + ch.Name + "'", delegate { SetDeleted(ch, true); }, delegate { SetDeleted(ch, false); });
            m_Manager.Select(parent);
        }

        public void Restore(ComponentHost ch)
        {
            if (ch == null || !ch.CanRestore) return;
            RudoTree.Do("Restore '" + ch.Name + "'", delegate { SetDeleted(ch, false); }, delegate { SetDeleted(ch, true); });
        }

        private static void SetDeleted(ComponentHost ch, bool deleted)
        {
            ch.m_Deleted = deleted;
            SkinObject.SetDeleted(ch.Component, deleted);
        }

        public void BringToFront(ComponentHost ch)
        {
            if (ch != null && ch.CanBringToFront) SetIndex(ch, 0, "Bring '" + ch.Name + "' to front");
        }

        public void SendToBack(ComponentHost ch)
        {
            if (ch != null && ch.CanSendToBack) SetIndex(ch, ch.m_Parent.Children.Count - 1, "Send '" + ch.Name + "' to back");
        }

        private void SetIndex(ComponentHost ch, int index, string comment)
        {
            object parent = ch.m_Parent.Component;
            int old = ch.m_Parent.Children.IndexOf(ch);
            RudoTree.Do(comment, delegate { SkinObject.Insert(parent, ch.Component, index); }, delegate { SkinObject.Insert(parent, ch.Component, old); });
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
                PropertyDescriptor pd = Array.Find(properties, delegate (PropertyDescriptor p) { return p.Name == property.Name && p.PropertyType == property.Type; });
                if (pd == null || !property.Apply) continue;
                object value = property.Value, old = pd.GetValue(ch.Component);
                redo.Add(delegate { pd.SetValue(ch.Component, value); });
                undo.Insert(0, delegate { pd.SetValue(ch.Component, old); });
            }
            RudoTree.Do("Apply properties of '" + CopiedProperties.Source + "' to '" + ch.Name + "'",
                delegate { foreach (Action a in redo) a(); }, delegate { foreach (Action a in undo) a(); });
        }

        /// <summary>
        /// Shows a running instance of the form with the current skin.
        /// </summary>
        public void ShowTestForm()
        {
            SkinForm form = SkinForm.CreateDefaulteSkinForm(m_Source.GetType(), false);
            SkinObjectCollection skins = new SkinObjectCollection();
            skins.AddRange(GetSkinObjects());
            skins.ApplyTo(form);
            m_Manager.AddTestForm(form);
            form.Show();
        }

        /// <summary>
        /// The form as it looks (over the TV picture, if one is loaded), scaled to the size.
        /// </summary>
        public Bitmap GetScreenShot(Size size)
        {
            Image tv = m_PageControl.Controls[1].BackgroundImage;
            Size full = tv != null ? m_PageControl.Controls[1].Size : m_Form.Size;
            using (Bitmap bitmap = new Bitmap(full.Width, full.Height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    if (tv != null)
                        g.DrawImage(tv, new Rectangle(Point.Empty, full));
                    Render(g, m_Form, tv != null ? m_Form.Location : Point.Empty);
                }
                return new Bitmap(bitmap, size);
            }
        }

        /// <summary>
        /// Draws a control and then its children, last to first (Mono's DrawToBitmap paints no children).
        /// </summary>
        private void Render(Graphics g, Control control, Point at)
        {
            if (control.Width <= 0 || control.Height <= 0) return;
            using (Bitmap bitmap = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
                g.DrawImage(bitmap, at);
            }
            Size border = control.Size - control.ClientSize;
            Point client = new Point(at.X + border.Width / 2, at.Y + border.Height - border.Width / 2);
            for (int i = control.Controls.Count - 1; i >= 0; i--)
            {
                Control child = control.Controls[i];
                ComponentHost host = GetHost(child);
                if (host == null || !host.IsDeleted)
                    Render(g, child, new Point(client.X + child.Left, client.Y + child.Top));
            }
        }

        public void Refresh()
        {
            m_PageControl.Refresh();
        }

        public override string ToString()
        {
            return FormName;
        }
    }
}
