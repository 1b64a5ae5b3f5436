/*
 * Remote control settings as public fields; flags start false, strings null and delays at
 * TimeSpan.Zero until set.
 */
using System;
using BaseTypes;

namespace ProgDvbEngine
{
    public class RemoteControl
    {
        public class Settings
        {
            public string m_RcModuleID;
            public bool m_bOnlyFromThisModule = false;
            public bool m_StartupTreyTool = false;
            public string m_KeyForProgDvbStart;
            public string m_LaunchExeName;
            public bool m_bAnyKey = false;
            /// <summary>
            /// Two separate minimum delays, both zero by default.
            /// </summary>
            public TimeSpan m_MinFirstDelay;
            public TimeSpan m_MinSecondDelay;
            
        }

        public RemoteControl()
        {
        }



    }
}
