using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DaldeRix.Skins;

namespace DaldeRix.SkinEditor.Design
{
    public delegate void SelectedChangedEventHandler(object sender, SelectedChangedEventArgs e);

    public class SelectedChangedEventArgs : EventArgs
    {
        private ComponentHost _componentHost;

        public SelectedChangedEventArgs(ComponentHost componentHost)
        {
            _componentHost = componentHost;
        }

        public ComponentHost ComponentHost { get { return _componentHost; } }
    }

    /// <summary>
    /// One component of an edited form: the application's own (it keeps its name, can be hidden and restored) or one
    /// the skin added (it can be renamed, cut and deleted).
    /// </summary>
    public class ComponentHost
    {
        internal FormHost _formHost;
        internal ComponentHost _parent;
        private object _component;
        private object _default;
        private bool _added;
        internal bool _deleted;

        internal ComponentHost(FormHost formHost, ComponentHost parent, object component, object defaultComponent, bool added)
        {
            _formHost = formHost;
            _parent = parent;
            _component = component;
            _default = defaultComponent;
            _added = added;
        }

        public string Name { get { return SkinObject.GetName(_component); } }
        public Type Type { get { return _component.GetType(); } }
        public object Component { get { return _component; } }
        /// <summary>The same component as the application (or a new one of its type) makes it: the default values.</summary>
        public object DefaultComponent { get { return _default; } }
        public ComponentHost Parent { get { return _parent; } }
        public bool IsAdded { get { return _added; } }
        public bool IsDeleted { get { return _deleted; } }

        public List<ComponentHost> Children
        {
            get
            {
                List<ComponentHost> children = new List<ComponentHost>();
                foreach (object child in SkinObject.GetChildren(_component))
                {
                    ComponentHost host = _formHost.GetHost(child);
                    if (host != null)
                        children.Add(host);
                }
                return children;
            }
        }

        public bool CanCopyProperties { get { return true; } }
        public bool CanApplyProperties { get { return !_deleted; } }
        public bool CanCut { get { return _added; } }
        public bool CanDelete { get { return _parent != null && !_deleted; } }
        public bool CanRename { get { return _added; } }
        public bool CanBringToFront { get { return _parent != null && !_deleted && _parent.Children.IndexOf(this) > 0; } }
        public bool CanSendToBack { get { return _parent != null && !_deleted && _parent.Children.IndexOf(this) < _parent.Children.Count - 1; } }
        public bool CanRestore { get { return _deleted; } }

        /// <summary>
        /// True when the cut component may be put into this one: a container of its kind (controls into forms and
        /// panels, items into strips and drop-downs), not the component itself nor one inside it.
        /// </summary>
        public bool CanPaste(ComponentHost cut)
        {
            if (cut == null || _deleted)
                return false;
            for (ComponentHost host = this; host != null; host = host._parent)
                if (host == cut) return false;
            return Accepts(cut.Type);
        }

        internal bool Accepts(Type type)
        {
            if (typeof(ToolStripItem).IsAssignableFrom(type))
                return _component is ToolStrip || _component is ToolStripDropDownItem;
            return typeof(Control).IsAssignableFrom(type) && (_component is Form || _component is Panel || _component is GroupBox);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
