/*
 * Converts values between the managed base types and the engine's native structures. Channels pass
 * through a byte view of the native record, which Channel2File reads or writes. Link collections
 * are copied item by item and then nested. Provider parameters, device IDs and times are copied
 * field by field. Strings are copied into fixed-size char buffers that the caller supplies. Every
 * method is static and keeps no state between calls.
 */
using System;
using System.IO;
using BaseEngine;
using BaseTypes;
using ChListFormat;
using AllLevelsApi;
using CrossPlatformCpp;

namespace ProgDvbEngine
{
    /// <summary>
    /// Conversions between the managed base types and the engine's structures.
    /// </summary>
    public partial class BaseTypes2Engine
    {
        /// <summary>
        /// The engine holds a channel as the channel list file's record, so Channel2File reads it.
        /// </summary>
        internal static unsafe Channel Channel_FromEngine(TChannelInfoStruct* c)
        {
            // The stream spans exactly sizeof(TChannelInfoStruct) bytes, so a read past the
            // record's end throws instead of running into later memory. Disposing the stream does
            // not free the native record.
            using (UnmanagedMemoryStream s = new UnmanagedMemoryStream((byte*)c, sizeof(TChannelInfoStruct)))
            {
                return Channel2File.Read(new BinaryReader(s));
            }
        }

        internal static unsafe void Channel_ToEngine(Channel ch, TChannelInfoStruct* c)
        {
            // The stream opens write-only with length 0 and capacity sizeof(TChannelInfoStruct).
            // Each write grows the length up to that capacity, and a write beyond it throws, so
            // Channel2File can't write past the record. Bytes it doesn't write keep their earlier
            // values.
            using (UnmanagedMemoryStream s = new UnmanagedMemoryStream((byte*)c, 0, sizeof(TChannelInfoStruct), FileAccess.Write))
            {
                Channel2File.Write(new BinaryWriter(s), ch);
            }
        }

        /// <summary>
        /// The links come flat, each with its depth; MakeTree nests them. m_Current is an index
        /// into the flat list, -1 for none.
        /// </summary>
        internal static unsafe SubChannelsUrlCollection SubChannelsUrlCollection_FromEngineFormat(SSubChannelUrlCollecttion* s)
        {
            SubChannelsUrlCollection r = new SubChannelsUrlCollection();
            // If m_Count is zero, the result has an empty list, and m_Current must then be
            // negative.
            for (int i = 0; i < s->m_Count; i++)
            {
                SSubChannelUrl* u = s->m_pItems + i;
                SubChannelUrl c = new SubChannelUrl();
                c.m_ID = u->m_ID;
                c.m_Level = u->m_Level;
                c.m_LinkType = (ESubChannelUrlLinkType)u->m_LinkType;
                c.m_IsSupportedForPlayback = u->m_bIsSupportedForPlayback != 0;
                c.m_IsRecordPossible = u->m_bIsRecordPossible != 0;
                c.m_IsDownloadPossible = u->m_bIsDownloadPossible != 0;
                // Caption and Url are read as zero-terminated char strings from the native item.
                c.m_Caption = new string(u->m_Caption);
                c.m_Url = new string(u->m_Url);
                r.m_SubChannels.Add(c);
            }
            // m_Current is a position in the flat engine order. It must be below m_Count, or the
            // indexer throws. It is resolved before MakeTree runs, so it names the same object
            // after nesting.
            if (s->m_Current >= 0)
            {
                r.m_Current = r.m_SubChannels[s->m_Current];
            }
            r.m_M3uUrl = new string(s->m_M3uUrl);
            SubChannelsUrlCollection.MakeTree(r.m_SubChannels);
            return r;
        }

        internal static TProviderParams ProviderParams_ToEngine(ProviderParams p)
        {
            TProviderParams t = new TProviderParams();
            t.m_DeviceID.m_DevID = p.m_DeviceID.All;
            t.m_DeviceID.m_TunerType = (int)p.m_TunerType;
            // Only the first two DiSEqC devices are passed. Further entries are dropped, and a
            // missing one leaves its field at the default value.
            if (p.m_DiseqDevices != null && p.m_DiseqDevices.Length > 0)
                t.m_DiseqDevice0 = new TDiseqDevice { m_Type = (int)p.m_DiseqDevices[0].m_Type, m_PortOrPosition = p.m_DiseqDevices[0].m_PortOrPosition };
            if (p.m_DiseqDevices != null && p.m_DiseqDevices.Length > 1)
                t.m_DiseqDevice1 = new TDiseqDevice { m_Type = (int)p.m_DiseqDevices[1].m_Type, m_PortOrPosition = p.m_DiseqDevices[1].m_PortOrPosition };
            t.m_AngularPositionX10 = p.m_AngularPositionX10;
            t.m_LnbType = (int)p.m_LnbType;
            t.m_LOF1 = p.m_LOF1;
            t.m_LOF2 = p.m_LOF2;
            t.m_Switch = p.m_Switch;
            // The engine takes the flag as a byte, 1 for true and 0 for false.
            t.m_bPower = (byte)(p.m_Power ? 1 : 0);
            return t;
        }

        /// <summary>
        /// A DeviceID carries no tuner type; the engine knows it from the device.
        /// </summary>
        internal static TDeviceID2 DeviceID_ToEngine(DeviceID d)
        {
            TDeviceID2 t = new TDeviceID2();
            t.m_DevID = d.All;
            return t;
        }

        internal static DeviceIDWT DeviceIDWT_FromEngine(TDeviceID2 t)
        {
            DeviceIDWT d = new DeviceIDWT();
            d.m_ID.All = t.m_DevID;
            d.m_TunerType = (ETunerTypes)t.m_TunerType;
            return d;
        }

        internal static TDateTime DateTime_ToEngine(DateTime utc)
        {
            TDateTime t = new TDateTime();
            // Only the ticks are stored, and DateTime_FromEngine always marks them as Utc. For
            // example, a local 10:00 passed here comes back as 10:00 UTC.
            t.m_Value = utc.Ticks;
            return t;
        }

        internal static DateTime DateTime_FromEngine(TDateTime t)
        {
            return new DateTime(t.m_Value, DateTimeKind.Utc);
        }

        /// <summary>
        /// Copies at most size - 1 characters and a closing zero; null gives an empty string.
        /// </summary>
        internal static unsafe void String_ToEngine(string s, char* buf, int size)
        {
            int n = 0;
            if (s != null)
            {
                // The loop stops at size - 1, which leaves room for the terminator, so buf must
                // hold size chars and size must be at least 1. For example, "abcdef" with size 4
                // writes a, b and c, then a zero at index 3.
                for (; n < s.Length && n < size - 1; n++)
                {
                    buf[n] = s[n];
                }
            }
            // For a null or empty s, n stays 0, so only the terminator is written.
            buf[n] = '\0';
        }
    }
}
