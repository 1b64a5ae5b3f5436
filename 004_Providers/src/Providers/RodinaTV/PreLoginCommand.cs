/*
 * Performs the first login step: fetches auth.xml from the provider's API server and stores the
 * returned sid and random string on the RodinaTVApiManager. LoginCommand later reads both values
 * to build its hashed password. ParseResult returns true only when the reply carries a sid and no
 * message.
 */
using System;
using System.IO;
using System.Xml;

namespace Providers.RodinaTV
{
    class PreLoginCommand : OTTBase.PreLoginBaseCommand
    {
        internal PreLoginCommand(OTTBase.ApiManagerBase manager) :
            base(manager)
        {
        }

        protected override string MakeUrl()
        {
            // No parameters are sent at this step.
            return string.Format("{0}/auth.xml", ApiManagerBase.GetProviderType().ApiServerUrl);
        }

        protected override bool ParseResult(string text, out string err)
        {
            err = "";
            string sid = "";
            string rand = "";
            try
            {
                // Values come from item elements keyed by their first attribute, name, the same
                // layout the other commands read.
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
                            case "sid":
                                sid = reader.ReadString();
                                break;
                            case "rand":
                                rand = reader.ReadString();
                                break;
                            case "message":
                                err = reader.ReadString();
                                ApiManagerBase.m_Log.WriteLine("Error in PreLoginCommand Xml parser");
                                break;
                        }
                    }
                }
            }
            catch
            {
                // On an exception the method returns before the stored sid and random string are
                // touched, so the earlier values stay in place.
                err = "Crash in LoginCommand Xml parser";
                ApiManagerBase.m_Log.WriteLine("Crash in LoginCommand Xml parser");
                return false;
            }
            ((RodinaTVApiManager)ApiManagerBase).m_lastSID = sid;
            ((RodinaTVApiManager)ApiManagerBase).m_lastRandomString = rand;
            // The sid and random string are stored even when a message came back. Success also
            // needs a non-empty sid, while an empty rand is accepted.
            if (string.IsNullOrEmpty(err))
            {
                return !string.IsNullOrEmpty(sid);
            }
            return false;
        }
    }
}
