/*
 * Teletext access through one shared static Instance. Detection passes 0, the same value CGraph
 * uses for the current graph.
 */
using BaseEngine;
using BaseTypes;


namespace ProgDvbEngine
{
    public class Teletext : TeletextApi
    {
        private int m_EnableCounter = 0;

        public Teletext() { }

        public static Teletext Instance = new Teletext();

        public static bool IsTeletextDetected()
        {
            unsafe { return NativeMethods.AV_IsTeletextDetected(0); }
        }

    }
}
