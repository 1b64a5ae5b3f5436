/*
 * Requests a playback URL for a channel and reads the answer. MakeUrl picks get_url_tv or
 * get_url_radio by channel type and adds the session id and channel id. It then appends the
 * parental code for adult channels and a start timestamp when one is set. GetNewUrlFromResultText
 * scans the reply and returns OK with the address stripped of options, Relogin on a STIMEOUT code,
 * or Error otherwise.
 */
using System.IO;
using System.Xml;

using Tools;
using Providers.OTTBase;
using System;

namespace Providers.SyneNia.API
{
    class GetUrlCommand : GetUrlBaseCommand
    {
        internal GetUrlCommand(ApiManagerBase m, GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi)
            : base(m, prms, resultApi)
        { }

        protected override string MakeUrl()
        {
            string res = "";
            // Only Channel ids produce a base URL; for other id types res stays empty before the
            // optional parameters are appended.
            switch (m_OttID.Type)
            {
                case BaseTypes.EOttIdType.Channel:
                    {
                        string searchPredicateValue = m_OttID.AsString();
                        res = string.Format("{0}/{1}?sid={2}&cid={3}", ApiManagerBase.GetProviderType().ApiServerUrl,
                                            m_Params.CopyOfChannel.GetChannelType () == BaseTypes.EChannelType.Tv ? "get_url_tv" : "get_url_radio", 
                                            ApiManagerBase.m_Session.m_SID, searchPredicateValue);
                    }
                    break;
            }

			string protectionCode = ApiManagerBase.GetParentPassword (false);
			// The code is only sent for channels flagged as adult, and it is escaped so characters
			// such as & or = cannot break the query.
			if ( m_Params.CopyOfChannel.IsFlag (BaseTypes.EChFlags.AdultChannel) && !string.IsNullOrEmpty (protectionCode))
            {
                res = res + "&protect_code=" + Uri.EscapeDataString(protectionCode); 
            }

			// MinValue means no start time was given; any other value is sent as a Unix timestamp
			// in the uts parameter.
			if (m_Params.UtcStartTime != DateTime.MinValue) {
				res = res + "&uts=" + ApiCommand.ConvertToUnixTimestampS (m_Params.UtcStartTime);
			}
            return res;
        }

        protected override string GetDebugXmlText()
        {
			return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><response><url>udp://@233.3.2.1:5000 :http-caching=1500 :no-http-reconnect</url><servertime>1277808472</servertime></response>"; //for debug
        }


        protected override ENewUrlResult GetNewUrlFromResultText(string text, out string url, out string err)
        {
			err = "";
			// Starts as Error, so a reply with neither a url nor a STIMEOUT code stays an error.
			var res =  ENewUrlResult.Error;
            url = null;

            bool hasError = false;
            // The loop runs while stop is true; setting it false ends the scan after the current
            // element.
            bool stop = true;
            try
            {
                using (StringReader sr = new StringReader(text))
                {
                    using (XmlReader reader = MyFileFunctions.CreateXmlReader(sr))
                    {
                        while (reader.Read() && stop)
                        {
                            if (reader.IsStartElement())
                            {
                                switch (CfgString.ToLower(reader.Name))
                                {
                                    case "url":
                                        url = reader.ReadString();
                                        int ind = url.IndexOf(' ');
                                        if (ind > 0)
                                        {
                                            url = url.Substring(0, ind); //remove options
                                        }
										res = ENewUrlResult.OK;
                                        stop = false;
                                        break;
									case "code":
										var errorCode = reader.ReadString ();
										// Only STIMEOUT is handled; any other code is ignored, and
										// the result depends on the rest of the reply.
										if (errorCode == "STIMEOUT")
										{
											hasError = false;
											res = ENewUrlResult.Relogin;
											stop = false;
                                            break;
										}
										break;
                                    case "error":
                                        hasError = true;
                                        break;
                                    case "message":
                                        err = reader.ReadString();
                                        break;
                                }
                            }
                        }

                        // An error element read before the scan stopped turns an OK result into
                        // Error.
                        if (hasError)
                        {
                            res = ENewUrlResult.Error;
                        }
                    } 
                }
            }
            catch
            {
				// Only err is replaced; res keeps whatever value it had reached before the
				// exception.
				err = "Crash in parser!!!";
				ApiManagerBase.m_Log.WriteLine ("Crash in GetUrlCommand Xml parser");
            }

			return res;
        }
    }
}
