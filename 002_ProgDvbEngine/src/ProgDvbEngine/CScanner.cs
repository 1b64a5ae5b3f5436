/*
 * Holds one native scanner environment and a native channel buffer. The constructor only records
 * four mode flags and leaves both pointers null. DestroyEnvironment frees whatever exists and
 * nulls the pointers, so a second call does nothing, and Dispose does the same work. Terminate
 * only signals the environment and frees nothing.
 */
using System;
using BaseTypes;

namespace ProgDvbEngine
{
    public class CScanner : IDisposable
    {
        private int m_ResultChannelCount;
        private int m_LastResultChannelCount;

        /// <summary>
        /// Opaque native handle; null whenever no environment exists.
        /// </summary>
        private unsafe void* m_pEnvironment;
        private bool m_bExclusiveMode;
        private bool m_bSingleServiceMode;
        private bool m_bAsyncMode;
        private bool m_bBlindSearchMode;

        /// <summary>
        /// Native block released with NativeMethods.delete; each time it is freed, m_BufferSize is
        /// reset to 0.
        /// </summary>
        private unsafe TCreateScannerEnvironmentParams.TChannelsBuffer* m_pBuffer;
        private int m_BufferSize;

        /// <summary>
        /// Frees only the buffer and leaves the environment in place.
        /// </summary>
        private unsafe void ReleaseBuffer()
        {
            unsafe
            {
                if (m_pBuffer != null)
                {
                    NativeMethods.delete(m_pBuffer);
                    m_pBuffer = null;
                    m_BufferSize = 0;
                }
            }
        }

        public unsafe CScanner(bool exclusiveMode, bool singleServiceMode, bool async, bool blindSearchMode)
        {
            m_LastResultChannelCount = 0;
            m_ResultChannelCount = 0;
            m_pEnvironment = null;

            m_bExclusiveMode = exclusiveMode;
            m_bSingleServiceMode = singleServiceMode;
            m_bAsyncMode = async;
            m_bBlindSearchMode = blindSearchMode;

            m_pBuffer = null;
            m_BufferSize = 0;
        }

        public unsafe void DestroyEnvironment()
        {
            if (m_pEnvironment != null)
            {
                NativeMethods.Scanner_DestroyEnvironment(m_pEnvironment);
            }

            m_pEnvironment = null;

            if (m_pBuffer != null)
            {
                NativeMethods.delete(m_pBuffer);
                m_pBuffer = null;
                m_BufferSize = 0;
            }
        }

        /// <summary>
        /// Does nothing when no environment exists; the environment stays allocated until
        /// DestroyEnvironment.
        /// </summary>
        public unsafe void Terminate()
        {
            if (m_pEnvironment != null)
            {
                NativeMethods.Scanner_Terminated(m_pEnvironment);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Destroys the native environment and frees the channel buffer, as DestroyEnvironment does.
        /// </summary>
        protected virtual void Dispose(bool b)
        {
            // Native memory is freed only when the argument is true.
            if (b)
            {
                unsafe
                {
                    DestroyEnvironment();
                    if (m_pBuffer != null)
                    {
                        NativeMethods.delete(m_pBuffer);
                        m_pBuffer = null;
                        m_BufferSize = 0;
                    }
                }

            }
        }


        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
