/*
 * Converts a Channel to and from one fixed-layout binary record, and also reads a variant layout
 * that stores some flags differently. Write emits a UInt16 size prefix and then every field in a
 * set order. Read and Read_122 consume that same order, so adding, removing or resizing a field
 * means changing all three together. Strings are zero-padded UTF-16 fields of a given character
 * count, the URL is a 1024-byte zero-padded UTF-8 field, and language streams fill a fixed block
 * of 40 slots. Every method shares the static g_Tmp buffer, both as a source of zero padding and
 * as scratch space for the language block.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using BaseTypes;

namespace CrossPlatformCpp
{
    public class Channel2File
    {
        /// <summary>
        /// Shared buffer that the padding writes copy from, so it must hold zeros apart from the
        /// bytes a call sets itself. MyStringWriter and the URL code zero only the first one or two
        /// bytes and rely on the rest already being zero. The readers borrow its first 480 bytes
        /// and clear them afterwards. Since every method uses this one array, calls must not
        /// overlap.
        /// </summary>
        static byte[] g_Tmp = new byte[1024];

        /// <summary>
        /// The record always holds 40 such slots, 40 * 12 = 480 bytes, whatever the channel's
        /// stream count.
        /// </summary>
        static int StorageLngItemSize = 12; //byte, byte, uint32, ushort, ushort, ushort

        public enum Constans : uint
        {
            StorageFileHeaderID = 585088059, //ProgDVBChannelStorageFile
            StorageFileHeaderVer = 123,
            /// <summary>
            /// Written as the size prefix of every record and checked by both readers.
            /// </summary>
            StorageFileItemSize = 1926,

            ChannelTreeHeaderID = 1121958970, //ProgDVBTreeStorageFile
            ChannelTreeHeaderVer = 120,
        }

        /// <summary>
        /// Writes one record at the writer's current position. Every path returns true, so failures
        /// only surface as exceptions from the writer.
        /// </summary>
        public static bool Write(BinaryWriter bw, Channel ch)
        {
            // The prefix is this constant, not a measured length. Read jumps to its start position
            // plus this value, so the byte count actually written must stay in step with it.
            bw.Write((UInt16)Constans.StorageFileItemSize); //записываем размер элемента
            bw.Write(ch.m_TID);
            bw.Write(ch.m_ID.m_SID);
            // Zero placeholder that keeps later offsets fixed; both readers read and discard it,
            // as they do the zeros written further down.
            bw.Write((UInt32)0); //win_m_OriginalNetworkID
            bw.Write(ch.m_NID);

            bw.Write(ch.m_rawArchiveRecordTime);
            bw.Write(ch.m_Frequency);
            // Caption takes 96 UTF-16 units (192 bytes), and provider and network names take 32
            // units (64 bytes) each.
            MyStringWriter(bw, ch.m_Caption, 96);
            MyStringWriter(bw, ch.m_ProviderName, 32);

            MyStringWriter(bw, ch.m_NetworkName, 32);
            bw.Write(ch.m_VideoPID);
            bw.Write(ch.m_ItvCodePage);
            bw.Write(ch.m_PCR_PID);
            bw.Write(ch.m_PMT_PID);
            bw.Write(ch.m_ECM_PID);
            bw.Write((Byte)(ch.m_Flags));
            int count = (ch.m_LngStreams != null ? ch.m_LngStreams.Length : 0);
            for (int a = 0; a < count; a++)
            {
                    // Each slot is written as 12 little-endian bytes, matching the offsets the
                    // readers decode from g_Tmp.
                    bw.Write((SByte)(ch.m_LngStreams[a].m_StreamType));
                    bw.Write((Byte)(ch.m_LngStreams[a].m_SubType));
                    bw.Write(ch.m_LngStreams[a].m_LanguageID.UIntValue);
                    bw.Write(ch.m_LngStreams[a].m_composition_page_id_PageNumber);
                    bw.Write(ch.m_LngStreams[a].m_ancillary_page_id_MagazineNumber);
                    bw.Write(ch.m_LngStreams[a].m_Pid);
            }
            // Pads the unused slots so the block stays 480 bytes. With 3 streams, (40 - 3) * 12 =
            // 444 zero bytes follow the 36 written ones.
            bw.Write(g_Tmp, 0, (40 - count) * StorageLngItemSize);
            // The count follows the block, which is why the readers load all 40 slots before they
            // know how many are valid.
            bw.Write(((Byte)count));
            bw.Write(ch.m_rawCurrentAudio);
            bw.Write(ch.m_rawCurrentSubtitle);
            bw.Write(ch.m_ChannelMask);
            bw.Write(ch.m_SymbolRate);

            bw.Write(ch.m_DvbModulationPack.Value);
            bw.Write(ch.m_IsVertPol);
            bw.Write((SByte)(ch.m_3DFormat));
            bw.Write(ch.m_PlaybackTag);
            // Stored as a signed count of 30-minute steps, truncated toward zero. 90 minutes
            // becomes 3; 45 minutes becomes 1 and reads back as 30.
            bw.Write((SByte)(ch.m_EpgShift.TotalMinutes / 30));

            bw.Write(ch.m_SubChannelID);
            bw.Write((UInt32)ch.m_ChannelNumber);
            bw.Write(ch.m_Favorites1_9);
            bw.Write(ch.m_OrigenalChannelNumber);
            bw.Write((UInt16)(0)); //win_m_NumberOfDimension

            bw.Write(ch.m_Zoom);
            bw.Write((byte)(ch.m_LetterBox));
            bw.Write((byte)(ch.m_CatchupType));
            bw.Write((byte)(ch.m_VideoFormat));
            bw.Write(ch.m_ChCounter);

            bw.Write(ch.m_ID.m_DevID.All);
            bw.Write((Byte)(ch.m_TunerType));
            bw.Write((UInt64)(0)); //win_m_FileNamePosition:
            bw.Write((UInt16)(ch.m_UserChangedFlags));
            bw.Write(ch.m_S2Ext.Value);

            bw.Write(ch.m_IndexInSourceList);
            bw.Write(ch.m_Ratio.Value);

            // An empty or null URL writes the whole 1024-byte zero buffer.
            if (String.IsNullOrEmpty(ch.m_Url))
            {
                g_Tmp[0] = 0;
                bw.Write(g_Tmp);
            }
            else
            {
                byte[] url = Encoding.UTF8.GetBytes(ch.m_Url);
                // A URL of 1024 bytes or more keeps its first 1023 bytes and a zero, so a reader
                // always finds a terminator.
                if (url.Length >= 1024)
                {
                    url[1023] = 0;
                    bw.Write(url, 0, 1024);
                }
                else
                {
                    // A shorter URL is zero-filled to the field width; a 10-byte URL gets 1014
                    // zero bytes.
                    bw.Write(url);
                    g_Tmp[0] = 0;
                    bw.Write(g_Tmp, 0, 1024 - url.Length);
                }
            }
            //Androi Add start
            bw.Write(ch.m_ID.m_TransponderID);
            bw.Write((UInt64)(0)); //now used some reserved, see count down Androi Add fin

            return true;
        }

        /// <summary>
        /// Returns null when the size prefix is below StorageFileItemSize. On both paths it leaves
        /// the stream at the record start plus the prefix value, ready for the next record.
        /// </summary>
        public static Channel Read(BinaryReader br)
        {
            long pos = br.BaseStream.Position;
            // The size counts from the record's first byte, prefix included, because both jumps
            // add it to the position saved before the prefix.
            int size = br.ReadUInt16();
            if (size < (int)Constans.StorageFileItemSize)
            {
                br.BaseStream.Position = pos + size; //jump over broken data
                return null;
            }

            Channel ch = new Channel();
            ch.m_TID = br.ReadUInt16();
            ch.m_ID.m_SID = br.ReadUInt16();
            br.ReadUInt32();//m_OriginalNetworkID
            ch.m_NID = br.ReadUInt16();
            ch.m_rawArchiveRecordTime = br.ReadUInt16();
            ch.m_Frequency = br.ReadInt32();

            ch.m_Caption = MyReaderToString(br, 96);
            ch.m_ProviderName = MyReaderToString(br, 32);
            ch.m_NetworkName = MyReaderToString(br, 32);
            ch.m_VideoPID = br.ReadUInt16();
            ch.m_ItvCodePage = br.ReadUInt16();

            ch.m_PCR_PID = br.ReadUInt16();
            ch.m_PMT_PID = br.ReadUInt16();
            ch.m_ECM_PID = br.ReadUInt16();
            ch.m_Flags = (BaseTypes.EChFlags)br.ReadByte();

            // Reads all 40 slots through the base stream, because the stream count is stored after
            // them.
            br.BaseStream.Read(g_Tmp, 0, 40 * StorageLngItemSize);
            int n = br.ReadByte();
            if (n > 0)
            {
                ch.m_LngStreams = new BaseTypes.ChannelLngStream[n];
                int j = 0;
                for (int i = 0; i < n; ++i)
                {
                    ch.m_LngStreams[i].m_StreamType = (BaseTypes.EStreamTypes)g_Tmp[j];
                    ch.m_LngStreams[i].m_SubType = (SByte)(g_Tmp[j + 1]);


                    // Rebuilt from little-endian bytes as BinaryWriter wrote them. For example,
                    // bytes 01 02 03 04 at offsets 2-5 give 0x04030201.
                    ch.m_LngStreams[i].m_LanguageID.UIntValue = ((uint)(g_Tmp[j + 5]) << 24)
                        + ((uint)(g_Tmp[j + 4]) << 16)
                        + ((uint)(g_Tmp[j + 3]) << 8) + g_Tmp[j + 2];

                    ch.m_LngStreams[i].m_composition_page_id_PageNumber = (ushort)((g_Tmp[j + 7] << 8) + g_Tmp[j + 6]);
                    ch.m_LngStreams[i].m_ancillary_page_id_MagazineNumber = (ushort)((g_Tmp[j + 9] << 8) + g_Tmp[j + 8]);
                    ch.m_LngStreams[i].m_Pid = (ushort)((g_Tmp[j + 11] << 8) + g_Tmp[j + 10]);
                    j += StorageLngItemSize;
                }
            }
            else
            {
                ch.m_LngStreams = null;
            }
            // The writers pad from g_Tmp, so the block read into it is zeroed again.
            Array.Clear(g_Tmp, 0, 40 * StorageLngItemSize);

            ch.m_rawCurrentAudio = br.ReadSByte();
            ch.m_rawCurrentSubtitle = br.ReadSByte();
            ch.m_ChannelMask = br.ReadByte();
            ch.m_SymbolRate = br.ReadInt32();
            ch.m_DvbModulationPack.Value=br.ReadUInt32();
            ch.m_IsVertPol = br.ReadBoolean();
            ch.m_3DFormat = (BaseTypes.E3DFormat)br.ReadByte();
            ch.m_PlaybackTag = br.ReadByte();
            // Inverse of Write's encoding, so a stored -2 gives a shift of -60 minutes.
            ch.m_EpgShift = TimeSpan.FromMinutes(br.ReadSByte() * 30);

            ch.m_SubChannelID = br.ReadUInt16();
            ch.m_ChannelNumber = br.ReadInt32();
            ch.m_Favorites1_9 = br.ReadByte();
            ch.m_OrigenalChannelNumber = br.ReadUInt16();
            br.ReadUInt16();//m_NumberOfDimension

            ch.m_Zoom = br.ReadUInt16();
            ch.m_LetterBox = (BaseTypes.ELetterBox)br.ReadByte();
            ch.m_CatchupType = (BaseTypes.ECatchupType)br.ReadByte();
            ch.m_VideoFormat = (BaseTypes.EVideoFormatType)br.ReadByte();
            ch.m_ChCounter = br.ReadUInt16();

            ch.m_ID.m_DevID.All = br.ReadUInt32();
            ch.m_TunerType = (BaseTypes.ETunerTypes)br.ReadByte();
            br.ReadUInt64();//m_FileNamePosition
            ch.m_UserChangedFlags = (BaseTypes.EUserChangedFlags)br.ReadUInt16();
            ch.m_S2Ext.Value = br.ReadUInt32();

            ch.m_IndexInSourceList = br.ReadUInt16();
            ch.m_Ratio.Value = br.ReadUInt16();
            // Takes the text before the first zero byte, or all 1024 bytes if there is none. A
            // leading zero gives an empty string, never null.
            Byte[] url = br.ReadBytes(1024);
            if (url[0] != 0)
            {
                int j = Array.IndexOf(url, (Byte)(0));
                if (j < 0)
                {
                    j = 1024;
                }
                ch.m_Url = Encoding.UTF8.GetString(url, 0, j);
            }
            else
            {
                ch.m_Url = String.Empty;
            }

            //Android Add
            ch.m_ID.m_TransponderID = br.ReadUInt64();
            br.ReadUInt64();

            // Repositioning by the prefix skips any bytes that a larger record carries after the
            // fields read here.
            br.BaseStream.Position = pos + size;
            return ch;
        }

        /// <summary>
        /// Same field positions as Read, with three differences. The byte in the favorites position
        /// holds packed flags that are converted into m_UserChangedFlags. The stored user-flag word
        /// is ignored. m_Favorites1_9 keeps its default value.
        /// </summary>
        public static Channel Read_122(BinaryReader br)
        {
            long pos = br.BaseStream.Position;
            long size = br.ReadUInt16();
            if (size < (int)Constans.StorageFileItemSize)
            {
                br.BaseStream.Position = pos + size; //jump over broken data
                return null;
            }

            Channel ch = new Channel();
            ch.m_TID = br.ReadUInt16();
            ch.m_ID.m_SID = br.ReadUInt16();
            br.ReadUInt32();//Android m_OriginalNetworkID
            ch.m_NID = br.ReadUInt16();
            ch.m_rawArchiveRecordTime = br.ReadUInt16();
            ch.m_Frequency = br.ReadInt32();

            ch.m_Caption = MyReaderToString(br, 96);
            ch.m_ProviderName = MyReaderToString(br, 32);
            ch.m_NetworkName = MyReaderToString(br, 32);
            ch.m_VideoPID = br.ReadUInt16();
            ch.m_ItvCodePage = br.ReadUInt16();

            ch.m_PCR_PID = br.ReadUInt16();
            ch.m_PMT_PID = br.ReadUInt16();
            ch.m_ECM_PID = br.ReadUInt16();
            ch.m_Flags = (BaseTypes.EChFlags)br.ReadByte();
            // Keeps only these five flags and clears every other bit of the stored byte.
            ch.m_Flags &= BaseTypes.EChFlags.Scrambled | BaseTypes.EChFlags.AdultChannel | BaseTypes.EChFlags.LoginPassword
                            | BaseTypes.EChFlags.Favorite0 | BaseTypes.EChFlags.WebChannel;

            br.BaseStream.Read(g_Tmp, 0, 40 * StorageLngItemSize);
            int n = br.ReadByte();
            if (n > 0)
            {
                ch.m_LngStreams = new BaseTypes.ChannelLngStream[n];
                int j = 0;
                for (int i = 0; i < n; ++i)
                {
                    ch.m_LngStreams[i].m_StreamType = (BaseTypes.EStreamTypes)g_Tmp[j];
                    ch.m_LngStreams[i].m_SubType = (SByte)(g_Tmp[j + 1]);
                    ch.m_LngStreams[i].m_LanguageID.UIntValue = ((uint)(g_Tmp[j + 5]) << 24)
                        + ((uint)(g_Tmp[j + 4]) << 16)
                        + ((uint)(g_Tmp[j + 3]) << 8) + g_Tmp[j + 2];

                    ch.m_LngStreams[i].m_composition_page_id_PageNumber = (ushort)((g_Tmp[j + 7] << 8) + g_Tmp[j + 6]);
                    ch.m_LngStreams[i].m_ancillary_page_id_MagazineNumber = (ushort)((g_Tmp[j + 9] << 8) + g_Tmp[j + 8]);
                    ch.m_LngStreams[i].m_Pid = (ushort)((g_Tmp[j + 11] << 8) + g_Tmp[j + 10]);
                    j += StorageLngItemSize;
                }
            }
            else
            {
                ch.m_LngStreams = null;
            }
            // The writers pad from g_Tmp, so the block read into it is zeroed again.
            Array.Clear(g_Tmp, 0, 40 * StorageLngItemSize);

            ch.m_rawCurrentAudio = br.ReadSByte();
            ch.m_rawCurrentSubtitle = br.ReadSByte();
            ch.m_ChannelMask = br.ReadByte();
            ch.m_SymbolRate = br.ReadInt32();
            ch.m_DvbModulationPack.Value = br.ReadUInt32();
            ch.m_IsVertPol = br.ReadBoolean();
            ch.m_3DFormat = (BaseTypes.E3DFormat)br.ReadByte();
            ch.m_PlaybackTag = br.ReadByte();
            ch.m_EpgShift = TimeSpan.FromMinutes(br.ReadSByte() * 30);

            ch.m_SubChannelID = br.ReadUInt16();
            ch.m_ChannelNumber = br.ReadInt32();
            Byte FlagsOld = br.ReadByte();
            ch.m_OrigenalChannelNumber = br.ReadUInt16();
            br.ReadUInt16();//win m_NumberOfDimension

            ch.m_Zoom = br.ReadUInt16();
            ch.m_LetterBox = (BaseTypes.ELetterBox)br.ReadByte();
            ch.m_CatchupType = (BaseTypes.ECatchupType)br.ReadByte();
            ch.m_VideoFormat = (BaseTypes.EVideoFormatType)br.ReadByte();
            ch.m_ChCounter = br.ReadUInt16();

            ch.m_ID.m_DevID.All = br.ReadUInt32();
            ch.m_TunerType = (BaseTypes.ETunerTypes)br.ReadByte();
            br.ReadUInt64();//m_FileNamePosition

            //Convert from old file version
            Byte FlagVisibled = 2, FlagCaptionEditedByUser = 12, FlagFocalLength3DEditedByUser = 48, Flag3DFormat = 64, FlagNumberEditedByUser = 128;
            // The masks above pick out the single bits 2, 64 and 128 and the two-bit fields 12 and
            // 48. A clear single bit sets its new flag, so a zero old byte gets Caption, Video3D
            // and Number.
            ch.m_UserChangedFlags = EUserChangedFlags.NoFlags;
            if ((FlagsOld & FlagVisibled) == 0)
            {
                ch.m_UserChangedFlags |= EUserChangedFlags.Caption;
            }

            if ((FlagsOld & Flag3DFormat) == 0)
            {
                ch.m_UserChangedFlags |= EUserChangedFlags.Video3D;
            }

            if ((FlagsOld & FlagNumberEditedByUser) == 0)
            {
                ch.m_UserChangedFlags |= EUserChangedFlags.Number;
            }

            // The field at mask 12 is shifted down to 0-3, subtracted from 3 and moved to bits
            // 7-8. Old bits 00 give 3 << 7 = 384, and old bits 11 give 0.
            UInt16 CaptionCode = (UInt16)(3 - ((UInt32)(FlagsOld & FlagCaptionEditedByUser) >> 2));
            CaptionCode <<= 7;
            ch.m_UserChangedFlags |= (EUserChangedFlags)CaptionCode;

            // The same inversion applies to mask 48, placed at bits 5-6. An old byte of 0x10 gives
            // field 1, then 3 - 1 = 2, then 2 << 5 = 64.
            UInt16 FocalLengthCode = (UInt16)(3 - ((UInt32)(FlagsOld & FlagFocalLength3DEditedByUser) >> 4));
            FocalLengthCode <<= 5;
            ch.m_UserChangedFlags |= (EUserChangedFlags)FocalLengthCode;


            br.ReadUInt16();//old m_UserChangedFlags
            ch.m_S2Ext.Value = br.ReadUInt32();

            ch.m_IndexInSourceList = br.ReadUInt16();
            ch.m_Ratio.Value = br.ReadUInt16();
            Byte[] url = br.ReadBytes(1024);
            if (url[0] != 0)
            {
                int j = Array.IndexOf(url, (Byte)(0));
                if (j < 0)
                {
                    j = 1024;
                }
                ch.m_Url = Encoding.UTF8.GetString(url, 0, j);
            }
            else
            {
                ch.m_Url = String.Empty;
            }

            //Android Add
            ch.m_ID.m_TransponderID = br.ReadUInt64();
            br.ReadUInt64();

            br.BaseStream.Position = pos + size;
            return ch;
        } //ReadItem

        /// <summary>
        /// Reads countof * 2 bytes and decodes them up to the first zero unit at an even offset, or
        /// the whole field if there is none. For example, 41 00 42 00 00 00 gives n = 4 and AB. The
        /// full width is always consumed, so the following fields stay aligned.
        /// </summary>
        public static string MyReaderToString(BinaryReader br, int countof)
        {
            Byte[] b = br.ReadBytes(countof * 2);
            int n = b.Length;
            for (int i = 0; i < n; i += 2)
            {
                if (b[i] == 0 && b[i + 1] == 0)
                {
                    n = i; break;
                }
            }

            return Encoding.Unicode.GetString(b, 0, n);
        }


        /// <summary>
        /// Writes exactly countof * 2 bytes of UTF-16. Null or empty input writes zeros; a string
        /// that fills or exceeds the field is cut and its last unit zeroed; a shorter one is
        /// zero-padded.
        /// </summary>
        public static void MyStringWriter(BinaryWriter bw, string s, int countof)
        {
            if (s == null || s.Length == 0)
            {
                g_Tmp[0] = 0;
                g_Tmp[1] = 0;
                bw.Write(g_Tmp, 0, countof * 2);
                return;
            }

            Byte[] b = Encoding.Unicode.GetBytes(s);
            int n = b.Length;
            // With countof 32, a 40-character string gives 80 bytes, of which 64 are written and
            // the last two zeroed, keeping 31 characters. An exactly 32-character string is also
            // cut to 31.
            if (n >= countof * 2)
            {
                b[countof * 2 - 1] = 0;
                b[countof * 2 - 2] = 0;
                bw.Write(b, 0, countof * 2);
                return;
            }

            bw.Write(b);
            g_Tmp[0] = 0;
            g_Tmp[1] = 0;
            // For example, 5 characters with countof 32 write 10 bytes followed by 54 zero bytes.
            bw.Write(g_Tmp, 0, countof * 2 - n);
        }
    }
}
