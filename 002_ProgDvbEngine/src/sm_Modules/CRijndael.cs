/*
 * Declares an internal unsafe 1144-byte opaque struct with one private field.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;


using BaseTypes;


namespace sm_Modules
{
    [StructLayout(LayoutKind.Sequential, Size = 1144)]
    unsafe struct CRijndael
    {
        private Int64 m_Data;
    };
}
