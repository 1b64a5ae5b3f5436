/*
 * API manager for Cydanor TV. It plugs the provider's own command classes into the shared
 * ApiManagerBase, holds the provider type in a static field and lazily creates one VOD source. It
 * also offers ErrorXmlHelper, which the command parsers call to turn an error element in a reply
 * into a message and a code.
 */
using System;
using Providers.Devices;
using Providers.CydanorTV.API;
using VOD;
using Providers.OTTBase;
using BaseTypes;

namespace Providers.CydanorTV
{
    internal class ApiManager : ApiManagerBase
    {
        /// <summary>
        /// Static, so every ApiManager instance sees the provider type passed to SetProviderType.
        /// </summary>
        private static CydanorTvProviderType g_ProviderType;
        /// <summary>
        /// Shared instance; CydanorTvVodSource passes it to its base constructor.
        /// </summary>
        public static ApiManager g_CydanorApi = new ApiManager();

        private CydanorTvVodSource CydanorTvVodSource;

        #region Helpers
        /// <summary>
        /// Scans from the reader's current position to the end of the document. Each message or
        /// code element overwrites the previous one, so the last one wins. With neither present,
        /// the result is "error" and code is 0.
        /// </summary>
        internal string ErrorXmlHelper(System.Xml.XmlReader reader, out int code)
        {
            string err = "error";
            code = 0;
            do
            {
                // In a do-while loop, continue jumps to the Read condition, so non-element nodes
                // are simply skipped.
                if (!reader.IsStartElement()) continue;

                switch (Tools.CfgString.ToLower(reader.Name))
                {
                    case "message":
                        err = reader.ReadString();
                        m_Log.WriteLine("Message: " + err);
                        break;
                    case "code":
                        code = Tools.MyStrings.SafeToInt(reader.ReadString());
                        m_Log.WriteLine("Code: " + code);
                        break;
                }
            } while (reader.Read());

            return err;
        }

        internal string ErrorXmlHelper(System.Xml.XmlReader reader)
        {
            int code;
            return ErrorXmlHelper(reader, out code);
        }
        #endregion

        #region Base params

        public override OTTBaseProviderType GetProviderType()
        {
            return g_ProviderType;
        }

        protected override void SetProviderType(Providers.OTTBase.OTTBaseProviderType prov)
        {
            g_ProviderType = (CydanorTvProviderType)prov;
        }

        internal override DeviceID GetVodDeviceID()
        {
            return VirtualDevID.g_CydanorVodDeviceID.m_ID;
        }

        protected override LoginBaseCommand MakeLoginCommand()
        {
            return new Providers.CydanorTV.API.LoginCommand(this);
        }

        protected override LogoutBaseCommand MakeLogoutCommand()
        {
            return new Providers.CydanorTV.API.LogoutCommand(this);
        }

        protected override GetUrlBaseCommand MakeGetUrlCommand(GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi)
        {
            return new Providers.CydanorTV.API.GetUrlCommand(this, prms, resultApi);
        }

        protected override GetSettingsBaseCommand MakeGetSettingsCommand(OTTBaseProvider.OnReceiveSettinsEventHandler proc)
        {
            return new Providers.CydanorTV.API.GetSettingsCommand(this, proc);
        }
        /// <summary>
        /// The command's constructor reports through bHasChanges whether it found anything to
        /// change; with nothing to change, null is returned instead of a command.
        /// </summary>
        protected override SetSettingsBaseCommand MakeSetSettingsCommand(SessionSettings ss, bool bUpdateListAfterSettings)
        {
            bool bHasChanges = false;
            Providers.CydanorTV.API.SetSettingsCommand c = new Providers.CydanorTV.API.SetSettingsCommand(this, ss, out bHasChanges, bUpdateListAfterSettings);
            if (!bHasChanges)
            {
                c = null;
            }
            return c;

        }

        #endregion

        #region Ext API
        /// <summary>
        /// Created on first call and reused afterwards, so the genre cache inside it lives as long
        /// as this manager.
        /// </summary>
        public override VOD.IVodSource ProviderExtApi_GetVodSource()
        {
            if (CydanorTvVodSource == null)
            {
                CydanorTvVodSource = new CydanorTvVodSource();
            }
            return CydanorTvVodSource;
        }

        #endregion
    }
}
