/*
 * Builds, once per process, the native table of callback pointers that the engine calls back into.
 * Get allocates the table in unmanaged memory and wraps each NativeMethods handler in a delegate
 * of the matching Cdecl signature. It then stores that delegate's function pointer in the table's
 * slot. Keep records every delegate in a static list so that each pointer stays callable. Later
 * calls to Get return the table built on the first call, unchanged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AllLevelsApi;
using ChListFormat;

namespace ProgDvbEngine
{
    /// <summary>
    /// The callbacks of the engine: a table of function pointers handed over in TStartParams.
    /// Each entry takes the table itself first and ends in a NativeMethods.Raise* thunk, which passes
    /// the call to the Engine.On* delegate through the sync controller.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct CFromEngineBackApi
    {
        /// <summary>
        /// The layout is sequential and every field is pointer-sized, so a field's position is the
        /// slot the engine calls. Reordering fields, or inserting one before the end, moves every
        /// later slot to a different handler.
        /// </summary>
        internal IntPtr m_AfterChannelChange;
        internal IntPtr m_FilePlaybackFinish;
        internal IntPtr m_AfterChannelChangeWithChannel;
        internal IntPtr m_AfterChangeCurrentGraph;
        internal IntPtr m_AfterRenderInit;
        internal IntPtr m_UpdateMuteAndVolume;
        internal IntPtr m_SendRemoteControlKey;
        internal IntPtr m_NetworkStatusChanged;
        internal IntPtr m_UpdateSubChannelsUrls;
        internal IntPtr m_AfterScanTransponder;
        internal IntPtr m_TimeShiftOverfill;
        internal IntPtr m_UpdateDynamicUrl;
        internal IntPtr m_RequestDownloadClip;
        internal IntPtr m_RecordStatusUpdate;

        /// <summary>
        /// Each signature mirrors the native callback: Cdecl, the table pointer as the first
        /// argument, and each bool marshalled as a single byte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void CGraphEvent(CFromEngineBackApi* c, long id);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void CFileEvent(CFromEngineBackApi* c, long id, char* fname);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void CChannelEvent(CFromEngineBackApi* c, long id, TChannel* channel);

        /// <summary>
        /// The volume and mute flag arrive together in one call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void CVolumeEvent(CFromEngineBackApi* c, int volume, [MarshalAs(UnmanagedType.U1)] bool mute);

        /// <summary>
        /// The handler's bool result goes back to the engine as a single byte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal delegate bool CKeyEvent(CFromEngineBackApi* c, sbyte* key);

        /// <summary>
        /// The device ID is passed by value as a TDeviceID2. The status, buffering and peer counts
        /// are passed as separate arguments.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void CNetworkStatusEvent(CFromEngineBackApi* c, TDeviceID2 dev, NetStatus.EValue netstatus, int buffering, int peers);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void CSubChannelsEvent(CFromEngineBackApi* c, long id, SSubChannelUrlCollecttion* s);

        /// <summary>
        /// The source of a scan result arrives as an untyped pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void CScannerEvent(CFromEngineBackApi* c, void* from, [MarshalAs(UnmanagedType.U1)] bool signal_locked);

        /// <summary>
        /// The engine reads a single-byte bool result from this callback.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal delegate bool CDynamicUrlEvent(CFromEngineBackApi* c, long gr, TChannel* channel);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void CClipEvent(CFromEngineBackApi* c, long id, [MarshalAs(UnmanagedType.U1)] bool closeGraph);

        /// <summary>
        /// A record update carries the graph, an id, an update type and a scheduler action, all as
        /// plain numbers.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void CRecordEvent(CFromEngineBackApi* c, long graph, long id, int updateType, int scheduler_action);

        /// <summary>
        /// The delegates behind the pointers; held here so they live as long as the table.
        /// </summary>
        static List<Delegate> g_Delegates = new List<Delegate>();

        /// <summary>
        /// Made once and kept for the life of the process, so an engine started again gets the
        /// same table.
        /// </summary>
        static CFromEngineBackApi* g_pTable = null;

        /// <summary>
        /// Returns the single process-wide table, building it on the first call.
        /// </summary>
        internal static CFromEngineBackApi* Get()
        {
            // AllocHGlobal does not zero memory, so all fourteen slots are filled before g_pTable
            // is set. Until then no caller can see a slot that holds garbage.
            if (g_pTable == null)
            {
                CFromEngineBackApi* t = (CFromEngineBackApi*)Marshal.AllocHGlobal(sizeof(CFromEngineBackApi)).ToPointer();
                t->m_AfterChannelChange = Keep(new CFileEvent(NativeMethods.RaiseAfterChannelChange));
                t->m_FilePlaybackFinish = Keep(new CGraphEvent(NativeMethods.RaiseFilePlaybackFinish));
                t->m_AfterChannelChangeWithChannel = Keep(new CChannelEvent(NativeMethods.RaiseAfterChannelChangeWithChannel));
                t->m_AfterChangeCurrentGraph = Keep(new CGraphEvent(NativeMethods.RaiseAfterChangeCurrentGraph));
                // This slot and the remote-control key slot are the only ones whose handlers are
                // not named Raise plus the field name.
                t->m_AfterRenderInit = Keep(new CGraphEvent(NativeMethods.BeginRaiseAfterRenderInit));
                t->m_UpdateMuteAndVolume = Keep(new CVolumeEvent(NativeMethods.RaiseUpdateMuteAndVolume));
                t->m_SendRemoteControlKey = Keep(new CKeyEvent(NativeMethods.SendRemoteControlKey2));
                t->m_NetworkStatusChanged = Keep(new CNetworkStatusEvent(NativeMethods.RaiseNetworkStatusChanged));
                t->m_UpdateSubChannelsUrls = Keep(new CSubChannelsEvent(NativeMethods.RaiseUpdateSubChannelsUrls));
                t->m_AfterScanTransponder = Keep(new CScannerEvent(NativeMethods.RaiseAfterScanTransponder));
                t->m_TimeShiftOverfill = Keep(new CGraphEvent(NativeMethods.RaiseTimeShiftOverfill));
                t->m_UpdateDynamicUrl = Keep(new CDynamicUrlEvent(NativeMethods.RaiseUpdateDynamicUrl));
                t->m_RequestDownloadClip = Keep(new CClipEvent(NativeMethods.RaiseRequestDownloadClip));
                t->m_RecordStatusUpdate = Keep(new CRecordEvent(NativeMethods.RaiseRecordStatusUpdate));
                // The table is never freed, just as its delegates are never released from
                // g_Delegates.
                g_pTable = t;
            }
            return g_pTable;
        }

        static IntPtr Keep(Delegate d)
        {
            // A pointer from GetFunctionPointerForDelegate stays valid only while its delegate is
            // reachable. Removing a delegate from this list could let the engine call into a
            // collected delegate.
            g_Delegates.Add(d);
            return Marshal.GetFunctionPointerForDelegate(d);
        }
    }
}
