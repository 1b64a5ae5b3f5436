/*
 * Keeps this module's load, exit and unload state in static fields, alongside the msvcr120.dll and
 * mscoree.dll imports that its methods call. LoadNativeModule increments dq before calling ll, and
 * if anything then throws, CleanUpAfterFailure takes that count back; OnAppDomainUnload makes the
 * same decrement once per unload. Error texts travel in a GCHandle whose value sits in the first 8
 * bytes of a b.LanguageSupport block, so AllocateNativeHandle must run before SetGCHandleTarget or
 * GetGCHandleTarget on that block. EnterLock and ExitLock nest through LockDepth.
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
	/// FixedAddressValueType keeps each of these static fields at one fixed address for its
	/// lifetime, so a pointer taken to it stays valid; each progress state has its own Reset method
	/// that puts it back to default.
	/// </summary>
	[FixedAddressValueType]
	internal static b.Progress.State MainProgress;

	[FixedAddressValueType]
	internal static bool UnloadPending;

	[FixedAddressValueType]
	internal static b.Progress.State AppDomainProgress;

	[FixedAddressValueType]
	internal static b.Progress.State ExitProgress;

	/// <summary>
	/// OnAppDomainUnload acts only while UnloadRequested is non-zero, and only in the call that
	/// swaps ExitGuard from 0 to 1; ClearExitGuard sets it back to 0 so it can act again.
	/// </summary>
	[FixedAddressValueType]
	internal static int ExitGuard;

	[FixedAddressValueType]
	internal static int UnloadRequested;

	[FixedAddressValueType]
	internal static b.Progress.State UnloadProgress;

	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	/// <summary>
	/// The begin pointer is stored encoded by _encode_pointer and the end pointer starts equal to
	/// it, so a fresh list is empty; __exit_list_size_app_domain counts entries, not bytes.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain;

	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitend_app_domain;

	[FixedAddressValueType]
	internal static int LockDepth;

	/// <summary>
	/// EnterLock clears this whenever it makes a new lock object, and GetStoredValue returns null
	/// while it is null.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static void* LockHandle;

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void* _getFiberPtrId();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr120.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void _amsg_exit(int p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void __security_init_cookie();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("mscoree.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void pg(string p0, Exception p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("mscoree.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void pg(string p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("mscoree.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void ph();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("mscoree.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void pi(Exception p0, Exception p1);

	[DllImport("mscoree.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void pj(EventHandler p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr120.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void _cexit();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr120.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void terminate();

	[DllImport("msvcr120.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* _encode_pointer(void* p0);

	[DllImport("msvcr120.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* _decode_pointer(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr120.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void* _encoded_null();

	[DllImport("msvcr120.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr120.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern int __CxxQueryExceptionSize();

	[DllImport("msvcr120.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __CxxDetectRethrow(void* p0);

	[DllImport("msvcr120.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

	[DllImport("msvcr120.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[DllImport("msvcr120.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

	/// <summary>
	/// Returns true when the dllmain reason still holds uint.MaxValue, or when the vcclrit reason
	/// holds anything else; otherwise it is true for any dllmain reason other than 0 or 1. Example:
	/// reason 1 with vcclrit at uint.MaxValue gives false, while reason 3 gives true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNativeProcessExiting()
	{
		if (__native_dllmain_reason == uint.MaxValue)
		{
			return true;
		}
		if (__native_vcclrit_reason != uint.MaxValue)
		{
			return true;
		}
		return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
	}

	internal unsafe static int KeepAliveCookie(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsAppDomainCleanupPending()
	{
		// RunExitCallbacks sets both dl and dp to false, so once it has run this reduces to kt()
		// or to ku() with a default __native_startup_state.
		return (kt() && !dl) || (ku() && !dp && __native_startup_state == default(__enative_startup_state));
	}

	internal static void ClearUnloadRequest()
	{
		UnloadRequested = 0;
	}

	internal static void ClearExitGuard()
	{
		ExitGuard = 0;
	}

	internal static void ClearUnloadPending()
	{
		UnloadPending = false;
	}

	internal static void ResetMainProgress()
	{
		MainProgress = default(b.Progress.State);
	}

	internal static void ResetExitProgress()
	{
		ExitProgress = default(b.Progress.State);
	}

	internal static void ResetUnloadProgress()
	{
		UnloadProgress = default(b.Progress.State);
	}

	internal static void ResetAppDomainProgress()
	{
		AppDomainProgress = default(b.Progress.State);
	}

	internal unsafe static void ReportDefaultDomainLoadFailure(b.LanguageSupport* c)
	{
		SetGCHandleTarget((HandleSlot*)c, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		kw();
	}

	[DebuggerStepThrough]
	internal unsafe static void RegisterUnloadHandler(b.LanguageSupport* c)
	{
		SetGCHandleTarget((HandleSlot*)c, "The C++ module failed to load during registration for the unload events.\n");
		pj(new EventHandler(OnAppDomainUnload));
	}

	internal static void InvokeAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// _exit_callback runs before dl is cleared. _cexit and the reset of __native_startup_state
	/// happen only while du is set, and clearing du stops a repeat call from running them again.
	/// The cookie is not read, and the result is 0.
	/// </summary>
	internal unsafe static int RunExitCallbacks(void* cookie)
	{
		_exit_callback();
		dl = false;
		if (du)
		{
			_cexit();
			__native_startup_state = default(__enative_startup_state);
			du = false;
		}
		dp = false;
		return 0;
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	internal static void OnAppDomainUnload(object source, EventArgs arguments)
	{
		// dq is decremented before _app_exit_callback runs, and lo is called afterwards only when
		// that decrement reached 0.
		if (UnloadRequested != 0 && Interlocked.Exchange(ref ExitGuard, 1) == 0)
		{
			bool countReachedZero = Interlocked.Decrement(ref dq) == 0;
			_app_exit_callback();
			if (countReachedZero)
			{
				lo();
			}
		}
	}

	/// <summary>
	/// Takes back the dq increment made by LoadNativeModule, then runs the exit callback. If this
	/// cleanup throws, pi receives the load's original exception together with the new one, or null
	/// from the bare catch.
	/// </summary>
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void CleanUpAfterFailure(b.LanguageSupport* c, Exception innerException)
	{
		try
		{
			bool countReachedZero = Interlocked.Decrement(ref dq) == 0;
			InvokeAppExitCallback();
			if (countReachedZero)
			{
				lo();
			}
		}
		catch (Exception ex)
		{
			pi(innerException, ex);
		}
		catch
		{
			pi(innerException, null);
		}
	}

	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void LoadNativeModule(b.LanguageSupport* c)
	{
		// The incremented flag makes the catch blocks undo the count only if it was raised; a
		// throw from the first SetGCHandleTarget skips CleanUpAfterFailure.
		bool incremented = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetGCHandleTarget((HandleSlot*)c, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			// The increment sits in the finally of an empty try inside a constrained region, so a
			// thread abort cannot fall between Interlocked.Increment and setting incremented.
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref dq);
				incremented = true;
			}
			ll(c);
		}
		catch (Exception ex)
		{
			if (incremented)
			{
				CleanUpAfterFailure(c, ex);
			}
			pg(GetGCHandleTarget((HandleSlot*)c), ex);
		}
		catch
		{
			if (incremented)
			{
				CleanUpAfterFailure(c, null);
			}
			pg(GetGCHandleTarget((HandleSlot*)c), null);
		}
	}

	internal unsafe static b.LanguageSupport* AllocateNativeHandle(b.LanguageSupport* c)
	{
		AllocateGCHandle((HandleSlot*)c);
		return c;
	}

	internal unsafe static void FreeNativeHandle(b.LanguageSupport* c)
	{
		FreeGCHandle((HandleSlot*)c);
	}

	[DebuggerStepThrough]
	internal unsafe static HandleSlot* AllocateGCHandle(HandleSlot* c)
	{
		// The new handle has a null target, and its value is written as 64 bits at c, so c needs 8
		// writable bytes.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)c = intPtr.ToInt64();
		return c;
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeGCHandle(HandleSlot* c)
	{
		IntPtr intPtr = new IntPtr(*(long*)c);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Free();
		*(long*)c = 0L;
	}

	[DebuggerStepThrough]
	internal unsafe static HandleSlot* SetGCHandleTarget(HandleSlot* c, string t)
	{
		IntPtr intPtr = new IntPtr(*(long*)c);
		GCHandle gchandle = (GCHandle)intPtr;
		// The handle keeps this string reachable until the next SetGCHandleTarget or FreeGCHandle
		// call.
		gchandle.Target = t;
		return c;
	}

	internal unsafe static string GetGCHandleTarget(HandleSlot* c)
	{
		IntPtr intPtr = new IntPtr(*(long*)c);
		GCHandle gchandle = (GCHandle)intPtr;
		return (string)gchandle.Target;
	}

	[DebuggerStepThrough]
	internal unsafe static ValueType GetStoredValue()
	{
		if (LockHandle != null)
		{
			IntPtr intPtr = new IntPtr(LockHandle);
			return (ValueType)GCHandle.FromIntPtr(intPtr);
		}
		return null;
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasLockObject()
	{
		return mb() != null;
	}

	[DebuggerStepThrough]
	internal unsafe static void EnterLock()
	{
		// Only when no lock object exists yet does this pass a new object to ma and restart
		// LockDepth at 0. Every call, first or nested, then adds one to LockDepth.
		if (!HasLockObject())
		{
			object obj = new object();
			LockHandle = null;
			ma(obj);
			LockDepth = 0;
		}
		LockDepth++;
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterMonitor()
	{
		bool result = false;
		if (HasLockObject())
		{
			Monitor.Enter(mb());
			result = true;
		}
		return result;
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitMonitor()
	{
		bool result = false;
		if (HasLockObject())
		{
			Monitor.Exit(mb());
			result = true;
		}
		return result;
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool EnterAndCheckLock()
	{
		EnterLock();
		return HasLockObject();
	}

	[DebuggerStepThrough]
	internal static void ExitLock()
	{
		// mc runs only when the outermost ExitLock brings LockDepth back to 0; two EnterLock calls
		// need two ExitLock calls.
		LockDepth--;
		if (LockDepth == 0)
		{
			mc();
		}
	}

	/// <summary>
	/// Unlike _initatexit_app_domain, this returns 0 and leaves ec, ed and eb untouched when no
	/// lock object exists.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		int num = 0;
		if (EnterAndCheckLock())
		{
			IntPtr intPtr = Marshal.AllocHGlobal(256);
			ec = (delegate*<void>*)_encode_pointer(intPtr.ToPointer());
			ed = ec;
			eb = 32UL;
			num = 1;
		}
		return num;
	}

	[DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		// With a lock object, this sets up an empty 256-byte exit list whose capacity of 32
		// entries is 256 / 8 bytes per pointer. It returns 1 even when nothing was set up.
		if (EnterAndCheckLock())
		{
			IntPtr intPtr = Marshal.AllocHGlobal(256);
			__onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32UL;
		}
		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(b.ThisModule).Module.ModuleHandle;
	}

	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = GetThisModuleHandle();
		// The pointer value itself is used as a metadata method token: it is narrowed to int,
		// resolved in this module, and returned as the method's native entry point.
		RuntimeMethodHandle runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)(nint)methodToken);
		IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}

	internal unsafe static void RegisterAtExit()
	{
		_atexit_m((delegate*<void>)(&my));
	}
}
