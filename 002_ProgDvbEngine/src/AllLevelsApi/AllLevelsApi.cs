using System;
using System.Runtime.InteropServices;

namespace AllLevelsApi
{
    /// <summary>
    /// One link of a channel's sub-channel list, flat: m_Level gives its depth.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SSubChannelUrl
    {
        internal UInt16 m_ID;
        internal Int32 m_Level;
        internal Int32 m_LinkType;
        internal byte m_bIsSupportedForPlayback;
        internal byte m_bIsRecordPossible;
        internal byte m_bIsDownloadPossible;
        internal fixed char m_Caption[128];
        internal fixed char m_Url[1024];
    }

    /// <summary>
    /// m_pItems points to m_Count links owned by the engine; m_Current is an index, -1 for none.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SSubChannelUrlCollecttion
    {
        internal Int32 m_Count;
        internal Int32 m_Current;
        internal SSubChannelUrl* m_pItems;
        internal fixed char m_M3uUrl[1024];
    }

    internal class NetStatus
    {
        /// <summary>
        /// Same numbers as CSignalInfo.ENetworkConnectionStatus, which it is cast to.
        /// </summary>
        internal enum EValue { }
    }
}
