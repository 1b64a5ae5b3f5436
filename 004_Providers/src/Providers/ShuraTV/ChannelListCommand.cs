/*
 * Builds the ShuraTV channel-list request and turns the XML reply into Channel objects. MakeUrl
 * reads the session ID from ShuraTVApiManager._m, so a session must exist before this command
 * runs. ParseText reads the XML forward-only, starts a new Channel at each feed element and fills
 * it from the child elements that follow. The provider type's HLS flag decides whether url or
 * url_hls becomes the stream address. Any exception while parsing is logged, and the method
 * returns null instead of a partial list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BaseTypes;
using Providers.OTTBase;
using Tools;

namespace Providers.ShuraTV
{
    internal class ChannelListCommand : ChannelListBaseCommand
    {
        internal ChannelListCommand(OTTBaseProvider ownProvider)
            : base(ShuraTVApiManager._m, ownProvider, null)
        {
        }

        protected override string MakeUrl()
        {
            // The session ID is escaped because it is placed in the query string; the server
            // number comes from the provider type, and type=xml asks for the XML form that
            // ParseText expects.
            return string.Format("{0}/?uid={1}&srv={2}&type=xml", ApiManagerBase.GetProviderType().ApiServerUrl,
                                    Uri.EscapeDataString(ShuraTVApiManager._m.m_Session.m_SID), ShuraTVProviderType.g_Server);
        }

        protected override List<Channel> ParseText(string text)
        {
            var result = new List<Channel>();
            // ch is the channel being filled; it is added to result only when the next feed starts
            // or after reading ends, and only if it got an ID.
            var ch = new Channel();
            var eLevel = ELevel.Root;

            try
            {
                using (var sr = new StringReader(text))
                using (var reader = MyFileFunctions.CreateXmlReader(sr))
                {
                    while (reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            case System.Xml.XmlNodeType.Element:
                                switch (CfgString.ToLower(reader.Name))
                                {
                                    case "feed":
                                        // A new feed element closes the previous channel; a
                                        // channel without an ID is not added, and the next feed
                                        // keeps filling the same object.
                                        if (!ch.ID.IsEmpty)
                                        {
                                            result.Add(ch);
                                            ch = new Channel();
                                        }
                                        // Only the first attribute is checked; a feed with no
                                        // attributes makes MoveToAttribute throw, and the whole
                                        // parse then returns null.
                                        reader.MoveToAttribute(0);
                                        if (CfgString.ToLower(reader.Name) == "id")
                                        {
                                            ch.ID = new OttID(EOttIdType.Channel, reader.Value);
                                            ch.IsTV = true;
                                        }
                                        // The reader is moved back to the element so the next Read
                                        // continues from the feed's children, not from its
                                        // attributes.
                                        reader.MoveToElement();
                                        eLevel = ELevel.ListItem;
                                        break;
                                    case "name":
                                        ch.Name = reader.ReadString();
                                        break;
                                    case "url":
                                        // Only one of url and url_hls is stored, depending on
                                        // m_bUseHLS; the other element is skipped.
                                        if (!ShuraTVApiManager.g_ProviderType.m_bUseHLS)
                                        {
                                            ch.Url = reader.ReadString();
                                        }
                                        break;
                                    case "url_hls":
                                        if (ShuraTVApiManager.g_ProviderType.m_bUseHLS)
                                        {
                                            ch.Url = reader.ReadString();
                                        }
                                        break;
                                    case "archive":
                                        // The value is a number of days, so "3" gives a three-day
                                        // archive window.
                                        ch.ArchiveRecordTime = TimeSpan.FromDays(MyStrings.SafeToInt(reader.ReadString()));
                                        if (eLevel == ELevel.Category)
                                        {
                                            ch.Categories = reader.ReadString();
                                        }
                                        break;
                                    default:
                                        // Unknown elements are ignored, and the loop moves to the
                                        // next Read.
                                        continue;
                                }
                                break;
                            case System.Xml.XmlNodeType.EndElement:
                                if (CfgString.ToLower(reader.Name) == "list")
                                {
                                    eLevel = ELevel.Root;
                                }

                                break;
                        }
                    }
                }
                // The last channel has no following feed to close it, so it is added here.
                if (!ch.ID.IsEmpty)
                {
                    result.Add(ch);
                }
            }
            catch
            {
                ApiManagerBase.m_Log.WriteLine("Crash in List Xml parser");
                // A failed parse gives null rather than an empty list.
                return null;
            }

            return result;
        }

        /// <summary>
        /// Tracks where the reader is in the document; a closing list element resets it to Root.
        /// </summary>
        private enum ELevel
        {
            Root,
            ListItem,
            Category
        }
    }
}
