/*
 * Declares internal opaque structs whose byte sizes come only from StructLayout Size. Each has one
 * private field, so managed code can allocate them or pass them by value but cannot read what they
 * hold.
 */
using System.Runtime.InteropServices;
using System.Drawing;

using BaseTypes;

namespace ProgDvbEngine
{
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
