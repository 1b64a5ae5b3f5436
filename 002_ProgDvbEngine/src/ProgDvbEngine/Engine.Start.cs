using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BaseEngine;
using BaseTypes;
using ChListFormat;

namespace ProgDvbEngine
{
    /// <summary>
    /// Start-up of the engine and the channel calls the service makes.
    /// </summary>
    public partial struct Engine
    {
        /// <summary>
        /// Must run before Start2; the engine reads its config file and opens its log here.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool Preinitialization(CPreinitialization p)
        {
            TPreinitializationParams t = new TPreinitializationParams();
            t.m_StructSize = sizeof(TPreinitializationParams);
            t.m_bNoGraphMode = (byte)(p.m_bNoGraphMode ? 1 : 0);
            t.m_bCheckLastGoodExit = (byte)(p.m_bCheckLastGoodExit ? 1 : 0);
            t.m_LogLevel = p.m_LogLevel;
            BaseTypes2Engine.String_ToEngine(p.m_ConfigFileName, t.m_ConfigFileName, 260);
            BaseTypes2Engine.String_ToEngine(p.m_ConfigPath2, t.m_ConfigPath, 260);
            BaseTypes2Engine.String_ToEngine(p.m_LogsPath, t.m_LogsPath, 260);
            return NativeMethods.Engine_Preinitialization(&t);
        }

        /// <summary>
        /// The sync controller is set before the engine starts, since the engine may call back
        /// from inside Engine_Start2.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool Start2(IntPtr wnd, ISyncController sync, [MarshalAs(UnmanagedType.U1)] bool fastSimpleMode)
        {
            m_pSyncControl = sync;
            m_MainWindow = wnd;
            TStartParams t = new TStartParams();
            t.m_StructSize = sizeof(TStartParams);
            t.m_MainWindow = wnd.ToPointer();
            t.m_pBackApi = CFromEngineBackApi.Get();
            t.m_bFastSimpleMode = (byte)(fastSimpleMode ? 1 : 0);
            return NativeMethods.Engine_Start2(&t);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool StartDevices(List<BaseEngine.DeviceInfo.DevDllNameID> list)
        {
            TDeviceDllNameID* p = stackalloc TDeviceDllNameID[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                BaseTypes2Engine.String_ToEngine(list[i].DllNameID, p[i].m_DllNameID, 64);
                p[i].m_SubID = list[i].SubID;
            }
            return NativeMethods.Engine_StartDevices(p, list.Count);
        }

        /// <summary>
        /// Tunes the channel in the normal way; see SetChildChannel.
        /// </summary>
        public static CGraph SetChannel(Channel ch, List<ProviderParams> providers, DateTime utcStartTime)
        {
            return SetChildChannel(ch, providers, ESetChildChannelMode.Normal, utcStartTime);
        }

        /// <summary>
        /// Returns the graph the channel plays in, or null when the engine opened none. A null
        /// channel sets no channel. providers are the sources it may be tuned through.
        /// </summary>
        public static unsafe CGraph SetChildChannel(Channel ch, List<ProviderParams> providers, ESetChildChannelMode mode, DateTime utcStartTime)
        {
            int n = (providers == null) ? 0 : providers.Count;
            TProviderParams* pp = stackalloc TProviderParams[n];
            for (int i = 0; i < n; i++)
            {
                pp[i] = BaseTypes2Engine.ProviderParams_ToEngine(providers[i]);
            }
            TChannelInfoStruct c;
            TSetChannelParams t = new TSetChannelParams();
            t.m_pChannel = null;
            if (ch != null)
            {
                BaseTypes2Engine.Channel_ToEngine(ch, &c);
                t.m_pChannel = &c;
            }
            t.m_Mode = (int)mode;
            t.m_UtcStartTime = BaseTypes2Engine.DateTime_ToEngine(utcStartTime);
            t.m_ProvidersCount = n;
            t.m_pProviders = pp;
            // 0 means no graph was opened.
            long id = NativeMethods.Engine_SetChannel(&t);
            if (id == 0)
            {
                return null;
            }
            return new CGraph(id);
        }
    }
}
