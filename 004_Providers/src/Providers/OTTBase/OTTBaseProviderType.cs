/*
 * Base type for an online service: it owns the service's TV and film providers, the account fields
 * and the API server address, and hands out an API manager that each subclass supplies. Save
 * writes the account and server settings under the type's ini key after the base type's own
 * values, and Load reads them back in the same way. Each read falls back to the current value, so
 * defaults from SetDefault survive a Load when a key is missing. The type's setup state and its
 * dialog are those of its TV provider.
 */
using System.Collections.Generic;
using BaseTypes;

namespace Providers.OTTBase
{
    /// <summary>
    /// An online service: its TV provider (and film provider), the account and the API server,
    /// kept in the providers' ini under the type's section.
    /// </summary>
    public abstract class OTTBaseProviderType : ProviderType
    {
        /// <summary>
        /// Set by subclasses; either one may be null, which GetProviders, IsRequestSetup and
        /// ShowDialog check for.
        /// </summary>
        protected OTTBaseProvider m_TvProvider;
        protected OTTBaseProvider m_VodProvider;
        public string m_Login = "";
        public string m_Password = "";
        public string m_ParentPassword = "";
        public bool m_bUseHLS;
        public string ApiServerUrl { get; set; }

        public OTTBaseProviderType(DeviceIDWT devID)
            : base(devID)
        {
        }

        /// <summary>
        /// Run before Load, these defaults become the fallbacks that Load keeps for missing keys.
        /// </summary>
        protected void SetDefault()
        {
            ApiServerUrl = GetDefaultApiServerUrl();
            m_bUseHLS = IsNeedUseHLS();
        }

        public OTTBaseProvider GetTvProvider()
        {
            return m_TvProvider;
        }

        public OTTBaseProvider GetVodProvider()
        {
            return m_VodProvider;
        }

        public IProviderExtApi GetProviderExtApi()
        {
            // The API manager itself serves as the IProviderExtApi.
            return GetApiManager();
        }

        /// <summary>
        /// Where the service's relative logo and cover paths start.
        /// </summary>
        public virtual string GetLogosRootUrl()
        {
            // Uses the server the user picked when GetApiServerUrlOrNull gives one, otherwise
            // ApiServerUrl.
            return GetApiServerUrlOrNull() ?? ApiServerUrl;
        }

        public virtual string GetSiteUrl()
        {
            return "";
        }

        protected virtual string GetDefaultApiServerUrl()
        {
            return "";
        }

        /// <summary>
        /// The server as the user picks it from GetApiServerUrlCasesOrNull; null without a choice.
        /// </summary>
        public virtual string GetApiServerUrlOrNull()
        {
            return null;
        }

        public virtual void SetApiServerUrl(string s)
        {
            ApiServerUrl = s;
        }

        public virtual string[] GetApiServerUrlCasesOrNull()
        {
            return null;
        }

        public virtual string[] GetApiServerNamesCasesOrNull()
        {
            return null;
        }

        public virtual EpgAliasFileID GetEpgSourceFileID()
        {
            // The EPG alias file is named after the runtime class, so each subclass gets its own
            // file.
            return new EpgAliasFileID(GetType().Name);
        }

        internal abstract ApiManagerBase GetApiManager();

        public virtual bool IsRequestParentPassword()
        {
            return true;
        }

        public virtual bool IsNeedUseHLS()
        {
            return false;
        }

        public override string GetCaption()
        {
            // Uses the DeviceInfo name when present, otherwise the class name.
            if (DeviceInfo != null)
                return DeviceInfo.Name;
            return GetType().Name;
        }

        public override void GetProviders(List<Provider> list, EGetProvidersType type)
        {
            if (m_TvProvider != null)
                list.Add(m_TvProvider);
            if (m_VodProvider != null)
                list.Add(m_VodProvider);
            // Adds the TV provider, then the film provider, ahead of whatever the base adds.
            base.GetProviders(list, type);
        }

        public override bool IsRequestSetup()
        {
            // Without a TV provider no setup is ever requested.
            return m_TvProvider != null && m_TvProvider.IsRequestSetup();
        }

        public override void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
        {
            if (m_TvProvider != null)
                m_TvProvider.ShowDialog(owner, result_action);
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);
            ini.WriteString(key, "Login", m_Login);
            ini.WriteString(key, "Password", m_Password);
            ini.WriteString(key, "ParentPassword", m_ParentPassword);
            ini.WriteString(key, "ApiServerUrl", ApiServerUrl);
            ini.WriteBool(key, "HLS", m_bUseHLS);
        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            base.Load(ini, key);
            // Each read passes the current value as the default, so a missing key changes nothing.
            m_Login = ini.ReadString(key, "Login", m_Login);
            m_Password = ini.ReadString(key, "Password", m_Password);
            m_ParentPassword = ini.ReadString(key, "ParentPassword", m_ParentPassword);
            ApiServerUrl = ini.ReadString(key, "ApiServerUrl", ApiServerUrl);
            m_bUseHLS = ini.ReadBool(key, "HLS", m_bUseHLS);
        }
    }
}
