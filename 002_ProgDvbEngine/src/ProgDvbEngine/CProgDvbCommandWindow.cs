using System;
using System.Runtime.InteropServices;

namespace ProgDvbEngine
{
    public partial class CProgDvbCommandWindow : IDisposable
    {
        internal unsafe static void* m_hCheckHandle;
        internal unsafe HWND__* m_hHwnd;
        internal static bool m_bSecondCopyPressent;

        public static void ParseCommandLine(string s)
        {
            ParseCommandLine(s, false);
        }
        /// <summary>
        /// Splits "/a/b:c" into the commands "a" and "b@c" and executes each one; text before the
        /// first slash is ignored.
        /// </summary>
        internal static void ParseCommandLine(string s, [MarshalAs(UnmanagedType.U1)] bool is_external)
        {
            string p;
            int p2 = s.IndexOf('/');
            if (p2 >= 0)
            {
                do
                {
                    s = s.Substring(p2 + 1);
                    p2 = s.IndexOf('/');
                    if (p2 >= 0)
                    {
                        p = s.Substring(0, p2);
                    }
                    else
                    {
                        p = s;
                    }
                    string p3 = p;
                    int p4;
                    // Only the first colon is replaced with "@"; any later colons are kept.
                    p4 = p.IndexOf(':');
                    if (p4 >= 0)
                    {
                        p3 = string.Concat(p.Substring(0, p4), "@",
                            p.Substring(p4 + 1));
                    }
                    if (Engine.GetActionListInfo() != null)
                    {
                        Engine.GetActionListInfo().ExecCmdLine(p3);
                    }
                }
                while (p2 >= 0);
            }
            else if (is_external && Engine.GetActionListInfo() != null)
            {
                Engine.GetActionListInfo().ExecCmdLine("");
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize((this));
        }
    }
}
