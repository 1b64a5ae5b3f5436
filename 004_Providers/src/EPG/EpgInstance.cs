/*
 * Holds the program's guide store and feeds guide data into it. GetEpgItemForRecord reads one
 * event from MainStorage. ImportXmlTv parses an XMLTV file into EpgChannel objects that have no
 * ID. It offers each one under its id and display names, then passes them to ImportItems.
 * ImportItems resolves aliases against the captions in the channel list, merges each match into
 * MainStorage per device, and queues one asynchronous save when anything was merged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Xml;
using BaseTypes;
using EPG.Data;
using NoPCL;
using Tools;

namespace EPG
{
    /// <summary>
    /// The program's guide: the base, imports into it, and the event a recording is named after.
    /// </summary>
    public static class EpgInstance
    {
        /// <summary>
        /// The single shared guide store; every import merges into it, and readers lock on this
        /// object while they index into a channel's events.
        /// </summary>
        public static EpgDataStorage MainStorage = new EpgDataStorage();

        /// <summary>
        /// Caption and description of the event on the channel at the given time, or null.
        /// </summary>
        public static RecordFileNameGenerator.EpgParams GetEpgItemForRecord(ChannelID id, DateTime utc)
        {
            // The channel lookup runs outside the lock; a channel the store does not know gives
            // null straight away, with no locking.
            EpgChannel ch = MainStorage.FindGlobal(id);
            if (ch == null)
                return null;
            // Finding the index and reading that event happen inside one lock on MainStorage, so
            // they belong together for any code that takes the same lock.
            lock (MainStorage)
            {
                int i = ch.EpgEvents.FindEventForTime(utc);
                if (i < 0)
                    return null;
                EpgEvent e = ch.EpgEvents[i];
                // A missing caption or description becomes an empty string, so a caller that
                // builds a file name never receives null text.
                return new RecordFileNameGenerator.EpgParams() { Caption = e.Caption ?? "", Description = e.Description ?? "" };
            }
        }

        /// <summary>
        /// A provider's guide: its channels are matched among the provider's channels.
        /// </summary>
        public static void ImportItems(List<EpgChannel> list, string sourceId, EpgAliasFileID alias, Providers.Provider prov)
        {
            // Only the provider's device ID is forwarded, so matching by alias looks only at the
            // channels of that device.
            ImportItems(list, sourceId, prov.GetDeviceID());
        }

        /// <summary>
        /// Puts imported channels into the base. A channel without an ID is matched to a channel of
        /// the list (of the device devOrEmpty, if given) by its alias, the caption compared without
        /// case; one that matches nothing is dropped. The base is saved later by a task.
        /// </summary>
        internal static int ImportItems(List<EpgChannel> list, string sourceId, DeviceID devOrEmpty)
        {
            // Built lazily on the first channel that needs alias matching, then reused for the
            // rest of the list; it stays null when every channel brings its own ID.
            Dictionary<string, List<Channel>> byCaption = null;
            int count = 0;
            foreach (EpgChannel ch in list)
            {
                List<ChannelID> ids = new List<ChannelID>();
                // An explicit ID wins, and the alias is not consulted then; with no ID, no alias
                // or no channel list, ids stays empty and the channel is dropped.
                if (ch.m_ChannelID != null)
                    ids.Add(ch.m_ChannelID);
                else if (!string.IsNullOrEmpty(ch.m_Alias) && ChList.ChannelList._m != null)
                {
                    if (byCaption == null)
                    {
                        byCaption = new Dictionary<string, List<Channel>>(StringComparer.OrdinalIgnoreCase);
                        foreach (Channel c in ChList.ChannelList._m.m_Channels)
                        {
                            // Channels without a caption are never candidates; when devOrEmpty is
                            // set, channels of other devices are left out by comparing the whole
                            // DeviceID value.
                            if (string.IsNullOrEmpty(c.m_Caption) || (!devOrEmpty.IsEmpty() && c.m_ID.m_DevID.All != devOrEmpty.All))
                                continue;
                            List<Channel> l;
                            if (!byCaption.TryGetValue(c.m_Caption, out l))
                                byCaption.Add(c.m_Caption, l = new List<Channel>());
                            l.Add(c);
                        }
                    }
                    List<Channel> found;
                    // One alias can fan out to several channels. For example, with no device
                    // filter, an alias "news" matches captions "News" on two devices and yields
                    // two IDs.
                    if (byCaption.TryGetValue(ch.m_Alias, out found))
                        found.ForEach(c => ids.Add(c.m_ID));
                }
                // Each resolved ID gets its own EpgChannel carrying the same events, so the
                // returned count is the number of merged channels, not input channels, and it can
                // exceed list.Count.
                foreach (ChannelID id in ids)
                {
                    EpgChannel item = new EpgChannel(id, ch.m_Alias);
                    item.EpgEvents.AddRange(ch.EpgEvents);
                    // Loads that device's part of the store before merging, then marks the device
                    // as changed so the deferred save writes it.
                    MainStorage.ForceLoadOneDevID(id.m_DevID);
                    MainStorage.Merge(item);
                    MainStorage.SetChanged(id.m_DevID);
                    count++;
                }
            }
            JalmeTec.TaskManager._m.m_Log.WriteLine(string.Format("EPG import {0}: {1} of {2} channels", sourceId, count, list.Count));
            // The save task is queued only when something merged; TaskManager drops it if a save
            // with the same unique ID is already queued or running.
            if (count > 0)
                JalmeTec.TaskManager._m.AddTasks(new List<JalmeTec.Task>() { new JalmeTec.AsyncEpgBaseSaving() });
            return count;
        }

        /// <summary>
        /// Parses an XMLTV timestamp into UTC. The first 14 characters are read as UTC, then the
        /// sign of a five-character offset decides the direction: 09:30 with "+0100" becomes 08:30
        /// UTC, and with "-0230" it becomes 12:00. A string shorter than 14 characters makes
        /// Substring throw.
        /// </summary>
        static DateTime ParseXmlTvTime(string s)
        {
            // "20241214093000 +0100"; the offset may be missing (UTC then).
            s = s.Trim();
            DateTime t = DateTime.ParseExact(s.Substring(0, 14), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
            string off = s.Length > 14 ? s.Substring(14).Trim() : "";
            // An offset of any other length or form is ignored, and the time is kept as UTC.
            if (off.Length == 5 && (off[0] == '+' || off[0] == '-'))
            {
                TimeSpan ts = new TimeSpan(int.Parse(off.Substring(1, 2)), int.Parse(off.Substring(3, 2)), 0);
                t = off[0] == '+' ? t - ts : t + ts;
            }
            return t;
        }

        /// <summary>
        /// Imports an XMLTV guide (plain or gzip) into the channels whose caption is one of the
        /// guide channel's display names. Returns the number of channels that got events.
        /// </summary>
        public static int ImportXmlTv(PclFile file, DeviceID devOrEmpty)
        {
            // Guide channel id to events, filled from programme elements; a programme whose
            // channel has no channel element still gets an entry here.
            Dictionary<string, EpgChannel> channels = new Dictionary<string, EpgChannel>();
            // Guide channel id to display names, filled from channel elements; a repeated channel
            // id adds to the same list.
            Dictionary<string, List<string>> names = new Dictionary<string, List<string>>();
            using (Stream raw = file.OpenExistsStreamForRead())
            {
                Stream s = raw;
                // Two bytes are peeked and the position is rewound, which needs a seekable stream;
                // 1F 8B is the gzip header, and an empty file reads -1 twice and stays plain.
                int b1 = raw.ReadByte(), b2 = raw.ReadByte();
                raw.Position = 0;
                if (b1 == 0x1F && b2 == 0x8B)
                    s = new GZipStream(raw, CompressionMode.Decompress);
                using (StreamReader sr = new StreamReader(s))
                using (XmlReader reader = MyFileFunctions.CreateXmlReader(sr))
                {
                    string channelId = null;
                    EpgEvent ev = null;
                    // Reading an element's text leaves the reader on the next node already.
                    bool next = true;
                    // When an element's content has just been read, the reader already sits on the
                    // following node, so Read is skipped for that pass and only EOF is tested.
                    while (next ? reader.Read() : !reader.EOF)
                    {
                        next = true;
                        if (reader.NodeType != XmlNodeType.Element)
                        {
                            // Closing a programme clears ev, so title or desc elements outside any
                            // programme are ignored.
                            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "programme")
                                ev = null;
                            continue;
                        }
                        switch (reader.Name)
                        {
                            case "channel":
                                // Display names that follow attach to this id until a programme
                                // element resets channelId.
                                channelId = reader.GetAttribute("id") ?? "";
                                if (!names.ContainsKey(channelId))
                                    names.Add(channelId, new List<string>());
                                break;
                            case "display-name":
                                if (channelId != null)
                                {
                                    names[channelId].Add(reader.ReadElementContentAsString().Trim());
                                    next = false;
                                }
                                break;
                            case "programme":
                                // Clearing channelId stops later display-name elements from
                                // attaching to the last channel element.
                                channelId = null;
                                string id = reader.GetAttribute("channel") ?? "";
                                ev = new EpgEvent();
                                ev.UtcTime = ParseXmlTvTime(reader.GetAttribute("start"));
                                string stop = reader.GetAttribute("stop");
                                // A programme without a stop time gets an end time equal to its
                                // start.
                                ev.UtcEndTime = string.IsNullOrEmpty(stop) ? ev.UtcTime : ParseXmlTvTime(stop);
                                EpgChannel ch;
                                if (!channels.TryGetValue(id, out ch))
                                    channels.Add(id, ch = new EpgChannel(null, id));
                                ch.EpgEvents.Add(ev);
                                break;
                            case "title":
                                if (ev != null)
                                {
                                    ev.Caption = reader.ReadElementContentAsString();
                                    next = false;
                                }
                                break;
                            case "desc":
                                if (ev != null)
                                {
                                    ev.Description = reader.ReadElementContentAsString();
                                    next = false;
                                }
                                break;
                        }
                    }
                }
            }
            // Called only after both the reader and the stream are closed.
            file.AfterCloseLastStream();

            // Each guide channel is offered under its id and each display name.
            List<EpgChannel> list = new List<EpgChannel>();
            // For example, id "ch1" with display names "One" and "One HD" produces three
            // alias-only channels, each holding a copy of ch1's event list.
            foreach (KeyValuePair<string, EpgChannel> kv in channels)
            {
                List<string> aliases = new List<string>() { kv.Key };
                List<string> dn;
                if (names.TryGetValue(kv.Key, out dn))
                    aliases.AddRange(dn);
                foreach (string alias in aliases)
                {
                    EpgChannel c = new EpgChannel(null, alias);
                    c.EpgEvents.AddRange(kv.Value.EpgEvents);
                    list.Add(c);
                }
            }
            // The return value is the number of store channels that received events, as counted by
            // ImportItems.
            return ImportItems(list, EpgAliasFileID.FromFileName(file.GetShortFileName2()).ID, devOrEmpty);
        }
    }
}
