/*
 * Groups the M3U sources of one TvSourcesTemplate under a single provider type, creating one
 * TemplateM3uListProvider per template URL item. Each item's Enabled2 flag drives filtering in
 * GetProviders. Save and Load store that flag per item ID. On the device's first load, the flag
 * decides which providers are queued for update.
 */
using System.Collections.Generic;
using BaseTypes;

namespace Providers
{
    public class TemplateM3uListProviderType : IptvProviderType
    {
        public TemplateM3uListProviderType(DeviceIDWT devID, Providers.TvSourcesTemplates.TvSourcesTemplate t) :
            base(devID)
        {
            m_Template = t;

            foreach(Providers.TvSourcesTemplates.TvSourcesTemplate.UrlItem tu in t.Urls)
            {
                // Each child device ID takes the URL item's ID but keeps the parent's SubID and
                // tuner type, so each URL gets its own device identity.
                TemplateM3uListProvider tp = new TemplateM3uListProvider(
                    new DeviceIDWT(tu.ID, devID.SubID, devID.m_TunerType), this, t, tu);
                _Providers.Add(tp);
            }
        }

        public string WebSite
        {
            get
            {
                if (m_Template != null)
                    return m_Template.Site;
                else return "";
            }
        }

        public Providers.TvSourcesTemplates.TvSourcesTemplate Template
        {
            get
            {
                return m_Template;
            }
        }

        #region override Provider
        public override List<Provider> GetProviders(EGetProvidersType type)
        {
            List<Provider> list = new List<Provider>();

            foreach (TemplateM3uListProvider tp in _Providers)
            {
                // With the Disabled bit set, every child is returned; otherwise only children
                // whose Enabled2 is true are returned, so three URLs with one disabled yield two.
                if (((type & EGetProvidersType.Disabled) != 0) || tp.TemplateItem.Enabled2)
                    list.Add(tp);
            }

            return list;
        }

        public override string GetCaption()
        {
            if (m_Template != null)
                return m_Template.Caption;
            else return "";
        }

        public override bool IsNeedSubItemsInTree()
        {
            return false;
        }

        public override bool IsPossibleMoreOneProviders()
        {
            return false;
        }

        public override bool IsRequestSetup()
        {
            return false;
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);

            foreach (Providers.TvSourcesTemplates.TvSourcesTemplate.UrlItem tu in m_Template.Urls)
            {
                // Writes one key per URL item, "Item_Enabled_" followed by its ID. Load reads the
                // same keys and falls back to DefaultEnabled for items never saved.
                ini.WriteBool(key, "Item_Enabled_" + tu.ID, tu.Enabled2);
            }
        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            base.Load(ini, key);

            foreach (Providers.TvSourcesTemplates.TvSourcesTemplate.UrlItem tu in m_Template.Urls)
            {
                tu.Enabled2 = ini.ReadBool(key, "Item_Enabled_" + tu.ID, tu.DefaultEnabled);
            }
        }

        public override void StartupInitSettingsAndUpdateProvidersIfNeed(List<Provider> UpdatedProviders)
        {
            // Enabled children are added to UpdatedProviders only on the first load of this
            // device; later startups add nothing.
            if (Providers.Devices.EnabledNetDevicesList.IsFirstDeviceLoad(this.GetDeviceID(), true))
            {
                foreach (TemplateM3uListProvider tp in _Providers)
                {
                    if (tp.TemplateItem.Enabled2)
                        UpdatedProviders.Add(tp);
                }
            }
        }
        #endregion

        #region private fields
        /// <summary>
        /// When this is null, WebSite and GetCaption return empty strings.
        /// </summary>
        private Providers.TvSourcesTemplates.TvSourcesTemplate m_Template = null;
        private List<TemplateM3uListProvider> _Providers = new List<TemplateM3uListProvider>();
        #endregion
    }
}
