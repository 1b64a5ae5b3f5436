/*
 * Performs the second step of the provider's two-step login and turns the XML reply into a
 * Session. It relies on PreLoginCommand having stored a sid and a random string on the
 * RodinaTVApiManager. MakeUrl sends that sid back with the password hashed together with the
 * random string. ParseResult copies the same sid into the new session along with the portal, token
 * and lifetime returned by the server.
 */
using System;
using System.IO;
using System.Xml;

namespace Providers.RodinaTV
{
    class LoginCommand : OTTBase.LoginBaseCommand
    {
        internal LoginCommand(OTTBase.ApiManagerBase manager) :
            base(manager)
        {
        }

        protected override string MakeUrl()
        {
            string passwd = ApiManagerBase.GetPassword();
            // The password is MD5-hashed, the stored random string is put in front, and the result
            // is hashed again. This keeps the plain password out of the URL and makes the value
            // depend on the pre-login random string.
            passwd = OTTBase.LoginBaseCommand.CalculateMD5Hash(((RodinaTVApiManager)ApiManagerBase).m_lastRandomString + OTTBase.LoginBaseCommand.CalculateMD5Hash(passwd));
            // The login is escaped because it is user text placed into the query; the sid and the
            // hash are inserted as they are.
            return string.Format("{0}/auth.xml?sid={1}&login={2}&passwd={3}",
                ApiManagerBase.GetProviderType().ApiServerUrl, ((RodinaTVApiManager)ApiManagerBase).m_lastSID, Uri.EscapeDataString(ApiManagerBase.GetLogin()), passwd);
        }


        public override void OnError(string err, ref bool repeat)
        {
            // No handling of its own; errors go straight to the base behaviour.
            base.OnError(err, ref repeat);
        }

        protected override OTTBase.Session ParseResult(string text, out string err)
        {
            err = "";
            try
            {
                string token = "";
                string portal = "";
                string ttl = "";
                // Fields come from item elements keyed by their name attribute. Other items are
                // ignored, and a later item with the same name overwrites an earlier one.
                using (StringReader sreader = new StringReader(text))
                using (XmlReader reader = Tools.MyFileFunctions.CreateXmlReader(sreader))
                while (reader.Read())
                {
                    if (reader.IsStartElement() && Tools.CfgString.ToLower(reader.Name) == "item" && reader.HasAttributes)
                    {
                        reader.MoveToAttribute(0);
                        string param = "";
                        if (Tools.CfgString.ToLower(reader.Name) == "name")
                        {
                            param = Tools.CfgString.ToLower(reader.Value);
                        }
                        reader.MoveToElement();
                        switch (param)
                        {
                            case "portal":
                                portal = reader.ReadString();
                                break;
                            case "token":
                                token = reader.ReadString();
                                break;
                            case "ttl":
                                ttl = reader.ReadString();
                                break;
                            case "message":
                                err = reader.ReadString();
                                ApiManagerBase.m_Log.WriteLine("Error in LoginCommand Xml parser " + err);
                                break;
                        }
                    }
                }
                // Any server message means failure and a null session, even when a token was also
                // sent; empty portal or token values still produce a session.
                if (string.IsNullOrEmpty(err))
                {
                    OTTBase.Session s = new OTTBase.Session();
                    s.m_SID = ((RodinaTVApiManager)ApiManagerBase).m_lastSID;
                    s.m_SidName = "Rodina TV";
                    s.m_Portal = portal;
                    s.m_Token = token;
                    // A ttl of 3600 sets the session end one hour after now. When the converted
                    // ttl is not positive, the end time stays as the new Session set it.
                    int iTtl = Tools.MyStrings.SafeToInt(ttl);
                    if (iTtl > 0)
                    {
                        s.m_UtcEndOfSession = DateTime.UtcNow + TimeSpan.FromSeconds(iTtl);
                    }
                    return s;
                }
            }
            catch
            {
                // A parser exception also yields null, with err set for the caller.
                err = "Crash in LoginCommand Xml parser";
                ApiManagerBase.m_Log.WriteLine("Crash in LoginCommand Xml parser");
                return null;
            }
            return null;
        }
    }
}
