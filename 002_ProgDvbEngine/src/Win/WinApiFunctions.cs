namespace Win
{
    /// <summary>
    /// Power actions of the system, as the scheduler's finish command asks for them after the last
    /// recording. Each one first enables the shut-down privilege of the process, without which
    /// Windows refuses the call.
    /// </summary>
    public static unsafe class WinApiFunctions
    {
        const uint TOKEN_ADJUST_PRIVILEGES = 0x20;
        const uint TOKEN_QUERY = 0x8;
        const uint SE_PRIVILEGE_ENABLED = 2;
        const uint EWX_SHUTDOWN = 1;
        const uint EWX_POWEROFF = 8;
        const uint EWX_FORCEIFHUNG = 0x10;
        const uint SHTDN_REASON_FLAG_PLANNED = 0x80000000;

        static bool EnableShutdownPrivilege()
        {
            void* token;
            if (NativeMethods.OpenProcessToken(NativeMethods.GetCurrentProcess(), TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, &token) == 0)
                return false;
            _TOKEN_PRIVILEGES tp = new _TOKEN_PRIVILEGES();
            tp.PrivilegeCount = 1;
            tp.Attributes = SE_PRIVILEGE_ENABLED;
            fixed (char* name = "SeShutdownPrivilege")
                NativeMethods.LookupPrivilegeValueW(null, name, &tp.Luid);
            // Succeeds even when the privilege is not held; GetLastError tells.
            NativeMethods.AdjustTokenPrivileges(token, 0, &tp, 0, null, null);
            bool ok = NativeMethods.GetLastError() == 0;
            NativeMethods.CloseHandle(token);
            return ok;
        }

        public static void UnmanagedShutDown()
        {
            EnableShutdownPrivilege();
            NativeMethods.ExitWindowsEx(EWX_SHUTDOWN | EWX_POWEROFF | EWX_FORCEIFHUNG, SHTDN_REASON_FLAG_PLANNED);
        }

        /// <summary>
        /// Stand by, or hibernate.
        /// </summary>
        public static void System_Sleep(bool hibernate)
        {
            EnableShutdownPrivilege();
            NativeMethods.SetSuspendState((byte)(hibernate ? 1 : 0), 0, 0);
        }
    }
}
