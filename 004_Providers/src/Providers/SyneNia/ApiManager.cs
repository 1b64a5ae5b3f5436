using Providers.OTTBase;
using BaseTypes;

namespace Providers.SyneNia
{
    /// <summary>
    /// The API of the SyneNia family of services. Each service type keeps its own manager, so the
    /// type is held per instance.
    /// </summary>
    internal class ApiManager : ApiManagerBase
    {
        private OTTBaseProviderType m_ProviderType;

        /// <summary>
        /// Reads an error element to its end; returns its message ("error" without one).
        /// </summary>
        internal string ErrorXmlHelper(System.Xml.XmlReader reader)
        {
            string err = "error";
            int depth = reader.Depth;
            while (reader.Read() && reader.Depth > depth)
            {
                if (reader.IsStartElement() && Tools.CfgString.ToLower(reader.Name) == "message")
                    err = reader.ReadString();
            }
            m_Log.WriteLine("Message: " + err);
            return err;
        }

        public override OTTBaseProviderType GetProviderType()
        {
            return m_ProviderType;
        }

        protected override void SetProviderType(OTTBaseProviderType prov)
        {
            m_ProviderType = prov;
        }

        internal override DeviceID GetVodDeviceID()
        {
            return DeviceID.Empty();
        }

        protected override LoginBaseCommand MakeLoginCommand()
        {
            return new API.LoginCommand(this);
        }

        protected override LogoutBaseCommand MakeLogoutCommand()
        {
            return new API.LogoutCommand(this);
        }

        protected override GetUrlBaseCommand MakeGetUrlCommand(GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi)
        {
            return new API.GetUrlCommand(this, prms, resultApi);
        }

        protected override GetSettingsBaseCommand MakeGetSettingsCommand(OTTBaseProvider.OnReceiveSettinsEventHandler proc)
        {
            return new API.GetSettingsCommand(this, proc);
        }

        /// <summary>
        /// Null when the server choice is unchanged.
        /// </summary>
        protected override SetSettingsBaseCommand MakeSetSettingsCommand(SessionSettings ss, bool bUpdateListAfterSettings)
        {
            bool bHasChanges;
            API.SetSettingsCommand c = new API.SetSettingsCommand(this, ss, out bHasChanges, bUpdateListAfterSettings);
            return bHasChanges ? c : null;
        }
    }
}
