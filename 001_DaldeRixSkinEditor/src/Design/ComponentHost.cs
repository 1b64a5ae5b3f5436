using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DaldeRix.Skins;

namespace DaldeRix.SkinEditor.Design
{
    public delegate void SelectedChangedEventHandler(object sender, SelectedChangedEventArgs e);

    public class SelectedChangedEventArgs : EventArgs
    {
        private ComponentHost m_ComponentHost;

        public SelectedChangedEventArgs(ComponentHost componentHost)
        {
            m_ComponentHost = componentHost;
        }

        public ComponentHost ComponentHost { get { return m_ComponentHost; } }
    }

    /// <summary>
    /// One component of an edited form: the application's own (it keeps its name, can be hidden and restored) or one
    /// the skin added (it can be renamed, cut and deleted).
    /// </summary>
    public class ComponentHost
    {
        internal FormHost m_FormHost;
        internal ComponentHost m_Parent;
        private object m_Component;
        private object m_Default;
        private bool m_Added;
        internal bool m_Deleted;

        internal ComponentHost(FormHost formHost, ComponentHost parent, object component, object defaultComponent, bool added)
        {
            m_FormHost = formHost;
            m_Parent = parent;
            m_Component = component;
            m_Default = defaultComponent;
            m_Added = added;
        }

        public string Name { get { return SkinObject.GetName(m_Component); } }
        public Type Type { get { return m_Component.GetType(); } }
        public object Component { get { return m_Component; } }
        /// <summary>The same component as the application (or a new one of its type) makes it: the default values.</summary>
        public object DefaultComponent { get { return m_Default; } }
        public ComponentHost Parent { get { return m_Parent; } }
        public bool IsAdded { get { return m_Added; } }
        public bool IsDeleted { get { return m_Deleted; } }

        public List<ComponentHost> Children
        {
            get
            {
                List<ComponentHost> children = new List<ComponentHost>();
                foreach (object child in SkinObject.GetChildren(m_Component))
                {
                    ComponentHost host = m_FormHost.GetHost(child);
                    if (host != null)
                        children.Add(host);
                }
                return children;
            }
        }

        public bool CanCopyProperties { get { return true; } }
        public bool CanApplyProperties { get { return !m_Deleted; } }
        public bool CanCut { get { return m_Added; } }
        public bool CanDelete { get { return m_Parent != null && !m_Deleted; } }
        public bool CanRename { get { return m_Added; } }
        public bool CanBringToFront { get { return m_Parent != null && !m_Deleted && m_Parent.Children.IndexOf(this) > 0; } }
        public bool CanSendToBack { get { return m_Parent != null && !m_Deleted && m_Parent.Children.IndexOf(this) < m_Parent.Children.Count - 1; } }
        public bool CanRestore { get { return m_Deleted; } }

        /// <summary>
        /// True when the cut component may be put into this one: a container of its kind (controls into forms and
        /// panels, items into strips and drop-downs), not the component itself nor one inside it.
        /// </summary>
        public bool CanPaste(ComponentHost cut)
        {
            if (cut == null || m_Deleted)
                return false;
            for (ComponentHost host = this; host != null; host = host.m_Parent)
                if (host == cut) return false;
            return Accepts(cut.Type);
        }

        internal bool Accepts(Type type)
        {
            if (typeof(ToolStripItem).IsAssignableFrom(type))
                return m_Component is ToolStrip || m_Component is ToolStripDropDownItem;
            return typeof(Control).IsAssignableFrom(type) && (m_Component is Form || m_Component is Panel || m_Component is GroupBox);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
