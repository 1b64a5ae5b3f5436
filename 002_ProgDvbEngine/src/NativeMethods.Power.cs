/*
 * Declares the structures and imports for taking the shut-down privilege: OpenProcessToken opens
 * the token of GetCurrentProcess, LookupPrivilegeValueW fills a _LUID, and AdjustTokenPrivileges
 * applies a _TOKEN_PRIVILEGES holding it before ExitWindowsEx or SetSuspendState is called.
 */
using System.Runtime.InteropServices;
using System.Security;

// The Windows imports of the power actions (Win.WinApiFunctions): the shut-down privilege, then
// the power call.

[StructLayout(LayoutKind.Sequential)]
internal struct _LUID
{
	internal uint LowPart;
	internal int HighPart;
}

[StructLayout(LayoutKind.Sequential)]
internal struct _TOKEN_PRIVILEGES
{
	/// <summary>
	/// The sequential fields mirror the native TOKEN_PRIVILEGES with its array flattened to a
	/// single entry, so PrivilegeCount must be 1.
	/// </summary>
	internal uint PrivilegeCount;
	internal _LUID Luid;
	internal uint Attributes;
}

internal partial class NativeMethods
{
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", SetLastError = true)]
	internal unsafe static extern void* GetCurrentProcess();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("advapi32.dll", SetLastError = true)]
	internal unsafe static extern int OpenProcessToken(void* p0, uint p1, void** p2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("advapi32.dll", SetLastError = true)]
	internal unsafe static extern int LookupPrivilegeValueW(char* p0, char* p1, _LUID* p2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("advapi32.dll", SetLastError = true)]
	internal unsafe static extern int AdjustTokenPrivileges(void* p0, int p1, _TOKEN_PRIVILEGES* p2, uint p3, _TOKEN_PRIVILEGES* p4, uint* p5);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("user32.dll", SetLastError = true)]
	internal static extern int ExitWindowsEx(uint p0, uint p1);

	/// <summary>
	/// Returns the native BOOLEAN as a byte; nonzero means success.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("powrprof.dll", SetLastError = true)]
	internal static extern byte SetSuspendState(byte p0, byte p1, byte p2);
}
