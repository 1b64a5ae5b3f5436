using System;
using System.Runtime.InteropServices;

namespace ChListFormat
{
    /// <summary>
    /// A channel as the engine holds it: the same 1926-byte record as the channel list file
    /// (CrossPlatformCpp.Channel2File), so it is read and written through Channel2File.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1926)]
    internal struct TChannelInfoStruct
    {
        private byte m_Data;
    }

    /// <summary>
    /// A device as the engine names it: the packed BaseTypes.DeviceID value and the tuner type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TDeviceID2
    {
        internal UInt32 m_DevID;
        internal Int32 m_TunerType;
    }

    internal struct TDeviceID { }

    /// <summary>
    /// Passed by value, so it keeps the 4-byte layout of BaseTypes.Ratio.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SRatio
    {
        internal UInt32 Value;
    }

    internal class ELetterBox
    {
        internal enum Values { }
    }

    internal class E3DFormat
    {
        internal enum Values { }
    }
}
