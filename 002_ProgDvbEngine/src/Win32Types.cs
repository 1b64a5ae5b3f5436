using System.Runtime.InteropServices;

// Win32 types named in NativeMethods' import signatures. The engine paths never read them, so they are
// opaque; declaring them here also hides the inaccessible ones of the reference assemblies.

internal struct HWND__ { }

internal struct HMENU__ { }

internal struct HINSTANCE__ { }

internal struct HICON__ { }

internal struct HFONT__ { }

internal struct HBITMAP__ { }

internal struct HKEY__ { }

internal struct SC_HANDLE__ { }

internal struct _RTL_CRITICAL_SECTION { }

/// <summary>
/// Who may open a named object the service creates (the viewer runs as another user).
/// </summary>
internal unsafe struct _SECURITY_ATTRIBUTES
{
	internal uint nLength;
	internal void* lpSecurityDescriptor;
	internal int bInheritHandle;
}

internal struct _OVERLAPPED { }

internal struct _ACL { }

internal struct _SYSTEMTIME { }

internal struct _FILETIME { }

internal struct _GUID { }

internal struct IUnknown { }

internal struct _LARGE_INTEGER { }

internal struct _SERVICE_STATUS
{
	internal uint dwServiceType, dwCurrentState, dwControlsAccepted, dwWin32ExitCode, dwServiceSpecificExitCode, dwCheckPoint, dwWaitHint;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
internal struct tagMSG { }

internal struct tagWNDCLASSW { }

internal struct tagMENUITEMINFOW { }

internal struct tagLOGFONTW { }

/// <summary>
/// A rectangle in pixels, as the engine reports the main display.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct tagRECT
{
	internal int left;
	internal int top;
	internal int right;
	internal int bottom;
}

internal enum _SE_OBJECT_TYPE { }

internal enum _SC_STATUS_TYPE { }
