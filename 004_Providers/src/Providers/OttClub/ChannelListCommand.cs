/*
 * Downloads the provider's channel_now.xml and turns it into a list of Channel objects. ParseText
 * reads the XML with a forward-only reader and builds one pending channel at a time, starting a
 * new one at each ch_id element. ELevel follows list and category nesting, so a name element
 * counts as a category only inside a category. Any exception logs a message and returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using BaseTypes;
using Providers.OTTBase;
using Tools;

namespace Providers.OttClub
{
    internal class ChannelListCommand : ChannelListBaseCommand
    {
        /// <summary>
        /// Root is outside any list, ListItem is inside a list, and Category is inside a category;
        /// only Category makes a name element a category.
        /// </summary>
        enum ELevel
        {
            Root,
            ListItem,
            Category,
        }

        /// <summary>
        /// Binds the command to the shared OttClubApiManager._m instance.
        /// </summary>
        internal ChannelListCommand(OTTBaseProvider ownProvider)            : base(OttClubApiManager._m, ownProvider, null)        {        }

        protected override string MakeUrl()
        {
            // With server S the request goes to "S/api/channel_now.xml".
            return String.Format("{0}/api/channel_now.xml", ApiManagerBase.GetProviderType().ApiServerUrl);
        }

		protected override List<Channel> ParseText(string text)        {         
			List<Channel> lstRet = new List<Channel>();
			// chNext collects fields until the next ch_id; an img, rec or name read before a
			// channel's ch_id is written to the still-pending previous channel.
			Channel chNext = new Channel();
            ELevel eLevel = ELevel.Root;

            try
            {
                using (StringReader textReader = new StringReader(text))
                {
                    using (XmlReader xmlReader = MyFileFunctions.CreateXmlReader(textReader))
                    {
                        while (xmlReader.Read())
                        {
                            switch (xmlReader.NodeType)
                            {
                                case XmlNodeType.Element:
                                    switch (CfgString.ToLower(xmlReader.Name))
                                    {
                                        case "list": 
                                            eLevel = ELevel.ListItem;
                                            break;
                                        case "category":
                                            eLevel = ELevel.Category;
                                            break;
                                        case "ch_id":
						                    // A ch_id closes the pending channel and appends it;
						                    // the empty check skips the blank channel made before
						                    // the first ch_id.
						                    if (!chNext.ID.IsEmpty)
						                    {
						                        lstRet.Add(chNext);
						                        chNext = new Channel();
						                    }
                                            chNext.ID = new OttID(EOttIdType.Channel, xmlReader.ReadString());
                                            chNext.IsTV = true;
                                            break;
                                        case "img":
                                            // A file name "a.png" with server S gives
                                            // "S/images/a.png".
                                            chNext.IconUrl = String.Format("{0}/images/{1}", ApiManagerBase.GetProviderType().ApiServerUrl, xmlReader.ReadString());
                                            break;
                                        case "rec":  //TimeShift
                                            // Only the presence of a rec element matters: it sets
                                            // a fixed three-day archive window, and its content is
                                            // not read.
                                            chNext.ArchiveRecordTime = TimeSpan.FromDays(3);
                                            break;
                                        case "channel_name":
                                            chNext.Name = xmlReader.ReadString();
                                            break;
                                        case "name": //категория
                                            // Name elements outside a category element are
                                            // ignored.
                                            if (eLevel == ELevel.Category)
                                                chNext.Categories = xmlReader.ReadString();
                                            break;
                                    }
                                    break;
                                case XmlNodeType.EndElement:
                                    switch (CfgString.ToLower(xmlReader.Name))
                                    {
                                        // Levels are restored on closing tags, so the category
                                        // check depends on matching end elements.
                                        case "list": eLevel = ELevel.Root; break;
                                        case "category": eLevel = ELevel.ListItem; break;
                                    }
                                    break;
                            }//switch nodetype
                        }//while
                    }//using xmlrdr
                }//using text

                // The last channel has no following ch_id to flush it, so it is appended here.
                if(!chNext.ID.IsEmpty)
                    lstRet.Add(chNext);
            }
            catch
            {
                // On failure the channels parsed so far are dropped, and null is returned instead
                // of a partial list.
                ApiManagerBase.m_Log.WriteLine("Crash in List Xml parser");
                return null;
            }

            return lstRet;              
        }

    }
}
