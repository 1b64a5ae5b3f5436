using System.Collections.Generic;
using BaseTypes;
using Providers.Satellite.Objects;

namespace Providers
{
    /// <summary>
    /// A node of the TV sources tree: a tuner (ProviderType) and, under a satellite tuner, its
    /// switches, positioners, LNBs and dish positions. Children hang on numbered ports.
    /// </summary>
    public class TvSourceItem : MenuTree.IItemTag
    {
        public enum EObjID { Tuner, LNB, Switch, Positioner, SatPosition }

        public enum EObjectFindMode
        {
            /// <summary>
            /// Only a provider that can tune the channel.
            /// </summary>
            SupportTunings,
            /// <summary>
            /// Any provider of the channel's device.
            /// </summary>
            Any,
        }

        TvSourceItem m_Parent;
        protected MenuTree.Item m_TreeNode;

        public TvSourceItem(TvSourceItem parent)
        {
            m_Parent = parent;
        }

        public TvSourceItem GetParent()
        {
            return m_Parent;
        }

        public virtual ProviderType GetTuner()
        {
            return m_Parent == null ? null : m_Parent.GetTuner();
        }

        public virtual EObjID GetID()
        {
            return EObjID.Tuner;
        }

        public virtual int GetPortCount()
        {
            return 0;
        }

        public virtual void SetPort(int idx, TvSourceItem child)
        {
        }

        public virtual TvSourceItem GetPort(int idx)
        {
            return null;
        }

        internal virtual void CreateMenuTree(MenuTree.Item item, MenuTree.EMode mode)
        {
            for (int i = 0; i < GetPortCount(); i++)
            {
                if (GetPort(i) != null)
                    GetPort(i).CreateMenuTree(item, mode);
            }
        }

        public virtual string GetToolTip()
        {
            return "";
        }

        /// <summary>
        /// Each item up the tree writes its part of the tuning (DiSEqC ports, LNB) into prov.
        /// </summary>
        public virtual void UpdateProviderParamsFromTree(TvSourceItem child, Provider prov)
        {
            if (m_Parent != null)
                m_Parent.UpdateProviderParamsFromTree(this, prov);
        }

        public virtual void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
        {
        }

        public virtual void GetProviders(List<Provider> list, EGetProvidersType type)
        {
            for (int i = 0; i < GetPortCount(); i++)
            {
                if (GetPort(i) != null)
                    GetPort(i).GetProviders(list, type);
            }
        }

        static string PortKey(string key, int i)
        {
            return key + "_" + i;
        }

        /// <summary>
        /// Writes the item's ID and its children, each in a section of its own (key_port).
        /// </summary>
        internal virtual void Save(ProvidersConfigFile ini, string key)
        {
            ini.WriteInt(key, "ID", (int)GetID());
            for (int i = 0; i < GetPortCount(); i++)
            {
                if (GetPort(i) != null)
                    GetPort(i).Save(ini, PortKey(key, i));
                else
                    ini.ClearSection(PortKey(key, i));
            }
        }

        /// <summary>
        /// Rebuilds the children from their sections.
        /// </summary>
        internal virtual void Load(ProvidersConfigFile ini, string key)
        {
            for (int i = 0; i < GetPortCount(); i++)
            {
                TvSourceItem child = null;
                switch ((EObjID)ini.ReadInt(PortKey(key, i), "ID", -1))
                {
                    case EObjID.LNB: child = new Lnb(this); break;
                    case EObjID.Switch: child = new Switch(this); break;
                    case EObjID.Positioner: child = new Positioner(this); break;
                }
                SetPort(i, child);
                if (child != null)
                    child.Load(ini, PortKey(key, i));
            }
        }

        public static string GetTvSourceItemName(TvSourceItem item)
        {
            string name = item.GetID().ToString();
            for (TvSourceItem p = item.GetParent(); p != null; p = p.GetParent())
                name = p.GetID() + "/" + name;
            return name;
        }
    }
}
