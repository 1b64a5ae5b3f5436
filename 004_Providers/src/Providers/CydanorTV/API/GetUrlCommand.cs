/*
 * Builds the playback request for a channel or a VOD file and turns the XML reply into a stream
 * URL. MakeUrl picks the endpoint from the type of m_OttID and adds the session id pair. It then
 * appends the parental code and, if set, a start time. GetNewUrlFromResultText reads url and error
 * elements from the reply and reports OK, Error or Relogin, with the URL or error text in its out
 * values. GetDebugXmlText returns a fixed reply of that shape.
 */
using System;
using System.IO;
using System.Xml;
using Providers.CydanorTV;
using Providers.OTTBase;
using Tools;

namespace Providers.CydanorTV.API
{
    internal class GetUrlCommand : GetUrlBaseCommand
    {
        internal GetUrlCommand(ApiManagerBase m, GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi)
            : base(m, prms, resultApi)
        {
        }

        /// <summary>
        /// Both URL forms end in the pair m_SidName=m_SID taken from m_Session, so that session
        /// must already hold the values from login.
        /// </summary>
        protected override string MakeUrl()
        {
            string res = "";
            // A Film ID builds no URL.
            switch (m_OttID.Type)
            {
                case BaseTypes.EOttIdType.Channel:     // channel
                    res = string.Format("{0}/get_url?cid={1}&{2}={3}",
                                        ApiManagerBase.GetProviderType().ApiServerUrl,
                                        m_OttID.AsString(),
                                        ApiManagerBase.m_Session.m_SidName,
                                        ApiManagerBase.m_Session.m_SID);
                    break;
                case BaseTypes.EOttIdType.Film:
                    ApiManagerBase.m_Log.WriteLine("Error! Cydanor not support open VOD byt VOD ID");
                    return res;
                case BaseTypes.EOttIdType.File: // vod file
                    res = string.Format("{0}/vod_geturl?fileid={1}&{2}={3}",
                        ApiManagerBase.GetProviderType().ApiServerUrl,
                        m_OttID.AsString(),
                        ApiManagerBase.m_Session.m_SidName,
                        ApiManagerBase.m_Session.m_SID);
                    break;
            }
            // Every ID type that gets this far receives the parental code when one is set.
            // EscapeDataString stops characters such as & or spaces in the code from breaking the
            // query.
            string pass = ApiManagerBase.GetParentPassword(false);
            if (!string.IsNullOrEmpty(pass))
            {
                res += "&protect_code=" + Uri.EscapeDataString(pass);
            }
            // DateTime.MinValue means no start time, so a live request carries no gmt parameter.
            // Otherwise the UTC start is appended after conversion by ConvertToUnixTimestampS.
            if (m_Params.UtcStartTime != DateTime.MinValue)
            {
                res += "&gmt=" + ConvertToUnixTimestampS(m_Params.UtcStartTime);
            }

            return res;
        }
        protected override string GetDebugXmlText()
        {
            return @"<?xml version=""1.0"" encoding=""UTF-8""?><response><url>udp://@233.3.2.1:5000 :http-caching=1500 :no-http-reconnect</url><servertime>1277808472</servertime></response>";
        }
        /// <summary>
        /// res starts as Error. It becomes OK on a url element and Relogin on an error element with
        /// code 12. Any other error fills err and leaves res as it was.
        /// </summary>
        protected override ENewUrlResult GetNewUrlFromResultText(string text, out string url, out string err)
        {
            url = null;
            err = "";
            ENewUrlResult res = ENewUrlResult.Error;
            try
            {
                using (StringReader sr = new StringReader(text))
                using (XmlReader reader = MyFileFunctions.CreateXmlReader(sr))
                {
                    while (reader.Read())
                    {
                        if (reader.IsStartElement())
                        {
                            switch (CfgString.ToLower(reader.Name))
                            {
                                case "url":
                                    res = ENewUrlResult.OK;
                                    url = reader.ReadString();
                                    {
                                        int index = url.IndexOf(' ');
                                        if (index > 0)
                                            url = url.Substring(0, index);
                                    }
                                    break;
                                case "error":
                                    {
                                        int errorCode;
                                        // ErrorXmlHelper reads the error text and its code from
                                        // the reader; only code 12 asks the caller to log in
                                        // again.
                                        err = ((ApiManager)ApiManagerBase).ErrorXmlHelper(reader, out errorCode);
                                        if (errorCode == 12)
                                        {
                                            res = ENewUrlResult.Relogin;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch
            {
                // An exception keeps whatever res was set before it and reports the crash in err
                // and in the log.
                err = "Crash in parser!!!";
                ApiManagerBase.m_Log.WriteLine("Crash in GetUrlCommand Xml parser");
            }
            return res;
        }
    }
}
