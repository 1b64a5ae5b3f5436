/*
 * Turns an XSPF playlist, including VLC's vlc:id, vlc:node and vlc:item extension elements, into
 * Channel objects. IsXspf recognizes the format by extension or, when the extension is missing or
 * unusually long, by sniffing the text. ImportFromXspf reads the XML once into a tree of folder
 * and track nodes. It collects tracks from the trackList by their vlc:id, and later vlc:item
 * references move them into the vlc:node folders. ConvertToBaseChannels flattens that tree:
 * top-level tracks and the direct tracks of top-level folders become channels. Tracks nested
 * deeper become extra links of the channel added just before them. Import chains the two steps.
 */
using System;
using System.Collections.Generic;
using ProvidersEngine;
using Microsoft.Win32;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Tools;
using BaseTypes;
using NoPCL;
// xspf reader

namespace ChList.Import
{	
	public class XspfImport
	{
        /// <summary>
        /// Joins nested folder captions into one name, for example "Sports" and "Live" give
        /// "Sports\Live".
        /// </summary>
        static string NodesDiv = "\\";

        class BaseXspfNode
        {
            internal string Caption = "";
        }

        class ChannelXspfNode : BaseXspfNode
        {
            internal string Url="";
            internal string ID = "";
        }

        class FolderXspfNode : BaseXspfNode
        {
            internal List<BaseXspfNode> SubChannels = new List<BaseXspfNode>();
            internal FolderXspfNode Owner;
        }

        /// <summary>
        /// Root is before the trackList, where a title is the playlist caption. Channels is inside
        /// it, where a title names the current track. Nodes is after it, where titles are skipped.
        /// </summary>
        enum EState
        {
            Root,
            Channels,
            Nodes,
        };

        /// <summary>
        /// An extension of 1 to 10 characters decides alone, and only ".xspf", in any case, is
        /// accepted. Otherwise the first line must contain "&lt;?xml " or the answer is false. The
        /// scan continues until "&lt;playlist" and "xspf" have both appeared on some line. Any
        /// exception gives false.
        /// </summary>
        public static bool IsXspf(PclFile file)
        {
            try
            {
                if (file == null)
                    return false;
                string shortName = Path.GetExtension(file.GetShortFileName2());
                if (shortName == "" || shortName.Length > 10)
                {
                    bool bHeader = false;
                    bool bPlaylist = false;
                    bool bXspf = false;
                    if (file.IsExists())
                    {
                        using (Stream data = file.OpenExistsStreamForRead())
                        using (StreamReader stream = new StreamReader(data, Encoding.UTF8))
                        {
                            while (!stream.EndOfStream)
                            {
                                string line = CfgString.ToLower(stream.ReadLine());
                                if (!bHeader)
                                    bHeader = line.IndexOf("<?xml ") >= 0;
                                if (!bHeader)
                                    return false;
                                if (!bPlaylist)
                                    bPlaylist = line.IndexOf("<playlist") >= 0;
                                if (!bXspf)
                                    bXspf = line.IndexOf("xspf") >= 0;
                                if (bHeader && bPlaylist && bXspf)
                                    return true;
                            }
                        }
                        file.AfterCloseLastStream();
                    }
                    return false;
                }
                return CfgString.ToLower(shortName) == ".xspf";
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Track fields accumulate in one ChannelXspfNode until the closing track element. It is
        /// kept only with a non-empty location and is then both listed and keyed by its vlc:id.
        /// Folders follow nesting through Owner. Tracks that no vlc:item claimed are appended at
        /// the top level after the folders.
        /// </summary>
        static FolderXspfNode ImportFromXspf(PclFile file, out string caption)
        {
            List<ChannelXspfNode> allChannels =new List<ChannelXspfNode>();
            SortedDictionary<string, ChannelXspfNode> mapChannels = new SortedDictionary<string, ChannelXspfNode>();

            FolderXspfNode result = new FolderXspfNode();
            FolderXspfNode folder = result;
            caption = "";
            EState state = EState.Root;

            using (Stream data = file.OpenExistsStreamForRead())
            using (StreamReader stream = new StreamReader(data, Encoding.UTF8))
            using (XmlReader reader = MyFileFunctions.CreateXmlReader(stream))
            {
                ChannelXspfNode channel = new ChannelXspfNode();
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            string name = CfgString.ToLower(reader.Name);
                            switch (name)
                            {
                                case "tracklist":
                                    state = EState.Channels;
                                    break;
                                case "title":
                                    switch (state)
                                    {
                                        case EState.Root:
                                            caption = reader.ReadString();
                                            break;
                                        case EState.Channels:
                                            channel.Caption = reader.ReadString();
                                            break;
                                        case EState.Nodes:
                                            reader.ReadString();
                                            break;
                                    }
                                    break;
                                case "location":
                                    // Location and vlc:id are read in any state, so they always
                                    // land on the track being built.
                                    channel.Url = reader.ReadString();
                                    break;
                                case "vlc:id":
                                    channel.ID = reader.ReadString();
                                    break;
                                case "vlc:item":
                                    if (!reader.MoveToAttribute("tid"))
                                        break;
                                    string itemTid = reader.Value;
                                    ChannelXspfNode outChannel=null;
                                    // An item whose tid matches no kept track, including a track
                                    // without a location, is ignored.
                                    if(!mapChannels.TryGetValue(itemTid, out outChannel))
                                        break;
                                    // Removing the track from the top-level list keeps it from
                                    // appearing twice. A second item with the same tid finds
                                    // nothing to remove and adds the track to another folder as
                                    // well.
                                    allChannels.Remove(outChannel);
                                    folder.SubChannels.Add(outChannel);
                                    break;
                                case "vlc:node":
                                    FolderXspfNode newFolder = new FolderXspfNode();
                                    if (reader.MoveToAttribute("title"))
                                        newFolder.Caption = reader.Value;
                                    folder.SubChannels.Add(newFolder);
                                    newFolder.Owner = folder;
                                    // Later items and nodes go into this folder until its end
                                    // element restores the owner; an empty element has no end
                                    // element, so nothing goes into it.
                                    reader.MoveToElement();
                                    if (!reader.IsEmptyElement)
                                        folder = newFolder;
                                    break;
                            }
                            break;
                        case XmlNodeType.EndElement:
                            name = CfgString.ToLower(reader.Name);
                            switch (name)
                            {
                                case "track":
                                    if (channel.Url != "")
                                    {
                                        allChannels.Add(channel);
                                        // Tracks without a vlc:id all share the key "", so each
                                        // such track replaces the previous one in the map but
                                        // stays in allChannels.
                                        mapChannels[channel.ID] = channel;
                                    }
                                    channel = new ChannelXspfNode();
                                    break;
                                case "tracklist":
                                    state = EState.Nodes;
                                    break;
                                case "vlc:node":
                                    // Returns to the enclosing folder, which pairs with the switch
                                    // made when a non-empty node opened.
                                    folder = folder.Owner;
                                    break;
                            }
                            break;
                    }
                }
            }
            file.AfterCloseLastStream();
            // Unclaimed tracks keep their file order and come after all folders.
            result.SubChannels.AddRange(allChannels.ToArray());
            return result;
        }

