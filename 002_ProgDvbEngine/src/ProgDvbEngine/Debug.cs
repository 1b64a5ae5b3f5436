/*
 * Shows the engine's filter manager tree for a graph, owned by the given window, with
 * Engine.m_ShowWindowCounter raised during the call.
 */
using System;
using System.Runtime.InteropServices;

namespace ProgDvbEngine
{
    public struct Debug
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool ShowFilerManagerTree(CGraph gr, IntPtr wnd)
        {
            Engine.m_ShowWindowCounter++;
            var ret = NativeMethods.Debug_ShowFilerManagerTree(gr.GetID(), (HWND__*)wnd.ToPointer());
            Engine.m_ShowWindowCounter--;
            return ret;
        }
    }
}
