/*
 * Declares platform invoke entry points into easlarioplaengine.dll, Windows system libraries and
 * the C runtime, plus static methods that take native values and raise the managed handlers held
 * on ProgDvbEngine.Engine. Each Raise method returns at once when its handler is null; otherwise
 * it wraps graph ids in CGraph, converts channel records and strings to managed objects, and hands
 * an argument array to m_pSyncControl through SyncController_Invoke or SyncController_BeginInvoke.
 * Handle types such as HWND__*, HMENU__* and SC_HANDLE__* keep handles of different kinds apart at
 * compile time, and the class is partial with the power imports.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class NativeMethods
{
	/// <summary>
	/// Blocks the calling thread for the given number of milliseconds; on the UI thread, no
	/// messages are handled for that time.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void Sleep(uint p0);

	[DllImport("msvcr120.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void delete(void* p0);

	/// <summary>
	/// The native function returns a one-byte bool, which is why the return value is marshalled as
	/// U1 and not as a four-byte BOOL.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Record_GetTransportPossibility(ProgDvbEngine.STransportPossibility* p0);

	/// <summary>
	/// Converts the UTF-16 text in p2 to the code page p0. A p3 of -1 reads up to the terminating
	/// null and counts it, and a p5 of 0 returns the byte count needed without writing p4.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

	/// <summary>
	/// The sizes count characters, not bytes: p1 is the capacity of p0 including its terminating
	/// null, and p3 is the most characters copied from p2.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr120.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern int wcsncpy_s(char* p0, ulong p1, char* p2, ulong p3);

	/// <summary>
	/// The @ prefix lets the C# keyword new serve as the method name; the size is a 64-bit ulong.
	/// </summary>
	[DllImport("msvcr120.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* @new(ulong p0);

	/// <summary>
	/// Returns nonzero on success; on zero, the reason is kept because of SetLastError = true and
	/// can be read with Marshal.GetLastWin32Error.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int DeleteFileW(char* p0);

	/// <summary>
	/// Closes the handles from CreateFileW, CreateFileA, CreateFileMappingW, CreateEventW,
	/// OpenEventW and OpenProcess, each exactly once.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern int CloseHandle(void* p0);

	/// <summary>
	/// Returns null on failure, unlike CreateFileW. The maximum size is split into a high part p3
	/// and a low part p4; 0 and 4096, for example, give a 4096-byte mapping.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* CreateFileMappingW(void* p0, _SECURITY_ATTRIBUTES* p1, uint p2, uint p3, uint p4, char* p5);

	/// <summary>
	/// Failure is signalled with INVALID_HANDLE_VALUE, all bits set, and not with null, so a null
	/// test alone does not catch a failed open.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* CreateFileW(char* p0, uint p1, uint p2, _SECURITY_ATTRIBUTES* p3, uint p4, uint p5, void* p6);

	/// <summary>
	/// With a null p4 the read is synchronous and p3 receives the byte count read; a nonzero result
	/// with zero bytes read means the end of the file was reached.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int ReadFile(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4);

	/// <summary>
	/// p2 is the byte count to write, and p3 receives the count actually written.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern int WriteFile(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4);

	/// <summary>
	/// The mapping object stays alive until every view is unmapped and its handle is closed, in
	/// either order.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int UnmapViewOfFile(void* p0);

	/// <summary>
	/// p2 and p3 are the high and low parts of the file offset, which must be a multiple of the
	/// allocation granularity; p4 is the byte count, where 0 maps to the end of the mapping.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void* MapViewOfFile(void* p0, uint p1, uint p2, uint p3, ulong p4);

	/// <summary>
	/// Returns the low 32 bits of the new position and reads and writes the high 32 bits through
	/// p2; with p2 null, only 32-bit offsets can be reached.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern uint SetFilePointer(void* p0, int p1, int* p2, uint p3);

	/// <summary>
	/// Returns the low 32 bits of the size and stores the high part in p1; GetFileSizeEx gives all
	/// 64 bits at once in a _LARGE_INTEGER.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern uint GetFileSize(void* p0, uint* p1);

	/// <summary>
	/// p1 is the capacity of p0 in characters including the terminating null, and the whole source
	/// must fit.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int wcscpy_s(char* p0, ulong p1, char* p2);

	/// <summary>
	/// Like most engine imports, this passes a structure by pointer, so the managed struct layout
	/// must match the native one byte for byte.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Engine_SetBaseDialogStruct(ProgDvbEngine.Dialogs.SBase* p0);

	/// <summary>
	/// The enum is passed by value as its underlying integer, so its numeric values must match the
	/// native ones.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern int Device_GetAttribute(ChListFormat.TDeviceID2* p0, ProgDvbEngine.EDeviceAttribute.EEnum p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Engine_GetBaseDialogStruct(ProgDvbEngine.Dialogs.SBase* p0);

	/// <summary>
	/// Sends a null-terminated UTF-16 string to an attached debugger; with no debugger attached,
	/// the text is not shown anywhere.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void OutputDebugStringW(char* p0);

	/// <summary>
	/// Only the thread that created a window may destroy it.
	/// </summary>
	[DllImport("user32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int DestroyWindow(HWND__* p0);

	/// <summary>
	/// Gives the numeric id that OpenProcess takes as p2.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern uint GetCurrentProcessId();

	/// <summary>
	/// p2 is the buffer size in characters; the path comes back in device form, beginning with
	/// \Device\ and a volume name, not with a drive letter.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("psapi.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern uint GetProcessImageFileNameW(void* p0, char* p1, uint p2);

	/// <summary>
	/// Shows the menu at screen point p2, p3 for window p5; p4 is reserved and must be 0, and p6 is
	/// ignored.
	/// </summary>
	[DllImport("user32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int TrackPopupMenu(HMENU__* p0, uint p1, int p2, int p3, int p4, HWND__* p5, tagRECT* p6);

	/// <summary>
	/// Pairs with RegisterClassW and fails while any window of the class still exists.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("user32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern int UnregisterClassW(char* p0, HINSTANCE__* p1);

	/// <summary>
	/// A nonzero p1 makes a manual-reset event that stays signaled until ResetEvent, and zero makes
	/// an auto-reset one. p2 sets the initial state, and p3 names the event for OpenEventW or is
	/// null.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void* CreateEventW(_SECURITY_ATTRIBUTES* p0, int p1, int p2, char* p3);

	/// <summary>
	/// For a child window this gives its parent; a top-level window gives null unless it is a
	/// pop-up with an owner.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("user32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern HWND__* GetParent(HWND__* p0);

	/// <summary>
	/// p0 holds the flags and p1 the byte count; the block is freed with LocalFree.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* LocalAlloc(uint p0, ulong p1);

	/// <summary>
	/// With a null instance, p1 is a system cursor id passed as a pointer. The HCURSOR result is
	/// typed as HICON__*, and shared system cursors need no freeing.
	/// </summary>
	[DllImport("user32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern HICON__* LoadCursorW(HINSTANCE__* p0, char* p1);

	/// <summary>
	/// A nonzero p2 reads p1 as a position, and zero reads it as a command id; the structure's
	/// cbSize and fMask must be set before the call.
	/// </summary>
	[DllImport("user32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int GetMenuItemInfoW(HMENU__* p0, uint p1, int p2, tagMENUITEMINFOW* p3);

	/// <summary>
	/// Calls the runtime makes between an import and this one can change the thread's error, while
	/// the value kept by SetLastError = true is read with Marshal.GetLastWin32Error.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern uint GetLastError();

	/// <summary>
	/// Returns nonzero when the class is already registered for the instance, so a class can be
	/// registered only once.
	/// </summary>
	[DllImport("user32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int GetClassInfoW(HINSTANCE__* p0, char* p1, tagWNDCLASSW* p2);

	/// <summary>
	/// A null p0 gives the path of the process's executable. The result is the number of characters
	/// copied, and a result equal to p2 means the buffer was too small.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern uint GetModuleFileNameW(HINSTANCE__* p0, char* p1, uint p2);

	/// <summary>
	/// Returns a pointer into p0 at the first match of p1, or null when there is none.
	/// </summary>
	[DllImport("ntdll.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern char* wcsstr(char* p0, char* p1);

	/// <summary>
	/// Lowercases p0 in place; p1 is its capacity in characters including the terminating null.
	/// </summary>
	[DllImport("msvcr120.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int _wcslwr_s(char* p0, ulong p1);

	/// <summary>
	/// Takes an int by value, the same argument type as Device_CI_CloseMenu; the result is read
	/// from one byte.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool Device_CI_OpenMenu(int p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Device_Diseq_DoCommand(ProgDvbEngine.SDiseqCommand* p0);

	/// <summary>
	/// The long first argument has the same 64-bit type as the graph ids that the Raise methods
	/// below wrap in CGraph.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Debug_GetInputTrafficInfo(long p0, ProgDvbEngine.SInputTrafficInfo* p1);

	/// <summary>
	/// Device_Diseq_SetUsalsSettings takes the same SUsalsSettings structure type.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Device_Diseq_GetUsalsSettings(ProgDvbEngine.SUsalsSettings* p0);

	/// <summary>
	/// Returns a 64-bit value, the width of the graph ids used elsewhere in this class.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern long Engine_SetChannel(ProgDvbEngine.TSetChannelParams* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Engine_About(ProgDvbEngine.TAboutEngine* p0);

	/// <summary>
	/// Teletext_GetState and Teletext_GetData also take a long before their structure pointer.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Teletext_SetSettings(long p0, ProgDvbEngine.STeletextSettings* p1);

	/// <summary>
	/// The char* is a null-terminated UTF-16 string; a managed string can be passed by fixing it,
	/// which pins it for the length of the call.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Playback_Play(char* p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Device_GetSignalState(ProgDvbEngine.TDeviceTunerState* p0);

	/// <summary>
	/// The text buffer is sbyte*, so it holds 8-bit characters, not UTF-16; the int p2 is passed
	/// with it.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Device_CI_GetCaName(ushort p0, sbyte* p1, int p2);

	/// <summary>
	/// Takes an int between two structure pointers; the type of the second pointer is nested in
	/// SMosaicRequestParams.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Mosaic_RequestImages(ProgDvbEngine.SMosaicRequestParams* p0, int p1, ProgDvbEngine.SMosaicRequestParams.SChannelDescr* p2);

	/// <summary>
	/// The bool argument is marshalled as one byte, matching a native bool, because of its own
	/// MarshalAs(U1).
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AV_UpdateSubtitlesStream(long p0, [MarshalAs(UnmanagedType.U1)] bool p1, ProgDvbEngine.TChannel* p2);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool Device_CI_CloseMenu(int p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool AV_IsTeletextDetected(long p0);

	/// <summary>
	/// Here the bool comes first, before the structure pointer, unlike AV_GetSettings, where it
	/// follows.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AV_GetMediaProperties([MarshalAs(UnmanagedType.U1)] bool p0, ProgDvbEngine.TMediaProperties* p1);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Device_GetMisInfo(ProgDvbEngine.TMisInfo* p0);

	/// <summary>
	/// Takes a pointer to TDeviceDllNameID values and an int.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Engine_StartDevices(ProgDvbEngine.TDeviceDllNameID* p0, int p1);

	/// <summary>
	/// The ID type is nested in TModuleInfo, and the attribute enum is passed as its underlying
	/// integer.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int Module_GetAttribute(ProgDvbEngine.TModuleInfo.ID* p0, ProgDvbEngine.EModuleAttribute.EEnum p1);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool AV_UpdatePmtAgain(long p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Engine_GetOptions(ProgDvbEngine.TOptions2* p0);

	/// <summary>
	/// TTimeSpan is passed by value, so the whole structure is copied into the call and no pointer
	/// is passed.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Playback_Nav_ChangePosition(ProgDvbEngine.TTimeSpan p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool Engine_Stop();

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AV_AudioProcessor_Spectrum_Enable([MarshalAs(UnmanagedType.U1)] bool p0);

	/// <summary>
	/// Returns an int and takes a TDeviceInfo pointer, the same type that Device_GetList and
	/// Device_SetList take.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int Device_GetDetectList(ProgDvbEngine.TDeviceInfo* p0);

	/// <summary>
	/// Module_GetList and Module_SetList share the module type enum and the TModuleInfo pointer;
	/// Module_SetList also takes an int.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int Module_GetList(ProgDvbEngine.EModuleType.EEnum p0, ProgDvbEngine.TModuleInfo* p1);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool AV_SetEcmPid(long p0, int p1);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AV_AudioProcessor_IsPressent();

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Device_BlindScannerStep(ProgDvbEngine.TBlindScannerStepParams* p0);

	/// <summary>
	/// Device_ShowDialog and Module_ShowDialog each take their own parameter structure,
	/// TShowDevDialogParams and TShowDialogParams, which are not interchangeable.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Device_ShowDialog(ProgDvbEngine.TShowDevDialogParams* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AV_GetBufferInfo(ProgDvbEngine.TBuffersStatus* p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Module_SetList(ProgDvbEngine.EModuleType.EEnum p0, ProgDvbEngine.TModuleInfo* p1, int p2);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool AV_SetSyncRecordMode([MarshalAs(UnmanagedType.U1)] bool p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Scanner_PlayTimePatParser_ScanNewChannels(ProgDvbEngine.SPatParserSidListParams* p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool Playback_Pause();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AV_UpdateAudioStream(long p0, ProgDvbEngine.TChannel* p1);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool VideoWindow_EnumGraphs(ProgDvbEngine.TEnumGraphDesctiptions* p0);

	/// <summary>
	/// Takes the same pair of types that AV_GetVolume fills through its pointers, an int and a
	/// bool, with the bool passed as one byte.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool AV_SetVolume(int p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int AV_GetFilterList(ProgDvbEngine.TStringItem* p0, int p1);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AV_ShowFilterPropertyDlg(ProgDvbEngine.TShowFilterPropertyDlgParams* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Engine_Start2(ProgDvbEngine.TStartParams* p0);

	/// <summary>
	/// AV_GetSettings takes the same TAVSettings pointer and a trailing one-byte bool.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AV_SetSettings(ProgDvbEngine.TAVSettings* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Device_SetList(ProgDvbEngine.TDeviceInfo* p0, int p1);

	/// <summary>
	/// AV_GetEngineSettings2 takes the same SEngineSettings type and adds a one-byte bool.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AV_SetEngineSettings2(ProgDvbEngine.SEngineSettings* p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ulong Engine_SendModuleMessage(uint p0, ulong p1, ulong p2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Engine_IsStarted();

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Device_Diseq_SetUsalsSettings(ProgDvbEngine.SUsalsSettings* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AV_AudioProcessor_Equalizer_SetBands(ProgDvbEngine.SEqualizerBandsLevels* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AV_AudioProcessor_SetSettings(ProgDvbEngine.SAudioProcessorSettings* p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Engine_SetTransponder(ProgDvbEngine.TSetTransponderParams* p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Device_CI_Answer(ProgDvbEngine.SCIAnswer* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Playback_Nav_GetTimeShiftStatus(ProgDvbEngine.TTimeShiftStatus* p0);

	/// <summary>
	/// Returns a native TChannel pointer; RaiseAfterChannelChangeWithChannel converts such a
	/// pointer to a managed Channel by casting it to TChannelInfoStruct* for Channel_FromEngine.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ProgDvbEngine.TChannel* Playback_GetChannelFromTsFile();

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AV_GetSettings(ProgDvbEngine.TAVSettings* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	/// <summary>
	/// RemoteControl_SetSettings takes the same SRemoteControlSettings pointer without the trailing
	/// bool.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool RemoteControl_GetSettings(ProgDvbEngine.SRemoteControlSettings* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	/// <summary>
	/// Engine_GetOptions takes the same TOptions2 pointer, so both calls share one layout.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Engine_SetOptions(ProgDvbEngine.TOptions2* p0);

	/// <summary>
	/// Takes a window handle as HWND__*, the type the user32 imports in this class use.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Debug_ShowFilerManagerTree(long p0, HWND__* p1);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Engine_Preinitialization(ProgDvbEngine.TPreinitializationParams* p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool Playback_Stop();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AV_SetDefaultLngOptions(ProgDvbEngine.TLngDefaultSelectorOptions* p0);

	/// <summary>
	/// Both outputs are written through the pointers passed in, so each must point to writable
	/// storage.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AV_GetVolume(int* p0, bool* p1);

	/// <summary>
	/// The HMENU__* it returns has the type that GetMenuItemCount, GetMenuItemInfoW and
	/// TrackPopupMenu take.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern HMENU__* Engine_GetPluginsMenu();

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Module_ShowDialog(ProgDvbEngine.TShowDialogParams* p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AV_SetPictureColorParams2(ProgDvbEngine.TPictureColorParams* p0);

	/// <summary>
	/// Takes a long of graph-id width and returns a TChannel pointer, the same type
	/// Playback_GetChannelFromTsFile returns.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ProgDvbEngine.TChannel* Engine_GetCurrentChannel(long p0);

	/// <summary>
	/// The leading bool is marshalled as one byte, and the state enum as its underlying integer.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool Engine_ChangingApplicationState([MarshalAs(UnmanagedType.U1)] bool p0, ProgDvbEngine.EApplicationState.EEnum p1);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool Engine_Finalization();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AV_AudioProcessor_Spectrum_Get(ProgDvbEngine.SSpectrumParameters* p0);

	/// <summary>
	/// Takes an SSubChannelUrlCollecttion pointer, the type that RaiseUpdateSubChannelsUrls
	/// converts with SubChannelsUrlCollection_FromEngineFormat.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Engine_GetSubChannels(ChListFormat.TDeviceID2* p0, AllLevelsApi.SSubChannelUrlCollecttion* p1);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool RemoteControl_SetSettings(ProgDvbEngine.SRemoteControlSettings* p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int AV_EnumDsFilters(ProgDvbEngine.TEnumDsFilter* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Playback_GetPlaybackFileName(char* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Teletext_GetState(long p0, ProgDvbEngine.STeletextState* p1);

	/// <summary>
	/// The buffer is sbyte*, so it holds 8-bit characters, which new string(sbyte*) reads through
	/// the default code page, as SendRemoteControlKey2 does with its key.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Debug_GetLastErrorText(sbyte* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Teletext_GetData(long p0, ProgDvbEngine.STeletextPage* p1);

	/// <summary>
	/// The one-byte bool follows the TDeviceInfo pointer; Device_SetList takes the same pointer
	/// with an int.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int Device_GetList(ProgDvbEngine.TDeviceInfo* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	/// <summary>
	/// The enum is returned directly as its underlying integer, not through a pointer.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ProgDvbEngine.EVideoRenderCaps AV_GetRenderSupportedCaps(ProgDvbEngine.TAVSettings.ERenderType p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Device_RFScan(ProgDvbEngine.TRFScan* p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AV_GetEngineSettings2(ProgDvbEngine.SEngineSettings* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	/// <summary>
	/// p0 is the access mask, p1 says whether child processes inherit the handle, and p2 is the
	/// process id; failure gives null, and the handle is closed with CloseHandle.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void* OpenProcess(uint p0, int p1, uint p2);

	/// <summary>
	/// A null name gives the handle of the process's executable; this handle is not reference
	/// counted and must not be freed.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern HINSTANCE__* GetModuleHandleW(char* p0);

	/// <summary>
	/// Returns the number of items, or -1 on failure.
	/// </summary>
	[DllImport("user32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int GetMenuItemCount(HMENU__* p0);

	/// <summary>
	/// Searches the children of p0 that follow p1, matching class p2 and title p3, where a null
	/// title matches any; a null p0 searches the top-level windows.
	/// </summary>
	[DllImport("user32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern HWND__* FindWindowExW(HWND__* p0, HWND__* p1, char* p2, char* p3);

	/// <summary>
	/// p1 is the timeout in milliseconds; the result tells apart signaled, abandoned, timed out and
	/// failed.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern uint WaitForSingleObject(void* p0, uint p1);

	/// <summary>
	/// p1 names a class registered with RegisterClassW; p8 is the parent, p9 the menu or child id,
	/// p10 the instance, and p11 the value passed on with the creation message.
	/// </summary>
	[DllImport("user32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern HWND__* CreateWindowExW(uint p0, char* p1, char* p2, uint p3, int p4, int p5, int p6, int p7, HWND__* p8, HMENU__* p9, HINSTANCE__* p10, void* p11);

	/// <summary>
	/// Returns the class atom, or 0 on failure, such as when the class already exists for the
	/// instance.
	/// </summary>
	[DllImport("user32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ushort RegisterClassW(tagWNDCLASSW* p0);

	/// <summary>
	/// Waits until the window procedure returns; WPARAM and LPARAM are passed as a 64-bit ulong and
	/// long.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("user32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern long SendMessageW(HWND__* p0, uint p1, ulong p2, long p3);

	/// <summary>
	/// A window procedure passes here every message it does not handle itself, with the same four
	/// arguments.
	/// </summary>
	[DllImport("user32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern long DefWindowProcW(HWND__* p0, uint p1, ulong p2, long p3);

	/// <summary>
	/// p1 is the destination size in bytes and p3 the count to copy; overlapping ranges are copied
	/// correctly, which memcpy_s does not promise.
	/// </summary>
	[DllImport("ntdll.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int memmove_s(void* p0, ulong p1, void* p2, ulong p3);

	/// <summary>
	/// The font handle must be released with DeleteObject once no device context has it selected.
	/// </summary>
	[DllImport("gdi32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern HFONT__* CreateFontIndirectW(tagLOGFONTW* p0);

	/// <summary>
	/// Frees GDI objects such as the fonts that CreateFontIndirectW makes.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("gdi32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern int DeleteObject(void* p0);

	/// <summary>
	/// Fills the rectangle with left p1, top p2, right p3 and bottom p4.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("user32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern int SetRect(tagRECT* p0, int p1, int p2, int p3, int p4);

	/// <summary>
	/// OSD_SetSettings takes the same TOSDSettings pointer without the trailing bool.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool OSD_GetSettings(ProgDvbEngine.TOSDSettings* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool VideoWindow_SetVideoZoom(long p0, int p1);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Record_SetClipParams(long p0, ProgDvbEngine.SRecordStartParams* p1);

	/// <summary>
	/// Takes the same untyped void* that OSD_AddWindow returns and that OSD_SetBitmap and
	/// OSD_SetWindowVisible take.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool OSD_DeleteWindow(void* p0);

	/// <summary>
	/// Takes the void* type that Scanner_CreateEnvironment returns, as Scanner_ScanTrasponder and
	/// Scanner_Terminated also do.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Scanner_DestroyEnvironment(void* p0);

	/// <summary>
	/// VideoWindow_GetLetterBox returns the same ELetterBox.Values enum that this call takes.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool VideoWindow_SetLetterBox(long p0, ChListFormat.ELetterBox.Values p1);

	/// <summary>
	/// Takes TDeviceID, not the TDeviceID2 that Device_GetAttribute and the scanner calls take.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Engine_GetDeviceOfGraph(long p0, ChListFormat.TDeviceID* p1);

	/// <summary>
	/// The rectangle can be filled with SetRect before the call.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool VideoWindow_MoveWindow(long p0, tagRECT* p1);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool OSD_SetWindowVisible(void* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool VideoWindow_ParentControlDialogMode(long p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	/// <summary>
	/// VideoWindow_Get3DFormat returns the same E3DFormat.Values enum.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool VideoWindow_Set3DFormat(long p0, ChListFormat.E3DFormat.Values p1);

	/// <summary>
	/// Returns a 64-bit long, not the one-byte bool that most engine queries return.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern long Record_IsRecording(long p0);

	/// <summary>
	/// Takes the TDeviceID2 pointer type that Scanner_RequestChannelList also takes.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Scanner_StopProccessesBeforScanner(ChListFormat.TDeviceID2* p0);

	/// <summary>
	/// Takes two longs, the same pair of types that RaiseRecordStatusUpdate passes to
	/// CRecordProcessID.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool Record_Stop(long p0, long p1);

	/// <summary>
	/// Returns the int type that VideoWindow_SetVideoZoom takes.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern int VideoWindow_GetVideoZoom(long p0);

	/// <summary>
	/// Takes the untyped window value, two ints and a byte pointer.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool OSD_SetBitmap(void* p0, int p1, int p2, byte* p3);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* Scanner_CreateEnvironment(ProgDvbEngine.TCreateScannerEnvironmentParams* p0);

	/// <summary>
	/// Takes SRecordStartParams, the same structure that Record_SetClipParams takes, and returns a
	/// long.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern long Record_Start(ProgDvbEngine.SRecordStartParams* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern int Scanner_ScanTrasponder(void* p0, ProgDvbEngine.TTransponderInfo5* p1);

	/// <summary>
	/// The file name is a UTF-16 char*, passed together with an int.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool VideoWindow_CreateScreenShot(long p0, char* p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Playback_IsPaused(long p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool VideoWindow_SelectGraph(long p0);

	/// <summary>
	/// Record_SetCurrentDirectory takes the same UTF-16 char* type without the int.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Record_GetCurrentDirectory(char* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool VideoWindow_Create(ProgDvbEngine.TCreateVideoWindowParams* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool VideoWindow_MultiChannelRendering([MarshalAs(UnmanagedType.U1)] bool p0);

	/// <summary>
	/// Record_SetSettings takes the same TRecordSettings pointer.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Record_GetSettings(ProgDvbEngine.TRecordSettings* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Record_SetCurrentDirectory(char* p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern ChListFormat.E3DFormat.Values VideoWindow_Get3DFormat(long p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool OSD_SetSettings(ProgDvbEngine.TOSDSettings* p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int VideoWindow_GetSetParallax(int p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int OSD_GetMaxWindowCount(long p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void* OSD_AddWindow(long p0, ProgDvbEngine.TCreateOSDWindowParams* p1);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Scanner_PlayTimePmtParser_UpdateCurrentChannel(long p0);

	/// <summary>
	/// Returns a GDI bitmap handle; TDateTime is passed by value.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern HBITMAP__* VideoWindow_GetIcon(long p0, ProgDvbEngine.TDateTime p1);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Record_GetGraphRecordPossibility(ProgDvbEngine.TGraphRecordPossibility* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern ChListFormat.ELetterBox.Values VideoWindow_GetLetterBox(long p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Record_GetStatus(ProgDvbEngine.TRecordStatus* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Record_SetSettings(ProgDvbEngine.TRecordSettings* p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AV_GetChannelStatus(long p0, ProgDvbEngine.TMediaChannelStatus* p1);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool VideoWindow_CloseGraph(long p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Scanner_RequestChannelList(ChListFormat.TDeviceID2* p0);

	/// <summary>
	/// SRatio is passed and returned by value, as VideoWindow_GetVideoRatio shows.
	/// </summary>
	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool VideoWindow_SetVideoRatio(long p0, ChListFormat.SRatio p1);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern ChListFormat.SRatio VideoWindow_GetVideoRatio(long p0);

	[DllImport("easlarioplaengine.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool Scanner_Terminated(void* p0);

	/// <summary>
	/// p1 is the buffer size in bytes; with p2 null the call returns the size needed, so the buffer
	/// can be sized first.
	/// </summary>
	[DllImport("gdi32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int GetObjectW(void* p0, int p1, void* p2);

	/// <summary>
	/// Both calls work on FILETIME values in 100-nanosecond units; converting to local time first
	/// and then to SYSTEMTIME gives local calendar fields.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int FileTimeToLocalFileTime(_FILETIME* p0, _FILETIME* p1);

	/// <summary>
	/// Frees memory from the COM allocator, such as strings and arrays that COM calls return; null
	/// is accepted.
	/// </summary>
	[DllImport("ole32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void CoTaskMemFree(void* p0);

	/// <summary>
	/// Splits a FILETIME into year, month, day and time fields without any time zone change.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int FileTimeToSystemTime(_FILETIME* p0, _SYSTEMTIME* p1);

	/// <summary>
	/// Returns a pointer to the last p1 in p0, or null; U2 marshals the char as one two-byte UTF-16
	/// unit.
	/// </summary>
	[DllImport("msvcr120.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern char* wcsrchr(char* p0, [MarshalAs(UnmanagedType.U2)] char p1);

	/// <summary>
	/// Gives milliseconds since start-up in 32 bits and wraps after about 49.7 days; the unsigned
	/// difference of two readings stays right across one wrap.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern uint GetTickCount();

	/// <summary>
	/// p1 holds the buffer size in characters on entry, and on return the characters written,
	/// including the null.
	/// </summary>
	[DllImport("advapi32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int GetUserNameW(char* p0, uint* p1);

	/// <summary>
	/// p0 is the class id, p1 the outer object or null, p2 the context flags, p3 the interface id,
	/// and p4 receives the interface pointer; the HRESULT is negative on failure.
	/// </summary>
	[DllImport("ole32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int CoCreateInstance(_GUID* p0, IUnknown* p1, uint p2, _GUID* p3, void** p4);

	/// <summary>
	/// p5 is the data size in bytes, including the terminating null for string values: a
	/// five-character UTF-16 string needs 12. The result is the error code itself, 0 for success.
	/// </summary>
	[DllImport("advapi32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int RegSetValueExW(HKEY__* p0, char* p1, uint p2, uint p3, byte* p4, uint p5);

	/// <summary>
	/// Closes keys opened by RegOpenKeyExW.
	/// </summary>
	[DllImport("advapi32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int RegCloseKey(HKEY__* p0);

	/// <summary>
	/// Sends control code p1 to a service opened with the needed access; p2 receives its latest
	/// status.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("advapi32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern int ControlService(SC_HANDLE__* p0, uint p1, _SERVICE_STATUS* p2);

	/// <summary>
	/// p1 is the full capacity of p0 in characters, not the room left after its current text.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("ntdll.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern int wcscat_s(char* p0, ulong p1, char* p2);

	/// <summary>
	/// Returns the error code itself, 0 for success; p3 is the access mask, and p4 receives the key
	/// for RegSetValueExW and RegCloseKey.
	/// </summary>
	[DllImport("advapi32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int RegOpenKeyExW(HKEY__* p0, char* p1, uint p2, uint p3, HKEY__** p4);

	/// <summary>
	/// p3 is the buffer size in bytes; when it is too small, p4 receives the size needed.
	/// </summary>
	[DllImport("advapi32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int QueryServiceStatusEx(SC_HANDLE__* p0, _SC_STATUS_TYPE p1, byte* p2, uint p3, uint* p4);

	/// <summary>
	/// p1 counts the argument strings in p2; 0 and null start the service with none.
	/// </summary>
	[DllImport("advapi32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int StartServiceW(SC_HANDLE__* p0, uint p1, char** p2);

	/// <summary>
	/// Counts the characters before the terminating null.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int lstrlenW(char* p0);

	/// <summary>
	/// Signals an event made by CreateEventW or opened by OpenEventW; ResetEvent clears a
	/// manual-reset one again.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int SetEvent(void* p0);

	/// <summary>
	/// Takes the manager handle from OpenSCManagerW; every service handle is closed with
	/// CloseServiceHandle.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("advapi32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern SC_HANDLE__* OpenServiceW(SC_HANDLE__* p0, char* p1, uint p2);

	/// <summary>
	/// Null machine and database names open the service control manager of the local machine.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("advapi32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern SC_HANDLE__* OpenSCManagerW(char* p0, char* p1, uint p2);

	/// <summary>
	/// Marks the service for deletion; it is removed once it has stopped and every handle to it is
	/// closed.
	/// </summary>
	[DllImport("advapi32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int DeleteService(SC_HANDLE__* p0);

	[DllImport("advapi32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int CloseServiceHandle(SC_HANDLE__* p0);

	/// <summary>
	/// Returns a service handle, or null on failure, for example when a service of that name
	/// already exists.
	/// </summary>
	[DllImport("advapi32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern SC_HANDLE__* CreateServiceW(SC_HANDLE__* p0, char* p1, char* p2, uint p3, uint p4, uint p5, uint p6, char* p7, char* p8, uint* p9, char* p10, char* p11, char* p12);

	/// <summary>
	/// Returns null on success, and frees blocks from LocalAlloc and descriptors from
	/// ConvertStringSecurityDescriptorToSecurityDescriptorW.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void* LocalFree(void* p0);

	/// <summary>
	/// The 8-bit counterpart of OutputDebugStringW, taking an sbyte* string.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void OutputDebugStringA(sbyte* p0);

	/// <summary>
	/// Releases a section after InitializeCriticalSection, once no thread owns it or waits on it.
	/// </summary>
	[DllImport("ntdll.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

	/// <summary>
	/// Opens an event created by name with CreateEventW; p0 is the access wanted.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* OpenEventW(uint p0, int p1, char* p2);

	/// <summary>
	/// p1 receives whether a system ACL is present, p2 a pointer into the descriptor's own memory,
	/// and p3 whether it was defaulted.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("advapi32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern int GetSecurityDescriptorSacl(void* p0, int* p1, _ACL** p2, int* p3);

	/// <summary>
	/// Returns the error code directly rather than through the last error; p2 says which of the
	/// owner, group and ACL arguments are applied.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("advapi32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern uint SetSecurityInfo(void* p0, _SE_OBJECT_TYPE p1, uint p2, void* p3, void* p4, _ACL* p5, _ACL* p6);

	/// <summary>
	/// Parses the security descriptor string p0 at revision p1; the descriptor written to p2 is
	/// freed with LocalFree.
	/// </summary>
	[DllImport("advapi32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int ConvertStringSecurityDescriptorToSecurityDescriptorW(char* p0, uint p1, void** p2, uint* p3);

	/// <summary>
	/// p1 is the destination size in bytes; when p3 exceeds it, an error is returned instead of
	/// writing past the end.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("ntdll.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern int memcpy_s(void* p0, ulong p1, void* p2, ulong p3);

	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void GetLocalTime(_SYSTEMTIME* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern int ResetEvent(void* p0);

	/// <summary>
	/// Blocks until the section is free; the same thread may enter again, and each entry needs its
	/// own LeaveCriticalSection.
	/// </summary>
	[DllImport("ntdll.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void EnterCriticalSection(_RTL_CRITICAL_SECTION* p0);

	/// <summary>
	/// p1 says whether a DACL is present, p2 gives the ACL, and p3 whether it was defaulted.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("advapi32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern int SetSecurityDescriptorDacl(void* p0, int p1, _ACL* p2, int p3);

	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void LeaveCriticalSection(_RTL_CRITICAL_SECTION* p0);

	/// <summary>
	/// Prepares the buffer p0 as an empty absolute descriptor at revision p1, before
	/// SetSecurityDescriptorDacl fills it.
	/// </summary>
	[DllImport("advapi32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int InitializeSecurityDescriptor(void* p0, uint p1);

	/// <summary>
	/// Returns nonzero when the section was entered without waiting, and such an entry also needs a
	/// LeaveCriticalSection.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int TryEnterCriticalSection(_RTL_CRITICAL_SECTION* p0);

	/// <summary>
	/// The 8-bit form of CreateFileW; failure likewise gives INVALID_HANDLE_VALUE.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* CreateFileA(sbyte* p0, uint p1, uint p2, _SECURITY_ATTRIBUTES* p3, uint p4, uint p5, void* p6);

	/// <summary>
	/// Appends at most p2 characters of p1 and then a null, so p0 needs room for its own text, p2
	/// characters and one more.
	/// </summary>
	[DllImport("ntdll.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern sbyte* strncat(sbyte* p0, sbyte* p1, ulong p2);

	/// <summary>
	/// Waits on p0 handles from the array p1; a nonzero p2 waits for all of them and zero for any
	/// one, and p3 is the timeout in milliseconds.
	/// </summary>
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern uint WaitForMultipleObjects(uint p0, void** p1, int p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern int GetFileSizeEx(void* p0, _LARGE_INTEGER* p1);

	/// <summary>
	/// Turns key messages into character messages before DispatchMessageW hands them on.
	/// </summary>
	[DllImport("user32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int TranslateMessage(tagMSG* p0);

	/// <summary>
	/// Returns at once instead of waiting; p4 decides whether the message is removed from the
	/// queue, and a zero result means none was waiting.
	/// </summary>
	[DllImport("user32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int PeekMessageW(tagMSG* p0, HWND__* p1, uint p2, uint p3, uint p4);

	/// <summary>
	/// Must run before any Enter, TryEnter or Leave call on the same structure.
	/// </summary>
	[DllImport("ntdll.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void InitializeCriticalSection(_RTL_CRITICAL_SECTION* p0);

	/// <summary>
	/// Calls the window procedure for the message and returns its result.
	/// </summary>
	[DllImport("user32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern long DispatchMessageW(tagMSG* p0);

	internal unsafe static void RaiseAfterChannelChange(ProgDvbEngine.CFromEngineBackApi* c, long id, char* fname)
	{
		// The handler is checked for null, and the call is skipped when nothing is subscribed. The
		// arguments are packed into an object array in the order the handler expects.
		if (ProgDvbEngine.Engine.OnAfterChannelChange != null)
		{
			object[] args = new object[4];
			// Slot 0 wraps the graph id. Slot 1, the channel, is left null on this file-name path.
			// Slot 2 carries the file name, and slot 3 is set to true.
			args[0] = new ProgDvbEngine.CGraph(id);
			args[1] = null;
			// This reads the native text up to its terminating null character. A null pointer
			// gives an empty string.
			args[2] = new string(fname);
			args[3] = true;
			// SyncController_Invoke is used here, while the render, volume, overfill, dynamic
			// address, download and record notifications use SyncController_BeginInvoke.
			ProgDvbEngine.Engine.m_pSyncControl.SyncController_Invoke(ProgDvbEngine.Engine.OnAfterChannelChange, args);
		}
	}

	/// <summary>
	/// Passes a one-element array holding only the wrapped graph id.
	/// </summary>
	internal unsafe static void RaiseFilePlaybackFinish(ProgDvbEngine.CFromEngineBackApi* c, long id)
	{
		if (ProgDvbEngine.Engine.OnFilePlaybackFinish != null)
		{
			object[] args = new object[]
			{
				new ProgDvbEngine.CGraph(id)
			};
			ProgDvbEngine.Engine.m_pSyncControl.SyncController_Invoke(ProgDvbEngine.Engine.OnFilePlaybackFinish, args);
		}
	}

	internal unsafe static void RaiseAfterChannelChangeWithChannel(ProgDvbEngine.CFromEngineBackApi* c, long id, ProgDvbEngine.TChannel* channel)
	{
		if (ProgDvbEngine.Engine.OnAfterChannelChange != null)
		{
			object[] args = new object[4];
			args[0] = new ProgDvbEngine.CGraph(id);
			BaseTypes.Channel ch;
			// A null channel pointer is passed on as a null Channel and is not converted. Slot 2
			// is left null and slot 3 is false, which is the opposite of the file-name path in
			// RaiseAfterChannelChange.
			if (channel == null)
			{
				ch = null;
			}
			else
			{
				// The native record is turned into a managed Channel here, on the calling thread,
				// before the call is dispatched.
				ch = ProgDvbEngine.BaseTypes2Engine.Channel_FromEngine((ChListFormat.TChannelInfoStruct*)channel);
			}
			args[1] = ch;
			args[2] = null;
			args[3] = false;
			ProgDvbEngine.Engine.m_pSyncControl.SyncController_Invoke(ProgDvbEngine.Engine.OnAfterChannelChange, args);
		}
	}

	/// <summary>
	/// Has the same shape as RaiseFilePlaybackFinish: a single CGraph argument through
	/// SyncController_Invoke.
	/// </summary>
	internal unsafe static void RaiseAfterChangeCurrentGraph(ProgDvbEngine.CFromEngineBackApi* c, long id)
	{
		if (ProgDvbEngine.Engine.OnAfterChangeCurrentGraph != null)
		{
			object[] args = new object[]
			{
				new ProgDvbEngine.CGraph(id)
			};
			ProgDvbEngine.Engine.m_pSyncControl.SyncController_Invoke(ProgDvbEngine.Engine.OnAfterChangeCurrentGraph, args);
		}
	}

	/// <summary>
	/// The Begin prefix matches the SyncController_BeginInvoke dispatch below, used in place of
	/// SyncController_Invoke.
	/// </summary>
	internal unsafe static void BeginRaiseAfterRenderInit(ProgDvbEngine.CFromEngineBackApi* c, long id)
	{
		if (ProgDvbEngine.Engine.OnAfterRenderInit != null)
		{
			object[] args = new object[]
			{
				new ProgDvbEngine.CGraph(id)
			};
			ProgDvbEngine.Engine.m_pSyncControl.SyncController_BeginInvoke(ProgDvbEngine.Engine.OnAfterRenderInit, args);
		}
	}

	internal unsafe static void RaiseUpdateMuteAndVolume(ProgDvbEngine.CFromEngineBackApi* c, int volume, [MarshalAs(UnmanagedType.U1)] bool mute)
	{
		if (ProgDvbEngine.Engine.OnUpdateMuteAndVolume != null)
		{
			object[] args = new object[]
			{
				null,
				null
			};
			ProgDvbEngine.Engine.m_pSyncControl.SyncController_BeginInvoke(ProgDvbEngine.Engine.OnUpdateMuteAndVolume, args);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SendRemoteControlKey2(ProgDvbEngine.CFromEngineBackApi* c, sbyte* key)
	{
		// GetActionListInfo is called twice, once for the null check and once for the call itself.
		// If it changes between the two, the second result is the one used.
		bool result;
		if (ProgDvbEngine.Engine.GetActionListInfo() != null)
		{
			// The key is read as a null-terminated 8-bit string through the system default code
			// page.
			ProgDvbEngine.Engine.GetActionListInfo().SendRemoteControlKey(new string(key), false);
			result = true;
		}
		else
		{
			// A false result means no action list was available and the key was not delivered.
			result = false;
		}
		return result;
	}

	internal unsafe static void RaiseNetworkStatusChanged(ProgDvbEngine.CFromEngineBackApi* c, ChListFormat.TDeviceID2 dev, AllLevelsApi.NetStatus.EValue netstatus, int buffering, int peers)
	{
		// The network status value is cast straight to the managed enum, so both enums must keep
		// the same numeric values.
		if (ProgDvbEngine.Engine.OnNetworkStatusChanged != null)
		{
			// The DeviceIDWT_FromEngine result is unwrapped through m_ID before it is passed on.
			BaseTypes.DeviceID deviceID = ProgDvbEngine.BaseTypes2Engine.DeviceIDWT_FromEngine(dev).m_ID;
			// The handler is invoked as a plain delegate call on the thread that called this
			// method, not through m_pSyncControl.
			ProgDvbEngine.Engine.OnNetworkStatusChanged(deviceID, (ProgDvbEngine.CSignalInfo.ENetworkConnectionStatus)netstatus, buffering, peers);
		}
	}

	internal unsafe static void RaiseUpdateSubChannelsUrls(ProgDvbEngine.CFromEngineBackApi* c, long id, AllLevelsApi.SSubChannelUrlCollecttion* s)
	{
		if (ProgDvbEngine.Engine.OnUpdateSubChannelsUrls != null)
		{
			// The native collection is converted before the handler is called. Unlike the other
			// notifications here, the handler is called directly and not through m_pSyncControl.
			BaseEngine.SubChannelsUrlCollection subChannelsUrlCollection = ProgDvbEngine.BaseTypes2Engine.SubChannelsUrlCollection_FromEngineFormat(s);
			ProgDvbEngine.Engine.OnUpdateSubChannelsUrls(new ProgDvbEngine.CGraph(id), subChannelsUrlCollection);
		}
	}

	internal unsafe static void RaiseAfterScanTransponder(ProgDvbEngine.CFromEngineBackApi* c, void* from, [MarshalAs(UnmanagedType.U1)] bool signal_locked)
	{
		// This checks m_pSyncControl for null as well as the handler, so a scan notification that
		// arrives while no sync controller exists is dropped.
		if (ProgDvbEngine.Engine.OnAfterScanTransponder != null && ProgDvbEngine.Engine.m_pSyncControl != null)
		{
			object[] args = new object[]
			{
				signal_locked
			};
			// The bool is boxed into the argument array, so the handler receives it as an object.
			ProgDvbEngine.Engine.m_pSyncControl.SyncController_Invoke(ProgDvbEngine.Engine.OnAfterScanTransponder, args);
		}
	}

	internal unsafe static void RaiseTimeShiftOverfill(ProgDvbEngine.CFromEngineBackApi* c, long id)
	{
		// This has the same two-part null check as the scan notification, and the call is then
		// dispatched through BeginInvoke.
		if (ProgDvbEngine.Engine.OnTimeShiftOverfill != null && ProgDvbEngine.Engine.m_pSyncControl != null)
		{
			object[] args = new object[]
			{
				new ProgDvbEngine.CGraph(id)
			};
			ProgDvbEngine.Engine.m_pSyncControl.SyncController_BeginInvoke(ProgDvbEngine.Engine.OnTimeShiftOverfill, args);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool RaiseUpdateDynamicUrl(ProgDvbEngine.CFromEngineBackApi* c, long gr, ProgDvbEngine.TChannel* channel)
	{
		bool result;
		if (ProgDvbEngine.Engine.OnUpdateDynamicUrl != null)
		{
			// The channel is converted before the dispatch is queued, so the handler receives a
			// managed Channel and not the native pointer.
			BaseTypes.Channel arg = ProgDvbEngine.BaseTypes2Engine.Channel_FromEngine((ChListFormat.TChannelInfoStruct*)channel);
			// The converted channel comes first and the graph second, the reverse of the order the
			// other notifications use.
			object[] args = new object[]
			{
				arg,
				new ProgDvbEngine.CGraph(gr)
			};
			ProgDvbEngine.Engine.m_pSyncControl.SyncController_BeginInvoke(ProgDvbEngine.Engine.OnUpdateDynamicUrl, args);
			result = true;
		}
		else
		{
			result = false;
		}
		// True only means a handler was present and the call was queued. It says nothing about
		// what the handler did.
		return result;
	}

	internal unsafe static void RaiseRequestDownloadClip(ProgDvbEngine.CFromEngineBackApi* c, long id, [MarshalAs(UnmanagedType.U1)] bool closeGraph)
	{
		if (ProgDvbEngine.Engine.OnRequestDownloadClipInPlaceOfRecord != null)
		{
			object[] args = new object[2];
			args[0] = new ProgDvbEngine.CGraph(id);
			// The closeGraph flag is passed on unchanged as the second argument.
			args[1] = closeGraph;
			ProgDvbEngine.Engine.m_pSyncControl.SyncController_BeginInvoke(ProgDvbEngine.Engine.OnRequestDownloadClipInPlaceOfRecord, args);
		}
	}

	/// <summary>
	/// updateType is cast to EUpdateType without a range check, so the native and managed numeric
	/// values must agree; scheduler_action is passed on as a plain int.
	/// </summary>
	internal unsafe static void RaiseRecordStatusUpdate(ProgDvbEngine.CFromEngineBackApi* c, long graph, long id, int updateType, int scheduler_action)
	{
		if (ProgDvbEngine.Engine.OnRecordStatusUpdate != null)
		{
			// The record id is paired with its graph, as CGraph.IsAnyRecordingInGraph pairs it.
			object[] args = new object[]
			{
				new ProgDvbEngine.CGraph(graph),
				new ProgDvbEngine.Record.CRecordProcessID(graph, id),
				(ProgDvbEngine.Record.EUpdateType)updateType,
				scheduler_action
			};
			ProgDvbEngine.Engine.m_pSyncControl.SyncController_BeginInvoke(ProgDvbEngine.Engine.OnRecordStatusUpdate, args);
		}
	}

	internal unsafe static int GetObject(void* h, int c, void* pv)
	{
		// This is a thin wrapper that passes its arguments to GetObjectW unchanged.
		return NativeMethods.GetObjectW(h, c, pv);
	}

	internal unsafe static long DispatchMessage(tagMSG* lpMsg)
	{
		// This is a thin wrapper that passes the message to DispatchMessageW and returns its
		// result.
		return NativeMethods.DispatchMessageW(lpMsg);
	}
}