        /// <summary>
        /// The folder name fills both network and provider name and also feeds the IPTV ID,
        /// together with the device, caption and url. The index increments after use, so successive
        /// calls number channels 1, 2, 3 and so on.
        /// </summary>
        static void AddXspfChannelToBaseChannels(List<Channel> result, ChannelXspfNode ch, string folderName, DeviceIDWT devID, ref ushort index)
        {
            Channel newChannel = new Channel();
            newChannel.m_Caption = ch.Caption;
            newChannel.m_Url = ch.Url;
            ItvFunctions.SetChannelFakeAudioVideoPids(newChannel, true);
            newChannel.m_VideoFormat = EVideoFormatType.None;
            newChannel.m_IndexInSourceList = index++;
            newChannel.m_NetworkName = folderName;
            newChannel.m_ProviderName = folderName;
            newChannel.m_ID.SetIptvID(devID.m_ID.All, ch.Caption, ch.Url, folderName, 0xABCD);
            newChannel.m_ID.m_DevID = devID.m_ID;
            newChannel.m_TunerType = devID.m_TunerType;
            result.Add(newChannel);
        }

        /// <summary>
        /// Tracks at this depth become AdditionLink entries on the last channel in result,
        /// captioned "folder\track" or just the track caption when the folder name is empty. If no
        /// channel exists yet, the track is dropped. Subfolders recurse with the joined name, and
        /// index never changes here because no channel is added.
        /// </summary>
        static void AddXspfFolderToBaseChannels(List<Channel> result, FolderXspfNode folder, string folderName, DeviceIDWT devID, ref ushort index)
        {
            foreach (var ch in folder.SubChannels)
            {
                if (ch is ChannelXspfNode)
                {
                    if (result.Count > 0)
                    {
                        Channel lastChannel = result[result.Count - 1];
                        if (lastChannel.m_AdditionLinks == null)
                            lastChannel.m_AdditionLinks = new List<AdditionLink>();
                        AdditionLink newLink = new AdditionLink();
                        if (string.IsNullOrEmpty(folderName))
                            newLink.m_Caption = ch.Caption;
                        else
                            newLink.m_Caption = folderName + NodesDiv + ch.Caption;
                        newLink.m_Url = ((ChannelXspfNode)ch).Url;
                        lastChannel.m_AdditionLinks.Add(newLink);
                    }
                }
                else
                {
                    string childName = string.IsNullOrEmpty(folderName) ? ch.Caption : folderName + NodesDiv + ch.Caption;
                    AddXspfFolderToBaseChannels(result, (FolderXspfNode)ch, childName, devID, ref index);
                }
            }
        }

        /// <summary>
        /// Numbering starts at 1, and only channels created by AddXspfChannelToBaseChannels consume
        /// an index.
        /// </summary>
        static List<Channel> ConvertToBaseChannels(FolderXspfNode folder, DeviceIDWT devID)
        {
            ushort index = 1;
            List<Channel> result = new List<Channel>();
            foreach (var ch in folder.SubChannels)
            {
                if (ch is ChannelXspfNode)
                {
                    AddXspfChannelToBaseChannels(result, (ChannelXspfNode)ch, "", devID, ref index);
                }
                else
                {
                    // Direct tracks of a top-level folder become channels; the tracks of its
                    // subfolders become links of the channel added last.
                    foreach (var channel in ((FolderXspfNode)ch).SubChannels)
                    {
                        if (channel is ChannelXspfNode)
                            AddXspfChannelToBaseChannels(result, (ChannelXspfNode)channel, ch.Caption, devID, ref index);
                        else
                            AddXspfFolderToBaseChannels(result, (FolderXspfNode)channel, string.IsNullOrEmpty(ch.Caption) ? channel.Caption : ch.Caption + NodesDiv + channel.Caption, devID, ref index);
                    }
                }
            }
            return result;
        }

		public static List<Channel> Import(PclFile file, DeviceIDWT devID, out string caption)
		{
			return ConvertToBaseChannels(ImportFromXspf(file,out caption), devID);
		}
	}
}
