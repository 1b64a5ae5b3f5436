/*
 * Logs in and turns the reply into a Session. MakeUrl sends the escaped login and a hash derived
 * from login and password. ParseResult reads the reply twice. The first pass takes sid, sid_name
 * and any error message. The second runs GetSettingsCommand.ParseSettingsXml so that settings
 * embedded in the login reply are applied to the manager.
 */
using System;
using System.IO;
using System.Xml;
using Tools;
using Providers.OTTBase;
using BaseTypes;


namespace Providers.SyneNia.API
{
    class LoginCommand : LoginBaseCommand
    {
        internal LoginCommand(ApiManagerBase manager)
            : base(manager)
        { }

		protected override string MakeUrl()
		{
			string pass = ApiManagerBase.GetPassword();
			string login = ApiManagerBase.GetLogin();
			// The pass value is the hash of the lowercased concatenation of the login's hash and
			// the password's hash, so the plain password is not part of the URL.
			return String.Format("{0}/login?login={1}&pass={2}", ApiManagerBase.GetProviderType().ApiServerUrl, Uri.EscapeDataString(login), CalculateMD5Hash (CfgString.ToLower (CalculateMD5Hash (login) + CalculateMD5Hash (pass))));
		}

        protected override string GetDebugXmlText()
        {
            return "";
        }

        protected virtual string ErrorXmlHelper(XmlReader reader)
        {
            // Casts to ApiManager, so this throws when the manager is of another type.
            return ((ApiManager)ApiManagerBase).ErrorXmlHelper(reader);
        }

        protected override Session ParseResult(string text, out string err)
        {
            // A null or empty reply fails at once and yields no Session.
            if (string.IsNullOrEmpty(text))
            {
                err = "Error!";
                return null;
            }
            err = "";
            Session res = new Session();

            try
            {
                using (StringReader sr = new StringReader(text))
                {
                    using (XmlReader reader = MyFileFunctions.CreateXmlReader(sr))
                    {
                        while (reader.Read())
                        {
                            if (reader.IsStartElement())
                            {
                                switch (CfgString.ToLower(reader.Name))
                                {
                                    case "sid":
                                        res.m_SID = reader.ReadString();
                                        break;

                                    case "sid_name":
                                        res.m_SidName = reader.ReadString();
                                        break;

                                    case "error":
                                        // An error element only records the message; reading
                                        // continues and a Session is still returned.
                                        err = ErrorXmlHelper(reader);
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
                // get settings
                using (StringReader sr = new StringReader(text))
                {
                    // A new reader is needed because the first has been read to its end. Passing
                    // null makes ParseSettingsXml build fresh settings, and an error element makes
                    // it return null, so nothing is applied.
                    using (XmlReader reader = MyFileFunctions.CreateXmlReader(sr))
                    {
                        string localErr;
						SessionSettings s = GetSettingsCommand.ParseSettingsXml(reader, out localErr, (ApiManager)ApiManagerBase, null);
						if (s != null)
						{
							ApiManagerBase.ApplySettings(s);
						}
                    }
                }
            }
            catch
            {
                // Any exception in either pass, including in ApplySettings, discards the session.
                err = "Crash in LoginCommand Xml parser";
                ApiManagerBase.m_Log.WriteLine("Crash in LoginCommand Xml parser");
                return null;
            }
            return res;
        }   
    }
}
