using System;
using System.IO;
using System.Xml;
using Tools;
using Providers.OTTBase;

namespace Providers.SyneNia.API
{
//     set?sid=xxx&var=media_server_id&val=xxxx
//     <media_server_id>xxx</media_server_id>
// 
//     error
//     <error>
//     <code>None</code>
//     <message>Unable to set value.[GW,AppException.CannotSetValue: value: SomeText, variable: media_server_id].</message>
//     <status_code>400</status_code>
//     </error> 

    internal class SetSettingsCommand : SetSettingsBaseCommand
    {
        /// <summary>
        /// One step only: sending the media server choice.
        /// </summary>
        enum ESteps { Server }

        /// <summary>
        /// needUdate is true only when the requested source server differs, ignoring case, from the
        /// one held in the shared session settings.
        /// </summary>
        internal SetSettingsCommand(ApiManagerBase manager,
                                    SessionSettings ss,
                                    out bool needUdate,
                                    bool bUpdateListAfterSettings)
                                    : base(manager, ss,bUpdateListAfterSettings)
        {
            needUdate = false;
            if (CfgString.ToLower(ApiManagerBase.m_SessionSettings.m_SourceServer) != CfgString.ToLower(ss.m_SourceServer))
            {
                needUdate = true;                        // always reload if changed source server
            }
        }
    
      protected override string MakeUrl()
        {
            // The server value goes into the query string as is, with no escaping.
            return string.Format("{0}/set?sid={1}&var=media_server_id&val={2}",
                ApiManagerBase.GetProviderType().ApiServerUrl, ApiManagerBase.m_Session.m_SID, m_Settings.m_SourceServer);
        }
    
       /// <summary>
       /// Returns null on success; otherwise the error text from an error element, or a fixed
       /// message if parsing throws.
       /// </summary>
       protected override string ParseResult(string text)
        {
            string result = null;
            try
            {
                using (StringReader stringReader = new StringReader(text))
                using (XmlReader xmlReader = MyFileFunctions.CreateXmlReader(stringReader))
                {
                    while (xmlReader.Read())
                    {
                        if (xmlReader.IsStartElement())
                        {
                            switch (CfgString.ToLower(xmlReader.Name))
                            {
                                case "media_server_id":
                                    // The server echoed in the reply overwrites the requested
                                    // value in these settings.
                                    m_Settings.m_SourceServer = xmlReader.ReadString();
                                    break;

                                case "error":
                                    // If both elements appear, the error wins and the server in
                                    // use is kept.
                                    result = ((ApiManager)ApiManagerBase).ErrorXmlHelper(xmlReader);
                                    break;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception, including a malformed reply, ends up here rather than reaching
                // the caller.
                result = "Crash in parser!!!";
                ApiManagerBase.m_Log.WriteLine("Crash in SetSettingsCommand Xml parser");
            }
            // On rejection the requested server is put back to the one in use, so the settings
            // committed after this step match what the server holds.
            if (!string.IsNullOrEmpty(result))
                m_Settings.m_SourceServer = ApiManagerBase.m_SessionSettings.m_SourceServer;
            return result;
        }
    }
}
