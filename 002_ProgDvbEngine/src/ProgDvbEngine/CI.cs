/*
 * Static hooks for a CI module's menus: two methods open and close the menu of a slot in the
 * engine, and three delegate fields, null until the host assigns them, carry menu updates, slot
 * status text and input requests.
 */
using System.Runtime.InteropServices;

namespace ProgDvbEngine
{
    /// <summary>
    /// Module Ci algoritms and data
    /// </summary>
    public class CI
    {
        public delegate void COnRequestInput(int slot, [MarshalAs(UnmanagedType.U1)] bool Blind, int length);

        public delegate void COnStatusText(int slot, ECamSlotStatus state, string text);
  
        public delegate void COnUpdateMenu(CIMenu menu);

        public static COnUpdateMenu OnUpdateMenu;

        public static COnStatusText OnStatusText;

        public static COnRequestInput OnRequestInput;
    
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool OpenMenu(int slot)
        {
            return NativeMethods.Device_CI_OpenMenu(slot);
        }

        public static void CloseMenu(int slot)
        {
            NativeMethods.Device_CI_CloseMenu(slot);
        }
    }
}
