/*
 * Reads and writes two binary formats through PclFile streams: a flat channel list, whose header
 * of five 32-bit values is followed by fixed-size channel records, and a channel tree file holding
 * display parameters and nodes of channel IDs. Save and Load are a matching pair, and so are
 * SaveTree and LoadTree, so any change to field order or width must be made on both sides.
 * QuickSaveChannelUnsafe overwrites one record in place, and LoadRaw reads records with no header.
 * Every method logs exceptions through ChannelList.g_Log rather than throwing, closes its streams
 * in finally and then calls file.AfterCloseLastStream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BaseTypes;
using CrossPlatformCpp;
using BaseTypes.ChannelsTreeFormat;
using NoPCL;

namespace ChList.File
{
    public class ChannelsReader
    {
        /// <summary>
        /// Overwrites the record at index in an existing list file without rewriting the rest, and
        /// returns true only when the record was written.
        /// </summary>
        public static bool QuickSaveChannelUnsafe(PclFile file, Channel ch, int index)
        {
            Stream stream = null;
            BinaryWriter bw = null;
            BinaryReader br = null;
            bool bRet = false;
            try
            {
                // The same stream is used first to read the header and then to write the record,
                // so it must allow both.
                stream = file.OpenOrCreateStreamForWrite();
                // 20 bytes is the header size, so a shorter file can't hold any record and is left
                // untouched.
                if (stream != null && stream.Length > 20)
                {
                    br = new BinaryReader(stream);
                    uint tag = br.ReadUInt32();
                    uint version = br.ReadUInt32();
                    uint pos = br.ReadUInt32();
                    int len = br.ReadInt32();
                    int count = br.ReadInt32();
                    // The header's len must equal the real file length, as written by Save, and
                    // index must fall within the stored count, so a file of another size or a bad
                    // index is never patched.
                    if (version >= 121 && tag == 0x22AFA63B && len == stream.Length && index >= 0 && index < count)
                    {
                        // The record offset follows from the fixed record size; for example, with
                        // pos 20 and index 3 it is 20 + 3 * StorageFileItemSize.
                        long new_pos = pos + (int)Channel2File.Constans.StorageFileItemSize * index;
                        stream.Position = new_pos;
                        bw = new BinaryWriter(stream);
                        Channel2File.Write(bw, ch);
                        bRet = true;
                    }

                    // The reader is closed here in its own try so that a failing close is logged
                    // and does not turn bRet back into a failed save.
                    try { if (br != null) br.Close(); br = null; }
                    catch (Exception e) { ChannelList.g_Log.WriteLine("QuickSaveChannelUnsafe  br1 Close Exeption " + e.ToString()); } // br close
                }
            }
            catch (Exception e) { ChannelList.g_Log.WriteLine("QuickSaveChannelUnsafe Exeption " + e.ToString()); }
            finally { try { try { if (br != null) br.Close(); } catch (Exception e) { ChannelList.g_Log.WriteLine("QuickSaveChannelUnsafe  br2 Close Exeption " + e.ToString()); } try { if (bw != null) bw.Close(); } catch (Exception e) { ChannelList.g_Log.WriteLine("QuickSaveChannelUnsafe  bw Close Exeption " + e.ToString()); } try { if (stream != null) { stream.Close(); file.AfterCloseLastStream(); } } catch (Exception e) { ChannelList.g_Log.WriteLine("QuickSaveChannelUnsafe  fs Close Exeption " + e.ToString()); } } catch (Exception e) { ChannelList.g_Log.WriteLine("QuickSaveChannelUnsafe Close Exeption " + e.ToString()); } }
            // False covers a missing or short stream, a header mismatch, an out-of-range index and
            // any logged exception.
            return bRet;
        }

        /// <summary>
        /// Reads fixed-size records from the start of the file with no header check, and skips
        /// records that Channel2File.Read returns as null.
        /// </summary>
        public static List<Channel> LoadRaw(PclFile file)
        {
            List<Channel> list = new List<Channel>();
            Stream stream = null;
            BinaryReader br = null;
            BufferedStream bs = null;
            try
            {
                if (file.IsExists() == true)
                {
                    stream = file.OpenExistsStreamForRead(); bs = new BufferedStream(stream, 100000); br = new BinaryReader(bs);
                    long len = stream.Length;
                    // The loop stops once fewer than StorageFileItemSize bytes remain by this
                    // test, so a trailing partial record is not read.
                    while ((len - stream.Position) >= (int)Channel2File.Constans.StorageFileItemSize)
                    {
                        Channel ch = Channel2File.Read(br);
                        // On an exception the channels read so far are still returned, because the
                        // catch only logs.
                        if (ch != null) list.Add(ch);
                    }
                }
            }
            catch (Exception e) { ChannelList.g_Log.WriteLine("LoadRaw Exeption " + e.ToString()); }
            finally { try { if (br != null) br.Close(); if (bs != null) bs.Dispose(); if (stream != null) { stream.Dispose(); file.AfterCloseLastStream(); } } catch { } }
            return list;
        }

        /// <summary>
        /// Loads a list written by Save. A missing file, an empty stream, a file of 20 bytes or
        /// less, or a bad tag or version gives an empty list.
        /// </summary>
        static public List<Channel> Load(PclFile file)
        {
            List<Channel> list = new List<Channel>();
            Stream stream = null;
            BinaryReader br = null;
            BufferedStream bs = null;
            try
            {
                if (file.IsExists() == true)
                {
                    stream = file.OpenExistsStreamForRead();
                    if (stream != null)
                    {
                        bs = new BufferedStream(stream, 100000); br = new BinaryReader(bs);
                        // The reader wraps the BufferedStream, so header reads and the later seek
                        // both go through bs.
                        if (stream.Length > 20)
                        {
                            uint tag = br.ReadUInt32();
                            uint version = br.ReadUInt32();
                            uint pos = br.ReadUInt32();
                            int len = br.ReadInt32();
                            int count = br.ReadInt32();
                            // Versions below 121 and files with any other tag are rejected without
                            // reading records.
                            if (version >= 121 && tag == 0x22AFA63B)
                            {
                                // Records start at the offset stored in the header, not straight
                                // after it, which lets the header grow.
                                bs.Position = pos;
                                // Version 122 records are read with Read_122; any other version
                                // from 121 up uses the current Read layout.
                                if (version == 122)
                                {
                                    for (int i = 0; i < count; i++)
                                    {
                                        Channel ch = Channel2File.Read_122(br);
                                        if (ch != null) list.Add(ch);
                                    }
                                }
                                else
                                {
                                    // count comes from the header; if the file holds fewer
                                    // records, the read throws, the catch logs it and the channels
                                    // read so far are returned.
                                    for (int i = 0; i < count; i++)
                                    {
                                        Channel ch = Channel2File.Read(br);
                                        if (ch != null) list.Add(ch);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e) { ChannelList.g_Log.WriteLine("Load Exeption " + e.ToString()); }
            finally { if (br != null) br.Close(); if (bs != null) bs.Dispose(); if (stream != null) { stream.Dispose(); file.AfterCloseLastStream(); } }
            return list;
        }

        /// <summary>
        /// Writes the whole list as a new file in the format that Load reads, and returns false
        /// only when an exception was caught.
        /// </summary>
        static public bool Save(PclFile file, List<Channel> list)
        {
            Stream stream = null;
            BinaryWriter bw = null;
            BufferedStream bs = null;
            try
            {
                stream = file.OpenOrCreateStreamForWrite();
                if (stream != null)
                {
                    bs = new BufferedStream(stream, 100000); bw = new BinaryWriter(bs);
                    // Records start right after the 20-byte header made of five 32-bit values.
                    int pos = 20;
                    // len is the expected file size; for example, 10 channels give 20 + 10 *
                    // StorageFileItemSize, which QuickSaveChannelUnsafe later compares with the
                    // real length.
                    int len = pos + list.Count * (int)Channel2File.Constans.StorageFileItemSize;
                    // Header order is tag, version, record offset, file length and count, which is
                    // the order Load and QuickSaveChannelUnsafe read back.
                    bw.Write((uint)0x22AFA63B);
                    bw.Write((uint)Channel2File.Constans.StorageFileHeaderVer);
                    bw.Write((uint)pos);
                    bw.Write((uint)len);
                    bw.Write((uint)list.Count);
                    for (int i = 0; i < list.Count; i++)
                    {
                        Channel2File.Write(bw, list[i]);
                    }
                    // Flushes the 100000-byte buffer into the file stream before the finally block
                    // disposes the writers.
                    bw.Flush();
                }
            }
            catch (Exception e) { ChannelList.g_Log.WriteLine("Save Exeption " + e.ToString()); return false; }
            finally { try { if (bw != null) bw.Close(); if (bs != null) bs.Dispose(); if (stream != null) { stream.Dispose(); file.AfterCloseLastStream(); } } catch { } }
            // Reached also when no stream was returned, since only the catch returns false.
            return true;
        }

        /// <summary>
        /// Writes the tree file: a header, the TreeParams fields, the short provider IDs, then one
        /// length-prefixed block per node. The node offset and total size are filled in afterwards.
        /// </summary>
        public static void SaveTree(PclFile file, TreeParams p, List<TreeNode> list)
        {
            Stream stream = null;
            BinaryWriter bw = null;
            BufferedStream bs = null;
            try
            {
                stream = file.OpenOrCreateStreamForWrite();
                if (stream != null)
                {
                    bs = new BufferedStream(stream, 100000); bw = new BinaryWriter(bs);
                    long nextPos = 0;
                    long totalSize = 0;
                    bw.Write((uint)0x42CB8F3A);
                    bw.Write((uint)Channel2File.Constans.ChannelTreeHeaderVer);
                    // Position 8 follows the tag and version; the two zero words written next are
                    // overwritten later with the node offset and total size.
                    long posForSetNext = bs.Position;
                    bw.Write((uint)0);
                    bw.Write((uint)0);
                    bw.Write((uint)list.Count);
                    // The caption takes a fixed width of 100 here, and LoadTree reads it back with
                    // the same width.
                    Channel2File.MyStringWriter(bw, p.m_Caption, 100);
                    bw.Write(p.m_bTV);
                    bw.Write(p.m_bRadio);
                    bw.Write(p.m_bOther);
                    bw.Write((int)p.m_SortType);
                    bw.Write((int)p.m_GroupType);
                    bw.Write((int)p.m_ChannelNumberMode);
                    bw.Write(p.m_bCompactStyle);
                    bw.Write(p.m_bIsPossibleChannelsInRootInGroupMode);
                    bw.Write(p.m_bLocalNumber);
                    bw.Write(p.m_MinBitrate);
                    bw.Write(p.m_MaxBitrate);

                    // A null provider array is written as a count of 0, so LoadTree builds an
                    // empty array instead of null.
                    int spaCount = ((p.m_ShortProviderIDs == null) ? 0 : p.m_ShortProviderIDs.Length);
                    bw.Write((Int16)spaCount);
                    for (int k = 0; k < spaCount; k++)
                    {
                        bw.Write((Int16)p.m_ShortProviderIDs[k].m_Position);
                        bw.Write(p.m_ShortProviderIDs[k].m_Lnb);
                        bw.Write(p.m_ShortProviderIDs[k].m_DeviceID.All);
                        bw.Write((byte)p.m_ShortProviderIDs[k].m_TunerType);
                    }

                    // Nodes start here; this offset becomes the header's pos field, which LoadTree
                    // seeks to.
                    nextPos = bs.Position;
                    for (int i = 0; i < list.Count; i++)
                    {
                        int cids = ((list[i].m_IDs == null) ? 0 : list[i].m_IDs.Length);
                        // Each channel ID takes 14 bytes (2 for SID, 8 for transponder, 4 for
                        // device), as LoadTree reads it. For example, 3 IDs give 136 + 42 = 178.
                        // LoadTree jumps by nodeLen, so this figure, not the bytes actually
                        // written, decides where the next node starts.
                        int nodeLen = 136 + cids * 14;
                        bw.Write((uint)nodeLen);
                        Channel2File.MyStringWriter(bw, list[i].m_Caption, 64);
                        bw.Write((uint)cids);
                        for (int k = 0; k < cids; k++)
                        {
                            ChannelID cid = list[i].m_IDs[k];
                            bw.Write(cid.m_SID);
                            bw.Write(cid.m_TransponderID);
                            bw.Write(cid.m_DevID.All);
                        }
                    }
                    // After the last node the position is the full file size, stored in the
                    // header's length field.
                    totalSize = bs.Position;
                    // Seeking back needs a seekable stream; the BufferedStream flushes what it has
                    // buffered before moving.
                    bs.Position = posForSetNext;
                    bw.Write((uint)nextPos);
                    bw.Write((uint)totalSize);
                }
            }
            catch (Exception e) { ChannelList.g_Log.WriteLine("SaveTree Exeption " + e.ToString()); }
            finally { try { if (bw != null) bw.Close(); if (bs != null) bs.Dispose(); if (stream != null) { stream.Dispose(); file.AfterCloseLastStream(); } } catch { } }
        }

        /// <summary>
        /// Reads a file written by SaveTree. It adds nodes to result_list and returns true only
        /// when the header matched and every node was read.
        /// </summary>
        static public bool LoadTree(PclFile file, out TreeParams tp, List<TreeNode> result_list)
        {
            bool bRet = false;
            Stream stream = null;
            BinaryReader br = null;
            BufferedStream bs = null;
            // tp is created before any check, so callers always get a non-null TreeParams, with
            // defaults when the load fails.
            tp = new TreeParams();
            try
            {
                if (file.IsExists() == true)
                {
                    stream = file.OpenExistsStreamForRead();
                    if (stream != null)
                    {
                        bs = new BufferedStream(stream, 100000); br = new BinaryReader(bs);
                        if (stream.Length > 20)
                        {
                            uint tag = br.ReadUInt32();
                            uint version = br.ReadUInt32();
                            uint pos = br.ReadUInt32();
                            int len = br.ReadInt32();
                            int count = br.ReadInt32();
                            // Any version from ChannelTreeHeaderVer up is accepted, so newer files
                            // are read with this layout.
                            if (version >= (uint)Channel2File.Constans.ChannelTreeHeaderVer && tag == 0x42CB8F3A)
                            {
                                // The file name comes from the file, not from its content.
                                tp.m_FileName = file.GetShortFileName2();
                                tp.m_Caption = Channel2File.MyReaderToString(br, 100);
                                tp.m_bTV = br.ReadBoolean();
                                tp.m_bRadio = br.ReadBoolean();
                                tp.m_bOther = br.ReadBoolean();
                                tp.m_SortType = (ESortType)br.ReadInt32();
                                tp.m_GroupType = (EGroupType)br.ReadInt32();
                                tp.m_ChannelNumberMode = (EChannelNumberMode)br.ReadInt32();
                                tp.m_bCompactStyle = br.ReadBoolean();
                                tp.m_bIsPossibleChannelsInRootInGroupMode = br.ReadBoolean();
                                tp.m_bLocalNumber = br.ReadBoolean();
                                tp.m_MinBitrate = br.ReadInt32();
                                tp.m_MaxBitrate = br.ReadInt32();

                                // The count is read as an unsigned 16-bit value, while SaveTree
                                // writes it as Int16.
                                int spaCount = br.ReadUInt16();
                                tp.m_ShortProviderIDs = new ShortProviderID[spaCount];
                                for (int k = 0; k < spaCount; k++)
                                {
                                    tp.m_ShortProviderIDs[k].m_Position = br.ReadUInt16();
                                    tp.m_ShortProviderIDs[k].m_Lnb = br.ReadByte();
                                    tp.m_ShortProviderIDs[k].m_DeviceID.All = br.ReadUInt32();
                                    tp.m_ShortProviderIDs[k].m_TunerType = (ETunerTypes)br.ReadByte();
                                }

                                // Nodes are reached through the stored offset, so any extra
                                // parameter bytes that a newer writer adds before them are
                                // skipped.
                                bs.Position = pos;
                                for (int i = 0; i < count; i++)
                                {
                                    // curPos marks the node start, so the jump below lands on the
                                    // next node even if this node holds fields it doesn't read.
                                    long curPos = bs.Position;
                                    int nodeLen = br.ReadInt32();
                                    TreeNode tn = new TreeNode();
                                    tn.m_Caption = Channel2File.MyReaderToString(br, 64);
                                    int cids = br.ReadInt32();
                                    tn.m_IDs = new ChannelID[cids];
                                    for (int k = 0; k < cids; k++)
                                    {
                                        ChannelID cid = new ChannelID();
                                        cid.m_SID = br.ReadUInt16();
                                        cid.m_TransponderID = br.ReadUInt64();
                                        cid.m_DevID.All = br.ReadUInt32();
                                        tn.m_IDs[k] = cid;
                                    }
                                    result_list.Add(tn);
                                    // For example, a node at offset 500 with nodeLen 178 puts the
                                    // next node at 678.
                                    bs.Position = (curPos + nodeLen);
                                }
                                // On an exception the catch clears the whole of result_list,
                                // including entries the caller added before the call, and false is
                                // returned.
                                bRet = true;
                            }
                        }
                    }
                }
            }
            catch (Exception e) { result_list.Clear(); ChannelList.g_Log.WriteLine("LoadTree Exeption " + e.ToString()); }
            finally { try { if (br != null) br.Close(); if (bs != null) bs.Dispose(); if (stream != null) { stream.Dispose(); file.AfterCloseLastStream(); } } catch { } }

            return bRet;
        }
    }
}
