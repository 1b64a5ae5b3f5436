/*
 * Pairs a DVB flag with a list of one-byte stream values.
 */
using System;
using System.Collections.Generic;

namespace ProgDvbEngine
{
    public class CMisInfo
    {
        public bool m_bIsDVB;
        public List<Byte> m_Streams;
    }
}
