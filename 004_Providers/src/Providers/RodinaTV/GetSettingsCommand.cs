/*
 * Fetches the session settings from the RodinaTV portal and turns the XML reply into a
 * SessionSettings holding the current server and bitrate plus the choices listed for each. MakeUrl
 * builds the request from the portal and token of the shared session. ParseText walks the reply
 * once with a forward-only reader: it remembers the name of the open array and the last number and
 * title seen, so that each closing row becomes one choice. An exception or a message item leaves
 * err set, and the method then returns null instead of the settings.
 */
using System;
using System.IO;
using System.Xml;

namespace Providers.RodinaTV
{
    /// <summary>
    /// The settings: {portal}?token=T&amp;query=get_settings. Items named dc and bitrate hold the
    /// values; arrays named dc and bitrate list the choices, rows of items named number and title.
    /// </summary>
    class GetSettingsCommand : OTTBase.GetSettingsBaseCommand
    {
        /// <summary>
        /// Hands the base RodinaTVApiManager._m and the callback that is to receive the parsed
        /// settings.
        /// </summary>
        internal GetSettingsCommand(OTTBase.OTTBaseProvider.OnReceiveSettinsEventHandler proc)
            : base(RodinaTVApiManager._m, proc)
        {
        }

        protected override string MakeUrl()
        {
            return string.Format("{0}?token={1}&query=get_settings",
                ApiManagerBase.m_Session.m_Portal, ApiManagerBase.m_Session.m_Token);
        }

        protected override OTTBase.SessionSettings ParseText(string text, out string err)
        {
            OTTBase.SessionSettings ss = new OTTBase.SessionSettings();
            err = "";
            // number and title are kept across rows, so a row that lacks one of these items reuses
            // the value left by the row before it.
            string array = "", number = "", title = "";
            try
            {
                using (StringReader sreader = new StringReader(text))
                using (XmlReader reader = Tools.MyFileFunctions.CreateXmlReader(sreader))
                while (reader.Read())
                {
                    string tag = Tools.CfgString.ToLower(reader.Name);
                    // At each closing row the collected values become a choice of the current
                    // array: for dc the number serves as both ID and address, and for bitrate it
                    // is also converted with SafeToInt.
                    if (reader.NodeType == XmlNodeType.EndElement && tag == "row")
                    {
                        if (array == "dc")
                            ss.m_SourceServerValues.Add(new OTTBase.SessionSettings.SourceServer() { ID = number, Addr = number, Caption = title });
                        else if (array == "bitrate")
                            ss.m_Bitrates.Add(new OTTBase.SessionSettings.Bitrate() { ID = number, m_Value = Tools.MyStrings.SafeToInt(number), Caption = title });
                        continue;
                    }
                    if (reader.NodeType == XmlNodeType.EndElement && tag == "array")
                        array = "";
                    // Only start elements with attributes matter, and only their first attribute
                    // is read; it counts only when that attribute is called name.
                    if (!reader.IsStartElement() || !reader.HasAttributes)
                        continue;
                    reader.MoveToAttribute(0);
                    string param = Tools.CfgString.ToLower(reader.Name) == "name" ? Tools.CfgString.ToLower(reader.Value) : "";
                    // Going back to the element is what lets the ReadString calls below read the
                    // element's text.
                    reader.MoveToElement();
                    // An array element only records its name for the rows inside it; items named
                    // dc and bitrate set the current values, and a message item makes the whole
                    // parse return null.
                    if (tag == "array")
                        array = param;
                    else if (param == "number")
                        number = reader.ReadString();
                    else if (param == "title")
                        title = reader.ReadString();
                    else if (param == "dc")
                        ss.m_SourceServer = reader.ReadString();
                    else if (param == "bitrate")
                        ss.m_Bitrate = Tools.MyStrings.SafeToInt(reader.ReadString());
                    else if (param == "message")
                        err = reader.ReadString();
                }
            }
            catch
            {
                err = "Crash in GetSettingsCommand Xml parser";
                ApiManagerBase.m_Log.WriteLine(err);
            }
            return string.IsNullOrEmpty(err) ? ss : null;
        }
    }
}
