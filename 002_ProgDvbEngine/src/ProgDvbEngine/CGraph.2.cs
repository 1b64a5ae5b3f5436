using System.Runtime.InteropServices;
using System.Drawing;

using BaseTypes;

namespace ProgDvbEngine
{
    /// <summary>
    /// Stream is 4 and the list types are 2 and 3; the numbers match the native link types.
    /// </summary>
    public enum ESubChannelUrlLinkType
    {
        Unknow = 0,
        Stream = 4,
        M3uChannelList = 2,
        OtherList = 3
    };

    /// <summary>
    /// Opaque fixed-size buffers exchanged with the native engine; only Size matters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal struct SCIInputRequest
    {
        private int m_Data;
    };

    [StructLayout(LayoutKind.Sequential, Size = 27160)]
    internal struct SCIMenu
    {
        private int m_Data;
    };

    [StructLayout(LayoutKind.Sequential, Size = 540)]
    internal struct SCISatus
    {
        private int m_Data;
    };

    [StructLayout(LayoutKind.Sequential, Size = 44)]
    internal struct SEqualizerParameters
    {
        private int m_Data;
    };

    [StructLayout(LayoutKind.Sequential, Size = 10020)]
    internal struct SLcdInfoSomeFields
    {
        private int m_Data;
    };

    [StructLayout(LayoutKind.Sequential, Size = 1288)]
    internal struct TMediaProperties2
    {
        private int m_Data;
    };
};
