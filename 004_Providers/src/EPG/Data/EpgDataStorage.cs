/*
 * Keeps guide events for each channel in memory, backed by one binary file per device. SetPath
 * only resets the state; device files are read either all at once by Load or one at a time by
 * FindGlobal through ForceLoadOneDevID. Each device is read at most once per path. Merge is the
 * single way events enter the base, whether from files or from callers, and it replaces
 * overlapping events. Callers mark devices with SetChanged, and SaveAll rewrites only those
 * devices' files. A lock on the instance guards all three collections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BaseTypes;
using NoPCL;

namespace EPG.Data
{
    /// <summary>
    /// The guide base: events by channel, kept in the channels folder as one file a device,
    /// epg_XXXXXXXX.dat (X = the device ID in hex). A device's file is read once, on the first
    /// load that asks for it.
    /// </summary>
    public class EpgDataStorage : IComparer<ChannelID>
    {
        const uint FILE_TAG = 0x45504731; // "EPG1"
        const string FILE_PREFIX = "epg_";

        PclFolder m_Path;
        /// <summary>
        /// The dictionary uses this class as its comparer, so keys are compared through
        /// CompareIDes.
        /// </summary>
        SortedDictionary<ChannelID, EpgChannel> m_Channels;
        /// <summary>
        /// Devices already tried, including those whose file is missing or unreadable, so no device
        /// is read twice.
        /// </summary>
        HashSet<uint> m_LoadedDevices = new HashSet<uint>();
        HashSet<uint> m_ChangedDevices = new HashSet<uint>();

        public event EpgDataChangedEvent OnDataChanged;

        public EpgDataStorage()
        {
            m_Channels = new SortedDictionary<ChannelID, EpgChannel>(this);
        }

        public int Compare(ChannelID x, ChannelID y)
        {
            return x.CompareIDes(y);
        }

        /// <summary>
        /// Sets the folder of the guide base; nothing is read yet.
        /// </summary>
        public void SetPath(PclFolder channelsPath)
        {
            lock (this)
            {
                // Setting the same folder path keeps the loaded events. A different path drops
                // everything, including changes not yet saved.
                if (m_Path != null && m_Path.GetPath() == channelsPath.GetPath())
                    return;
                m_Path = channelsPath;
                m_Channels.Clear();
                m_LoadedDevices.Clear();
                m_ChangedDevices.Clear();
            }
        }

        public void InitAndLoad(PclFolder channelsPath)
        {
            SetPath(channelsPath);
            Load();
        }

        /// <summary>
        /// Reads the files of all devices not read yet.
        /// </summary>
        public void Load()
        {
            if (m_Path == null)
                return;
            foreach (string name in m_Path.GetShortFileNames(FILE_PREFIX + "*.dat"))
            {
                uint dev;
                // For example, epg_0000001A.dat gives 0000001A and device 26. A file whose suffix
                // is not hex is skipped.
                if (uint.TryParse(Path.GetFileNameWithoutExtension(name).Substring(FILE_PREFIX.Length), System.Globalization.NumberStyles.HexNumber, null, out dev))
                    ForceLoadOneDevID(new DeviceID(dev));
            }
        }

        public void AfterAsyncLoad()
        {
            if (OnDataChanged != null)
                OnDataChanged(this, new EpgDataChangedEventArgs() { m_ChannelsCount = m_Channels.Count });
        }

        PclFile GetFile(uint dev)
        {
            // X8 pads the device ID to eight uppercase hex digits, which is the form Load parses.
            return m_Path.OpenFileInfo(string.Format("{0}{1:X8}.dat", FILE_PREFIX, dev));
        }

        public void ForceLoadOneDevID(DeviceID dev)
        {
            lock (this)
            {
                if (m_Path == null || m_LoadedDevices.Contains(dev.All))
                    return;
                // The device is marked before reading, so a missing, wrong-tag or broken file is
                // not tried again.
                m_LoadedDevices.Add(dev.All);
                PclFile file = GetFile(dev.All);
                if (!file.IsExists())
                    return;
                try
                {
                    using (Stream s = file.OpenExistsStreamForRead())
                    using (BinaryReader br = new BinaryReader(s))
                    {
                        if (br.ReadUInt32() != FILE_TAG)
                            return;
                        int count = br.ReadInt32();
                        // Each record holds the device, transponder and SID, then the alias and
                        // the event count. Each event then gives start ticks, end ticks, caption
                        // and description, the same order SaveAll writes.
                        for (int i = 0; i < count; i++)
                        {
                            ChannelID id = new ChannelID();
                            id.m_DevID.All = br.ReadUInt32();
                            id.m_TransponderID = br.ReadUInt64();
                            id.m_SID = br.ReadUInt16();
                            EpgChannel ch = new EpgChannel(id, br.ReadString());
                            int n = br.ReadInt32();
                            for (int k = 0; k < n; k++)
                            {
                                EpgEvent e = new EpgEvent();
                                e.UtcTime = new DateTime(br.ReadInt64(), DateTimeKind.Utc);
                                e.UtcEndTime = new DateTime(br.ReadInt64(), DateTimeKind.Utc);
                                e.Caption = br.ReadString();
                                e.Description = br.ReadString();
                                ch.EpgEvents.Add(e);
                            }
                            // Merge takes the same lock again, which works because the lock is
                            // reentrant for the thread that holds it.
                            Merge(ch);
                        }
                    }
                    file.AfterCloseLastStream();
                }
                catch (Exception ex)
                {
                    // Channels merged before the failure stay in the base.
                    JalmeTec.TaskManager._m.m_Log.WriteLine("EPG load error " + file.GetLongFileName() + " " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Writes the files of the devices whose events changed.
        /// </summary>
        public void SaveAll(string reason)
        {
            lock (this)
            {
                if (m_Path == null)
                    return;
                // Each changed device's file is rewritten whole from that device's channels in
                // memory.
                foreach (uint dev in m_ChangedDevices)
                {
                    List<EpgChannel> list = new List<EpgChannel>();
                    foreach (EpgChannel ch in m_Channels.Values)
                    {
                        if (ch.m_ChannelID.m_DevID.All == dev)
                            list.Add(ch);
                    }
                    PclFile file = GetFile(dev);
                    using (Stream s = file.OpenOrCreateStreamForWrite())
                    using (BinaryWriter bw = new BinaryWriter(s))
                    {
                        bw.Write(FILE_TAG);
                        bw.Write(list.Count);
                        foreach (EpgChannel ch in list)
                        {
                            bw.Write(ch.m_ChannelID.m_DevID.All);
                            bw.Write(ch.m_ChannelID.m_TransponderID);
                            bw.Write(ch.m_ChannelID.m_SID);
                            // A null string is written as an empty one, because BinaryWriter
                            // throws on a null string.
                            bw.Write(ch.m_Alias ?? "");
                            bw.Write(ch.EpgEvents.Count);
                            foreach (EpgEvent e in ch.EpgEvents)
                            {
                                bw.Write(e.UtcTime.Ticks);
                                bw.Write(e.UtcEndTime.Ticks);
                                bw.Write(e.Caption ?? "");
                                bw.Write(e.Description ?? "");
                            }
                        }
                    }
                    file.AfterCloseLastStream();
                }
                JalmeTec.TaskManager._m.m_Log.WriteLine(string.Format("EPG saved ({0}): {1} devices", reason, m_ChangedDevices.Count));
                // The set is cleared only after every file is written, so an exception while
                // writing leaves it intact.
                m_ChangedDevices.Clear();
            }
        }

        public bool IsChanged
        {
            get { return m_ChangedDevices.Count > 0; }
        }

        public void Unload()
        {
            lock (this)
            {
                m_Channels.Clear();
                m_LoadedDevices.Clear();
                m_ChangedDevices.Clear();
            }
        }

        /// <summary>
        /// Puts the events of ch into the base; stored events that the new ones overlap are
        /// replaced.
        /// </summary>
        internal void Merge(EpgChannel ch)
        {
            lock (this)
            {
                // The events are sorted first so that the first and last events bound the incoming
                // span.
                ch.EpgEvents.MySort();
                EpgChannel old;
                if (!m_Channels.TryGetValue(ch.m_ChannelID, out old))
                {
                    // A new channel is stored as the object given, and later merges change its
                    // event list.
                    m_Channels.Add(ch.m_ChannelID, ch);
                    return;
                }
                if (ch.EpgEvents.Count > 0)
                {
                    DateTime from = ch.EpgEvents[0].UtcTime;
                    DateTime to = ch.EpgEvents[ch.EpgEvents.Count - 1].UtcEndTime;
                    // For example, if the incoming events span 10:00 to 12:00, a stored 9:30–10:30
                    // event overlaps and is removed. A stored 12:00–13:00 event stays, since its
                    // start is not before 12:00.
                    old.EpgEvents.RemoveAll(e => e.UtcEndTime > from && e.UtcTime < to);
                    old.EpgEvents.AddRange(ch.EpgEvents);
                    old.EpgEvents.MySort();
                }
                // An empty incoming alias keeps the stored one.
                if (!string.IsNullOrEmpty(ch.m_Alias))
                    old.m_Alias = ch.m_Alias;
            }
        }

        internal void SetChanged(DeviceID dev)
        {
            lock (this)
                m_ChangedDevices.Add(dev.All);
        }

        public bool CheckInBase(ChannelID id)
        {
            // This can read the device's file as a side effect.
            return FindGlobal(id) != null;
        }

        /// <summary>
        /// The events of a channel among those loaded.
        /// </summary>
        public EpgChannel Find(ChannelID id)
        {
            lock (this)
            {
                EpgChannel ch;
                m_Channels.TryGetValue(id, out ch);
                return ch;
            }
        }

        /// <summary>
        /// The events of a channel; its device's file is read first if it was not yet.
        /// </summary>
        public EpgChannel FindGlobal(ChannelID id)
        {
            // Loading and lookup take the lock separately.
            ForceLoadOneDevID(id.m_DevID);
            return Find(id);
        }

        public int GetTotalEventsCount()
        {
            lock (this)
            {
                int n = 0;
                foreach (EpgChannel ch in m_Channels.Values)
                    n += ch.EpgEvents.Count;
                return n;
            }
        }
    }
}
