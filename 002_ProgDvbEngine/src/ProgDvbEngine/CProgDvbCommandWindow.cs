/*
 * Splits a command line into slash-separated commands and runs each through the registered action
 * list, turning the first colon of each into "@". Dispose calls Dispose(true) and then suppresses
 * finalization.
 */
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
        /// Text before the first slash is dropped. "x /a:1/b" runs "a@1" then "b"; a trailing
        /// slash, as in "/a/", also runs an empty command. With no slash, only an external call
        /// runs one empty command. Nothing runs while no action list is set.
        /// </summary>
        internal static void ParseCommandLine(string s, [MarshalAs(UnmanagedType.U1)] bool is_external)
        {
            string cmd;
            int slash = s.IndexOf('/');
            if (slash >= 0)
            {
                do
                {
                    s = s.Substring(slash + 1);
                    slash = s.IndexOf('/');
                    if (slash >= 0)
                    {
                        cmd = s.Substring(0, slash);
                    }
                    else
                    {
                        cmd = s;
                    }
                    string cmdLine = cmd;
                    int colon;
                    colon = cmd.IndexOf(':');
                    if (colon >= 0)
                    {
                        cmdLine = string.Concat(cmd.Substring(0, colon), "@",
                            cmd.Substring(colon + 1));
                    }
                    if (Engine.GetActionListInfo() != null)
                    {
                        Engine.GetActionListInfo().ExecCmdLine(cmdLine);
                    }
                }
                while (slash >= 0);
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
