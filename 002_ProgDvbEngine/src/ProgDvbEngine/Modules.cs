/*
 * Module identity and info types, plus a helper that reads a 24-bit value through a byte pointer.
 */
using System;
using BaseTypes;

namespace ProgDvbEngine
{
    public class CModuleID
    {
        public string m_ID;
        public EModuleClass m_Type;

        public CModuleID()
        {
            m_ID = null;
            m_Type = EModuleClass.None;
        }
    }

    public class CModuleInfo
    {
        public EModuleClass m_Type;
        public string m_Name;
        public string m_FileName;
        public Int32 m_Version;
        public Int32 m_ApiVersion;
        public bool m_bEnabled;
        public bool m_bDialogExists;

        /// <summary>
        /// Returns a new CModuleID on each call, using the file name as the ID.
        /// </summary>
        public CModuleID GetModuleID()
        {
            CModuleID t = new CModuleID();
            t.m_Type = m_Type;
            t.m_ID = m_FileName;
            return t;
        }
    }


    [CLSCompliant(true)]
    public partial class BaseTypes2Engine
    {
        /// <summary>
        /// Reads four bytes as an Int32 and keeps the low 24 bits, so s needs four readable bytes.
        /// On little-endian, the hex bytes 41 42 43 44 give 0x434241.
        /// </summary>
        public unsafe static UInt32 GetLngIdValue(sbyte* s)
        {
            unsafe { return (UInt32)((*(Int32*)s) & (0xFFFFFF)); }
        }
    }

}
namespace ProgDvbEngine
{
    [CLSCompliant(true)]
    public class Modules
    {
        public Modules()
        {
        }



    }


}
