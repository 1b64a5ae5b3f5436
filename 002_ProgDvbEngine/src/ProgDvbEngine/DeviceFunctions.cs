/*
 * Holds satellite positioner settings and two GetSignalState overloads that forward to the
 * two-argument form, with an empty device ID or a null graph.
 */
using System;
using BaseTypes;

namespace ProgDvbEngine
{
    public partial class DeviceFunctions
    {
        public class CUsalsSettings
        {
            /// <summary>
            /// Off by default, with both coordinates at 0.0.
            /// </summary>
            public bool m_bEnabled = false;

            public double m_Latitude = 0.0;
            public double m_Longitude = 0.0;
            public TimeSpan m_PositionerDelayPerDegree;
            
        }


        public static CSignalInfo GetSignalState(CGraph graph)
        {
            return GetSignalState(DeviceID.Empty(), graph);
        }

        public static CSignalInfo GetSignalState(DeviceID devid)
        {
            return GetSignalState(devid, null);
        }
    }
}
