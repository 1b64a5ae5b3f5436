using System;
using System.IO;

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
                m_pBuffer = (byte*)Module1.@new((ulong)size);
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
                    Module1.delete(m_pBuffer);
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
