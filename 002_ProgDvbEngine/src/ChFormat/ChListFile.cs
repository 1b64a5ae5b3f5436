using System;
using System.Collections.Generic;
using System.IO;
using BaseTypes;
using BaseTypes.ChannelsTreeFormat;
using ChList.File;

namespace ChFormat
{
    public class ChListFile
    {
        /// <summary>
        /// A path ending in ".dat" or ".cdt" (any case) is used as is; anything else is treated as
        /// a directory and gets "Channels.dat" appended. The appended name has no separator, so a
        /// directory path needs its own trailing slash.
        /// </summary>
        private static string GetChannelsFileName(string path)
        {
            if (path.Length > 4)
            {
                string extension = path.Substring(path.Length - 4, 4).ToLower();
                if (extension == ".dat" || extension == ".cdt")
                {
                    return path;
                }
            }
            return path + "Channels.dat";
        }

        /// <summary>
        /// The channel list file, in file order; request_sort is left as it is. Lists are kept
        /// without a password, so psw is not used.
        /// </summary>
        public static List<Channel> Load2(string fname, string psw, ref bool request_sort)
        {
            return ChannelsReader.Load(NoPCL.API.Owner.File_FromUri(GetChannelsFileName(fname)));
        }

        /// <summary>
        /// Reads the file as bare channel records, with no list header.
        /// </summary>
        public static List<Channel> RawLoad2(string fname)
        {
            return ChannelsReader.LoadRaw(NoPCL.API.Owner.File_FromUri(fname));
        }

        public static void SaveChannelList2(string fname, List<Channel> list, string psw)
        {
            ChannelsReader.Save(NoPCL.API.Owner.File_FromUri(GetChannelsFileName(fname)), list);
        }

        /// <summary>
        /// Rewrites only the record at index; false when the file does not hold that many.
        /// </summary>
        public static bool QuickSaveChannelUnsafe2(string fname, Channel ch, int index)
        {
            return ChannelsReader.QuickSaveChannelUnsafe(NoPCL.API.Owner.File_FromUri(GetChannelsFileName(fname)), ch, index);
        }

        /// <summary>
        /// Fills p and l from a tree file. Only the current tree format is read, so
        /// it_is_old_format comes back false; types is not used.
        /// </summary>
        public static bool LoadTree(string file_name, TreeParams p, List<TreeNode> l, ref bool it_is_old_format, List<ETunerTypes> types)
        {
            TreeParams t;
            bool bRet = ChannelsReader.LoadTree(NoPCL.API.Owner.File_FromUri(file_name), out t, l);
            p.m_FileName = t.m_FileName;
            p.m_Caption = t.m_Caption;
            p.m_GroupType = t.m_GroupType;
            p.m_SortType = t.m_SortType;
            p.m_ChannelNumberMode = t.m_ChannelNumberMode;
            p.m_bLocalNumber = t.m_bLocalNumber;
            p.m_bIsPossibleChannelsInRootInGroupMode = t.m_bIsPossibleChannelsInRootInGroupMode;
            p.m_bCompactStyle = t.m_bCompactStyle;
            p.m_bTV = t.m_bTV;
            p.m_bRadio = t.m_bRadio;
            p.m_bOther = t.m_bOther;
            p.m_ShortProviderIDs = t.m_ShortProviderIDs;
            p.m_MaxBitrate = t.m_MaxBitrate;
            p.m_MinBitrate = t.m_MinBitrate;
            it_is_old_format = false;
            return bRet;
        }

        public static void SaveTree(string file_name, TreeParams p, List<TreeNode> list)
        {
            ChannelsReader.SaveTree(NoPCL.API.Owner.File_FromUri(file_name), p, list);
        }

        public class MyMemStream : IDisposable
        {
            internal unsafe byte* m_pBuffer;
            internal int m_Size;
            internal UnmanagedMemoryStream m_pStream;

            /// <summary>
            /// The buffer comes from the native allocator and the stream wraps it with length and
            /// capacity both set to size, so writes cannot grow past it.
            /// </summary>
            public unsafe MyMemStream(int size)
            {
                m_Size = size;
                m_pBuffer = (byte*)NativeMethods.@new((ulong)size);
                m_pStream = new UnmanagedMemoryStream(m_pBuffer, size, size, FileAccess.ReadWrite);
            }

            public UnmanagedMemoryStream GetUnmanagedMemoryStream()
            {
                return m_pStream;
            }

            /// <summary>
            /// The stream is disposed before the native buffer is freed so nothing reads the memory
            /// after release. Without a finalizer, the buffer leaks unless Dispose is called.
            /// </summary>
            protected virtual unsafe void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (m_pStream != null)
                    {
                        m_pStream.Dispose();
                    }
                    NativeMethods.delete(m_pBuffer);
                    m_pBuffer = null;
                }
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
    }
}
