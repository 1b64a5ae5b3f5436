/*
 * Sends changed settings to the server, one request per changed value. The constructor compares
 * the requested SessionSettings with the manager's current ones. It queues a step for each of
 * bitrate, stream server and HTTP caching that differs, and needUdate tells the caller whether
 * there is anything to send. MakeUrl builds the request for the step at m_Step. ParseResult checks
 * the reply and, on error, puts that step's old value back into m_Settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Providers.CydanorTV;
using Providers.OTTBase;
using Tools;

namespace Providers.CydanorTV.API
{
    internal class SetSettingsCommand : SetSettingsBaseCommand
    {
        /// <summary>
        /// Holds the changed values in the order they are checked (bitrate, server, then caching);
        /// m_Step is used as an index into this list.
        /// </summary>
        List<ESteps> Steps = new List<ESteps>();
        internal SetSettingsCommand(ApiManagerBase manager, SessionSettings ss, out bool needUdate, bool bUpdateListAfterSettings)
            : base(manager, ss, bUpdateListAfterSettings)
        {
            if (ApiManagerBase.m_SessionSettings.m_Bitrate != ss.m_Bitrate)
                Steps.Add(ESteps.Bitrate);
            // Server names are compared without regard to case, so a change of letter case alone
            // queues no step.
            if (CfgString.ToLower(ApiManagerBase.m_SessionSettings.m_SourceServer) != CfgString.ToLower(ss.m_SourceServer))
                Steps.Add(ESteps.Server);
            if (ApiManagerBase.m_SessionSettings.m_HttpCaching != ss.m_HttpCaching)
                Steps.Add(ESteps.HttpCaching);
            // False when nothing differs; GetStepsCount then reports zero.
            needUdate = Steps.Count > 0;
        }
        enum ESteps
        {
            Bitrate,
            HttpCaching,
            Server,
        }

        protected override int GetStepsCount()
        {
            return Steps.Count;
        }
        protected override string MakeUrl()
        {
            string stepUrl = "";
            // m_Step must lie within Steps. Every ESteps value has a case, so stepUrl is filled
            // for any queued step.
            switch (Steps[m_Step])
            {
                case ESteps.Bitrate:
                    stepUrl = "&var=bitrate&val=" + m_Settings.m_Bitrate;
                    break;
                case ESteps.HttpCaching:
                    stepUrl = "&var=http_caching&val=" + m_Settings.m_HttpCaching;
                    break;
                case ESteps.Server:
                    stepUrl = "&var=stream_server&val=" + m_Settings.m_SourceServer;
                    break;
            }
            if (stepUrl != "")
            {
                // The session pair goes in front of the var/val pair; for bitrate, for example,
                // the query ends in &var=bitrate&val= followed by the new value.
                stepUrl = string.Format("{0}/settings_set?{1}={2}", ApiManagerBase.GetProviderType().ApiServerUrl, ApiManagerBase.m_Session.m_SidName, ApiManagerBase.m_Session.m_SID) + stepUrl;
            }
            return stepUrl;
        }
        protected override string ParseResult(string text)
        {
            // Null means success, which is what a reply without an error element returns.
            string err = null;
            try
            {
                using (StringReader sr = new StringReader(text))
                using (XmlReader reader = MyFileFunctions.CreateXmlReader(sr))
                {
                    while (reader.Read())
                    {
                        if (reader.IsStartElement())
                        {
                            string name = CfgString.ToLower(reader.Name);
                            switch (name)
                            {
                                case "error":
                                    err = ((ApiManager)ApiManagerBase).ErrorXmlHelper(reader);
                                    break;
                            }
                        }
                    }
                }
            }
            catch
            {
                err = "Crash in parser!!!";
                ApiManagerBase.m_Log.WriteLine("Crash in SetSettingsCommand Xml parser");
            }
            // Restoring the current value keeps m_Settings in line with what the server still
            // holds for the failed step; steps that succeeded keep their new values.
            if (!string.IsNullOrEmpty(err))
            { // error -> use old value
                switch (Steps[m_Step])
                {
                    case ESteps.Bitrate:
                        m_Settings.m_Bitrate = ApiManagerBase.m_SessionSettings.m_Bitrate;
                        break;
                    case ESteps.Server:
                        m_Settings.m_SourceServer = ApiManagerBase.m_SessionSettings.m_SourceServer;
                        break;
                    case ESteps.HttpCaching:
                        m_Settings.m_HttpCaching = ApiManagerBase.m_SessionSettings.m_HttpCaching;
                        break;
                }
            }
            return err;
        }
    }
}
