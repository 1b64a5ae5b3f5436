/*
 * Holds a text with a UTC time and a duration.
 */
using System;

namespace ProgDvbEngine
{
    public class LcdSomeFields
    {
        public string m_Text;
        public DateTime m_UtcTime;
        public TimeSpan m_Duration;
    }
}
