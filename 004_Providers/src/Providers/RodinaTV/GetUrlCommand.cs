/*
 * Asks the provider portal for a playback URL of a channel, film or file, and reads that URL back
 * from the XML reply. MakeUrl needs a session that already holds a portal and a token, and it
 * signs the request with a hash of the token and the parent password. The reply text is then
 * parsed by GetNewUrlFromResultText.
 */
using System;
using System.IO;
using System.Xml;

namespace Providers.RodinaTV
{
    class GetUrlCommand : OTTBase.GetUrlBaseCommand
    {
        internal GetUrlCommand(OTTBase.ApiManagerBase m, OTTBase.GetUrlBaseParams prms, OTTBase.IGetUrlBaseCommandResult resultApi) :
            base(m, prms, resultApi)
        {
        }

        protected override string MakeUrl()
        {
            // The parent password is hashed first and then hashed again together with the session
            // token, so the signature changes with each new token.
            string passwd = OTTBase.LoginBaseCommand.CalculateMD5Hash(ApiManagerBase.GetParentPassword(true));
            string hash_str = OTTBase.LoginBaseCommand.CalculateMD5Hash(ApiManagerBase.m_Session.m_Token + passwd);
            string type = "";
            // Maps the id type to the query key name; any other type leaves the key empty, giving
            // key=|passwd.
            switch(m_OttID.Type)
            {
                case BaseTypes.EOttIdType.Channel:
                    type = "number";
                    break;
                case BaseTypes.EOttIdType.Film:
                    type = "fid";
                    break;
                case BaseTypes.EOttIdType.File:
                    type = "lid";
                    break;
            }
            // Keys and values are two parallel lists split by '|'. For channel 5 with no start
            // time, the tail reads key=number|passwd&value=5|<hash>.
            string Adress = string.Format("{0}?token={1}&query=get_url&key={2}|passwd",
                ApiManagerBase.m_Session.m_Portal, ApiManagerBase.m_Session.m_Token, type);            
            string Values = string.Format("&value={0}|{1}", m_OttID.AsString(), hash_str);
            // DateTime.MinValue means no start time; any other value adds a third key/value pair,
            // the start in Unix seconds.
            if (m_Params.UtcStartTime != DateTime.MinValue)
            {
                Adress += "|start";
                Values += "|" + OTTBase.ApiCommand.ConvertToUnixTimestampS(m_Params.UtcStartTime);
            }
 
            return Adress + Values;
        }

        protected override ENewUrlResult GetNewUrlFromResultText(string text, out string url, out string err)
        {
            url = "";
            err = "";

            try
            {
                using (StringReader sreader = new StringReader(text))
                using (XmlReader reader = Tools.MyFileFunctions.CreateXmlReader(sreader))
                while (reader.Read())
                {
                    // Only item elements whose first attribute is name are looked at; that
                    // attribute's value picks what the element text holds.
                    if (reader.IsStartElement() && Tools.CfgString.ToLower(reader.Name) == "item" && reader.HasAttributes)
                    {
                        reader.MoveToAttribute(0);
                        string param = "";
                        if (Tools.CfgString.ToLower(reader.Name) == "name")
                        {
                            param = Tools.CfgString.ToLower(reader.Value);
                        }
                        // Moves back to the element so that ReadString returns the element's text
                        // instead of working on the attribute node.
                        reader.MoveToElement();
                        switch (param)
                        {
                            // The first url item ends parsing with OK, even if a message was
                            // logged before it.
                            case "url":
                                url = reader.ReadString();
                                return ENewUrlResult.OK;
                            // A message is logged and kept in err, but the loop goes on in case a
                            // url item follows.
                            case "message":
                                err = reader.ReadString();
                                ApiManagerBase.m_Log.WriteLine("Error in GetURL Xml parser : " + err);
                                break;
                        }
                    }
                }
            }
            catch
            {
                // Any exception from the XML reader becomes an Error result instead of reaching
                // the caller.
                err = "Crash in parser!!!";
                ApiManagerBase.m_Log.WriteLine("Crash in GetURL Xml parser");
                return ENewUrlResult.Error;
            }
            // Reaching the end without a url item is an error; err holds the last message, or
            // stays empty.
            return ENewUrlResult.Error;
        }
    }
}
