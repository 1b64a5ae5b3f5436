/*
 * Connects the managed device API to the native engine through unsafe pointer calls. Each method
 * fills an engine-format struct, hands its address to a NativeMethods call, and copies the result
 * into managed types. GetSignalState and GetSubChannelUrlCollecttion return null when the native
 * call reports failure. GetList calls the engine twice: once with a null buffer to get the count,
 * then again to fill a pinned array. Device IDs pass through BaseTypes2Engine conversions in both
 * directions.
 */
using System;
using System.Collections.Generic;
using BaseEngine;
using BaseEngine.DeviceInfo;
using BaseTypes;

namespace ProgDvbEngine
{
    public partial class DeviceFunctions
    {
        /// <summary>
        /// Null when the engine does not know the device or the graph. A null graph is passed as
        /// -1, no graph.
        /// </summary>
        public static CSignalInfo GetSignalState(DeviceID devid, CGraph graph)
        {
            unsafe
            {
                // The struct is a local on the stack, so its address can go to native code without
                // pinning.
                TDeviceTunerState s = new TDeviceTunerState();
                s.m_DeviceID = BaseTypes2Engine.DeviceID_ToEngine(devid);
                s.m_GraphID = (graph == null) ? -1 : graph.GetID();
                // The native call fills s in place. Its boolean fields come back as integers,
                // which is why each one is compared with 0 below.
                if (!NativeMethods.Device_GetSignalState(&s))
                {
                    return null;
                }
                CSignalInfo r = new CSignalInfo();
                r.m_LevelPercent = s.m_LevelPercent;
                r.m_LevelMDecibel = s.m_LevelMDecibel;
                r.m_bLevelMDecibelPresent = s.m_bLevelMDecibelPresent != 0;
                r.m_Quality = s.m_Quality;
                r.m_bSignalLocked = s.m_bSignalLocked != 0;
                r.m_bSignalPresent = s.m_bSignalPresent != 0;
                r.m_bErrorMessagePresent = s.m_bErrorMessagePresent != 0;
                r.m_TrafficCounter = s.m_TrafficCounter;
                // This is a plain numeric cast, so a status the enum does not name is kept as an
                // unnamed enum value.
                r.m_NetworkStatus = (CSignalInfo.ENetworkConnectionStatus)s.m_NetworkStatus;
                r.m_DroppedTraffic = s.m_DroppedTraffic;
                r.m_TrafficSpeedCurrent = s.m_TrafficSpeedCurrent;
                r.m_TrafficSpeedMiddle = s.m_TrafficSpeedMiddle;
                r.m_Peers = s.m_Peers;
                return r;
            }
        }

        /// <summary>
        /// Adds the engine's devices (not the network ones) to list; onlyStarted leaves out those
        /// not started.
        /// </summary>
        public static void GetList(List<DeviceInfo> list, bool onlyStarted)
        {
            unsafe
            {
                // A null buffer asks only for the count.
                int n = NativeMethods.Device_GetList(null, onlyStarted);
                // The array is sized from the first call. The loop below runs to the count
                // returned by the second call.
                TDeviceInfo[] a = new TDeviceInfo[n];
                // Pinning stops the array from moving while native code writes through p.
                fixed (TDeviceInfo* p = a)
                {
                    n = NativeMethods.Device_GetList(p, onlyStarted);
                    for (int i = 0; i < n; i++)
                    {
                        DeviceInfo d = new DeviceInfo(BaseTypes2Engine.DeviceIDWT_FromEngine(p[i].m_ID));
                        // The name fields are fixed character buffers, and new string(char*) reads
                        // up to the first null character.
                        d.m_Name2 = new string(p[i].m_Name);
                        d.m_DllNameID = new DevDllNameID();
                        d.m_DllNameID.DllNameID = new string(p[i].m_DllNameID.m_DllNameID);
                        d.m_DllNameID.SubID = p[i].m_DllNameID.m_SubID;
                        d.m_Author = new string(p[i].m_Author);
                        d.m_Version = p[i].m_Version;
                        d.m_ApiVersion = p[i].m_ApiVersion;
                        d.m_Caps = (ECaps)p[i].m_Caps;
                        d.m_State = (EState)p[i].m_State;
                        list.Add(d);
                    }
                }
            }
        }

        /// <summary>
        /// Null when the device has no sub-channels.
        /// </summary>
        public static SubChannelsUrlCollection GetSubChannelUrlCollecttion(DeviceID devID)
        {
            unsafe
            {
                // Both d and s are locals, so their addresses stay valid for the native call and
                // for the conversion that reads s.
                ChListFormat.TDeviceID2 d = BaseTypes2Engine.DeviceID_ToEngine(devID);
                AllLevelsApi.SSubChannelUrlCollecttion s = new AllLevelsApi.SSubChannelUrlCollecttion();
                if (!NativeMethods.Engine_GetSubChannels(&d, &s))
                {
                    return null;
                }
                return BaseTypes2Engine.SubChannelsUrlCollection_FromEngineFormat(&s);
            }
        }
    }
}
