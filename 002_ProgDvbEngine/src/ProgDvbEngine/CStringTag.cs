/*
 * Pairs a name with an opaque pointer-sized tag and holds no logic.
 */
using System;

namespace ProgDvbEngine
{
    public class CStringTag
    {
        public string m_Name;
        public IntPtr m_Tag;
    }
}
