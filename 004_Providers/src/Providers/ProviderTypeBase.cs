using System.Collections.Generic;
using BaseTypes;

namespace Providers
{
    /// <summary>
    /// A TV source: the tuner node of the sources tree. It owns its providers (one, or one per
    /// dish position of a satellite tree) and keeps their settings in the providers' ini.
    /// </summary>
    public abstract class ProviderType : TvSourceItem
    {
        protected Provider m_SignleProvider;
        DeviceIDWT m_DeviceID;
        /// <summary>
        /// The first item under the tuner (for a satellite tuner: its LNB, switch or positioner).
        /// </summary>
        TvSourceItem m_Port;

        public Devices.DeviceInfoWrapper DeviceInfo;

        public ProviderType(DeviceIDWT devID)
            : base(null)
        {
            m_DeviceID = devID;
        }

        public override ProviderType GetTuner()
        {
            return this;
        }

        public override EObjID GetID()
        {
            return EObjID.Tuner;
        }

        public virtual DeviceID GetDeviceID()
        {
            return m_DeviceID.m_ID;
        }

        public DeviceIDWT GetDeviceIDWT()
        {
            return m_DeviceID;
        }

        public virtual string GetCaption()
        {
            if (DeviceInfo != null)
                return DeviceInfo.Name;
            return m_SignleProvider != null ? m_SignleProvider.GetCaption() : "";
        }

        /// <summary>
        /// True for a tuner whose tree has items under it (satellite equipment).
        /// </summary>
        public virtual bool IsNeedSubItemsInTree()
        {
            return false;
        }

        public virtual bool IsUserCaption()
        {
            return false;
        }

        public virtual void SetUserCaption(string cap)
        {
        }

        public virtual string GetUserCaption()
        {
            return GetCaption();
        }

        /// <summary>
        /// Called once the user added the source.
        /// </summary>
        public virtual void OnNewProviderTypeAdded(bool needScanIfNeed)
        {
        }

        public virtual List<Provider> GetProviders(EGetProvidersType type)
        {
            List<Provider> list = new List<Provider>();
            GetProviders(list, type);
            return list;
        }

        public override void GetProviders(List<Provider> list, EGetProvidersType type)
        {
            if (m_SignleProvider != null)
                list.Add(m_SignleProvider);
            base.GetProviders(list, type);
        }

        public virtual bool IsRequestSetup()
        {
            return m_SignleProvider != null && m_SignleProvider.IsRequestSetup();
        }

        /// <summary>
        /// Called on the program's start; a source adds the providers it wants updated now.
        /// </summary>
        public virtual void StartupInitSettingsAndUpdateProvidersIfNeed(List<Provider> UpdatedProviders)
        {
        }

        public override int GetPortCount()
        {
            return IsNeedSubItemsInTree() ? 1 : 0;
        }

        public override void SetPort(int idx, TvSourceItem child)
        {
            m_Port = child;
        }

        public override TvSourceItem GetPort(int idx)
        {
            return m_Port;
        }

        /// <summary>
        /// The tuner is the top of the tree: it sets the device of the tuning.
        /// </summary>
        public override void UpdateProviderParamsFromTree(TvSourceItem child, Provider prov)
        {
            prov.ProviderParams.m_DeviceID = GetDeviceID();
            prov.ProviderParams.m_TunerType = m_DeviceID.m_TunerType;
        }

        public override void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
        {
            if (m_SignleProvider != null)
                m_SignleProvider.ShowDialog(owner, result_action);
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            if (m_SignleProvider != null)
                m_SignleProvider.Save(ini, key);
            base.Save(ini, key);
        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            if (m_SignleProvider != null)
                m_SignleProvider.Load(ini, key);
            base.Load(ini, key);
        }
    }

    /// <summary>
    /// The base of the sources that come over the network (lists, online services).
    /// </summary>
    public class BaseNetProviderType : ProviderType
    {
        public BaseNetProviderType(DeviceIDWT devID)
            : base(devID)
        {
        }
    }
}
