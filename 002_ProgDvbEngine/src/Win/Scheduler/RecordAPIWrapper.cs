/*
 * Backs the recording scheduler service: CRecordServiceStatus carries one recording's status, and
 * API installs or removes the service through the service control manager and runs the service
 * side of the link with the viewer. Server_ConnectionInit must succeed before the other Server_
 * calls, since they read the named objects and the mapped view it leaves in static fields;
 * Server_ConnectionDone releases all of them. In between, a caller polls
 * Wait_TryControlEvent_ForceControlEvent_WinMsgCicle for requests, answers with Server_ControlToUI
 * or Server_CancelTakeControl, publishes status with Server_SendStatus and takes control back with
 * Server_ControlToService.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using BaseEngine;
using BaseTypes;
using ProgDvbEngine.Record;

namespace Win.Scheduler
{
    public class CRecordServiceStatus
    {
        public Channel m_Channel = null;
        public BaseEngine.RecordStatus m_RecordStatus;
        public DateTime m_UtcStartTime;
        public TimeSpan m_Duration;
        public string m_Name;
        public int m_SchedulerID;
    }

    /// <summary>
    /// The service's registration in the service control manager, and its side of the link with
    /// the desktop viewer, over the Windows API. The viewer asks for control through one of two
    /// named events (polite or forced); the service answers through two more (handed over or
    /// refused) and writes the status of its recordings into a named mapping, which the viewer
    /// also uses to give its process ID. The layout is in stubs/win32/win32_api.h.
    /// </summary>
    public unsafe class API
    {
        const string ServiceName = "ProgNetScheduler";
        const string ServiceDisplayName = "Net Scheduler Service";
        const string TryControlEvent = "Global\\ProgSchedulerTryControl";
        const string ForceControlEvent = "Global\\ProgSchedulerForceControl";
        const string ControlToUIEvent = "Global\\ProgSchedulerControlToUI";
        const string CancelTakeControlEvent = "Global\\ProgSchedulerCancelTakeControl";
        const string StatusMapping = "Global\\ProgSchedulerStatus";
        const int MaxStatus = 8;
        /// <summary>
        /// 64 header bytes plus 8 records of 6008 bytes gives a view of 48128 bytes.
        /// </summary>
        const uint MappingSize = 64 + MaxStatus * 6008;

        const uint SC_MANAGER_ALL_ACCESS = 0xF003F;
        const uint SERVICE_ALL_ACCESS = 0xF01FF;
        const uint SERVICE_WIN32_OWN_PROCESS = 0x10;
        const uint SERVICE_AUTO_START = 2;
        const uint SERVICE_ERROR_NORMAL = 1;
        const uint SERVICE_CONTROL_STOP = 1;
        const uint ERROR_SERVICE_EXISTS = 1073;
        const uint PAGE_READWRITE = 4;
        const uint FILE_MAP_ALL_ACCESS = 0xF001F;
        const uint SYNCHRONIZE = 0x100000;
        const uint WAIT_TIMEOUT = 258;

        /// <summary>
        /// Occupies the first 16 of the 64 bytes reserved at the start of the view. m_Owner is set
        /// to 1 by Server_ControlToUI and back to 0 by Server_ConnectionInit and
        /// Server_ControlToService; m_ClientPid is read when control is handed over.
        /// </summary>
        struct SStatusHeader
        {
            internal uint m_ClientPid;
            internal int m_Owner;
            internal int m_Count;
            internal uint m_Sequence;
        }

        /// <summary>
        /// The field sizes fill the 6008 bytes exactly: 64 bytes of numbers, then 256 + 256 + 2460
        /// UTF-16 chars, which make 5944 bytes. Times are FILETIME values, and strings end with a
        /// null char.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 6008)]
        struct SRecordServiceStatus
        {
            internal int m_SchedulerID;
            internal int m_FinishCommand;
            internal long m_UtcStartTime;
            internal long m_DurationSeconds;
            internal long m_RecUtcStartTime;
            internal long m_RecUtcFinishTime;
            internal long m_FileSize;
            internal long m_FreeOnDisk;
            internal int m_bRecordStatus;
            internal int m_Reserved;
            internal fixed char m_Name[256];
            internal fixed char m_Channel[256];
            internal fixed char m_FileName[2460];
        }

        /// <summary>
        /// Process-wide handles and view, null until Server_ConnectionInit and null again after
        /// Server_ConnectionDone.
        /// </summary>
        static void* m_evTryControl, m_evForceControl, m_evControlToUI, m_evCancelTakeControl, m_hMapping, m_hClient;
        static SStatusHeader* m_View;
        static string m_MsLogin, m_MsPassword, m_LogsPath;
        static int m_LogLevel;

        public static void InstallProgService()
        {
            SC_HANDLE__* scm = NativeMethods.OpenSCManagerW(null, null, SC_MANAGER_ALL_ACCESS);
            if (scm == null)
            {
                Console.WriteLine("Can't open the service manager. Need admin rights? Error " + NativeMethods.GetLastError());
                return;
            }
            SC_HANDLE__* svc;
            // The service binary is the entry assembly's own file. If creation fails because the
            // service already exists, the existing one is opened, so a second install still
            // reaches the start step.
            fixed (char* name = ServiceName, display = ServiceDisplayName, bin = Assembly.GetEntryAssembly().Location)
            {
                svc = NativeMethods.CreateServiceW(scm, name, display, SERVICE_ALL_ACCESS, SERVICE_WIN32_OWN_PROCESS, SERVICE_AUTO_START, SERVICE_ERROR_NORMAL, bin, null, null, null, null, null);
                if (svc == null && NativeMethods.GetLastError() == ERROR_SERVICE_EXISTS)
                    svc = NativeMethods.OpenServiceW(scm, name, SERVICE_ALL_ACCESS);
            }
            if (svc == null)
                Console.WriteLine("Install error " + NativeMethods.GetLastError());
            else
            {
                Console.WriteLine(NativeMethods.StartServiceW(svc, 0, null) != 0 ? "Installed and started" : "Installed. Start error " + NativeMethods.GetLastError());
                NativeMethods.CloseServiceHandle(svc);
            }
            NativeMethods.CloseServiceHandle(scm);
        }

        public static void UninstallProgService()
        {
            SC_HANDLE__* scm = NativeMethods.OpenSCManagerW(null, null, SC_MANAGER_ALL_ACCESS);
            if (scm == null)
            {
                Console.WriteLine("Can't open the service manager. Need admin rights? Error " + NativeMethods.GetLastError());
                return;
            }
            SC_HANDLE__* svc;
            fixed (char* name = ServiceName)
                svc = NativeMethods.OpenServiceW(scm, name, SERVICE_ALL_ACCESS);
            if (svc == null)
                Console.WriteLine("Not installed");
            else
            {
                _SERVICE_STATUS st;
                // Deletion is tried even if the stop request fails, for example when the service
                // is not running.
                if (NativeMethods.ControlService(svc, SERVICE_CONTROL_STOP, &st) != 0)
                    Console.WriteLine("Stopping");
                Console.WriteLine(NativeMethods.DeleteService(svc) != 0 ? "Uninstalled" : "Uninstall error " + NativeMethods.GetLastError());
                NativeMethods.CloseServiceHandle(svc);
            }
            NativeMethods.CloseServiceHandle(scm);
        }

        /// <summary>
        /// Keeps the account under which wake-up jobs of the system's task scheduler would run, and
        /// where their log goes.
        /// </summary>
        public static bool MS_Init(string login, string password, string logsPath, int logLevel)
        {
            m_MsLogin = login;
            m_MsPassword = password;
            m_LogsPath = logsPath;
            m_LogLevel = logLevel;
            return true;
        }

        static void* CreateEvent(_SECURITY_ATTRIBUTES* sa, string name)
        {
            // Auto-reset and initially unsignaled: a wait that returns this event clears it again.
            fixed (char* n = name)
                return NativeMethods.CreateEventW(sa, 0, 0, n);
        }

        /// <summary>
        /// Creates the named objects, open to every user (a null DACL), since the viewer runs
        /// as the desktop user. Fails without the right to create global objects.
        /// </summary>
        public static bool Server_ConnectionInit()
        {
            // Each object takes its security when it is created, so the descriptor is freed as
            // soon as all of them are made.
            void* sd = NativeMethods.LocalAlloc(0x40, 64);
            NativeMethods.InitializeSecurityDescriptor(sd, 1);
            NativeMethods.SetSecurityDescriptorDacl(sd, 1, null, 0);
            _SECURITY_ATTRIBUTES sa = new _SECURITY_ATTRIBUTES();
            sa.nLength = (uint)sizeof(_SECURITY_ATTRIBUTES);
            sa.lpSecurityDescriptor = sd;
            m_evTryControl = CreateEvent(&sa, TryControlEvent);
            m_evForceControl = CreateEvent(&sa, ForceControlEvent);
            m_evControlToUI = CreateEvent(&sa, ControlToUIEvent);
            m_evCancelTakeControl = CreateEvent(&sa, CancelTakeControlEvent);
            fixed (char* n = StatusMapping)
                m_hMapping = NativeMethods.CreateFileMappingW((void*)(-1), &sa, PAGE_READWRITE, 0, MappingSize, n);
            if (m_hMapping != null)
                m_View = (SStatusHeader*)NativeMethods.MapViewOfFile(m_hMapping, FILE_MAP_ALL_ACCESS, 0, 0, MappingSize);
            NativeMethods.LocalFree(sd);
            // If any object is missing, Server_ConnectionDone closes the ones that were made,
            // since Close skips null handles.
            if (m_evTryControl == null || m_evForceControl == null || m_evControlToUI == null || m_evCancelTakeControl == null || m_View == null)
            {
                Server_ConnectionDone();
                return false;
            }
            // A fresh view starts with the service as owner and no records.
            m_View->m_Owner = 0;
            m_View->m_Count = 0;
            return true;
        }

        static void Close(ref void* h)
        {
            if (h != null)
                NativeMethods.CloseHandle(h);
            h = null;
        }

        public static void Server_ConnectionDone()
        {
            // The view is unmapped before its mapping handle is closed. Each field is left null,
            // so a second call does nothing more.
            if (m_View != null)
                NativeMethods.UnmapViewOfFile(m_View);
            m_View = null;
            Close(ref m_hMapping);
            Close(ref m_evTryControl);
            Close(ref m_evForceControl);
            Close(ref m_evControlToUI);
            Close(ref m_evCancelTakeControl);
            Close(ref m_hClient);
        }

        /// <summary>
        /// Dispatches the thread's window messages, then waits up to timeoutMs for a request of
        /// the viewer: 0 polite, 1 forced, 2 none.
        /// </summary>
        public static int Wait_TryControlEvent_ForceControlEvent_WinMsgCicle(int timeoutMs)
        {
            tagMSG msg;
            while (NativeMethods.PeekMessageW(&msg, null, 0, 0, 1) != 0)
            {
                NativeMethods.TranslateMessage(&msg);
                NativeMethods.DispatchMessage(&msg);
            }
            void** h = stackalloc void*[2];
            h[0] = m_evTryControl;
            h[1] = m_evForceControl;
            // WaitForMultipleObjects returns the index of a signaled event; when both are set, the
            // lower index, the polite request, wins. Timeout and failure both map to 2.
            uint r = NativeMethods.WaitForMultipleObjects(2, h, 0, (uint)timeoutMs);
            return r < 2 ? (int)r : 2;
        }

        static void Copy(char* dst, int size, string s)
        {
            // Copies at most size - 1 chars and always terminates: with size 256, a 300-char name
            // keeps its first 255. Null gives an empty string.
            int n = s == null ? 0 : Math.Min(s.Length, size - 1);
            for (int i = 0; i < n; i++)
                dst[i] = s[i];
            dst[n] = '\0';
        }

        /// <summary>
        /// Writes the status of the recordings (at most 8) into the mapping for the viewer.
        /// </summary>
        public static bool Server_SendStatus(List<CRecordServiceStatus> list)
        {
            if (m_View == null)
                return false;
            // Records start 64 bytes into the view, after the header area. Only the first 8 list
            // entries are written, and slots beyond m_Count keep older data.
            SRecordServiceStatus* r = (SRecordServiceStatus*)((byte*)m_View + 64);
            int n = Math.Min(list.Count, MaxStatus);
            for (int i = 0; i < n; i++, r++)
            {
                // Zeroing the slot first leaves m_bRecordStatus at 0 and the file fields empty
                // when an entry has no RecordStatus. Start times must be no earlier than 1601, or
                // ToFileTimeUtc throws.
                CRecordServiceStatus s = list[i];
                *r = new SRecordServiceStatus();
                r->m_SchedulerID = s.m_SchedulerID;
                r->m_UtcStartTime = s.m_UtcStartTime.ToFileTimeUtc();
                r->m_DurationSeconds = (long)s.m_Duration.TotalSeconds;
                Copy(r->m_Name, 256, s.m_Name);
                Copy(r->m_Channel, 256, s.m_Channel == null ? null : s.m_Channel.m_Caption);
                RecordStatus rs = s.m_RecordStatus;
                if (rs != null)
                {
                    r->m_bRecordStatus = 1;
                    r->m_RecUtcStartTime = rs.m_UtcStartTime.ToFileTimeUtc();
                    r->m_RecUtcFinishTime = rs.m_UtcFinishTime.ToFileTimeUtc();
                    r->m_FileSize = rs.m_FileSize;
                    r->m_FreeOnDisk = rs.m_FreeOnDisk;
                    r->m_FinishCommand = rs.m_FinishCommand;
                    Copy(r->m_FileName, 2460, rs.m_FileName);
                }
            }
            // The count is set after the records, and m_Sequence then goes up by one per call,
            // wrapping past uint.MaxValue.
            m_View->m_Count = n;
            m_View->m_Sequence++;
            return true;
        }

        /// <summary>
        /// Hands the tuner to the viewer that asked, and watches its process from now on.
        /// </summary>
        public static void Server_ControlToUI()
        {
            // The owner and client handle are set before the event fires, so they are in place
            // when the viewer wakes. Any handle of an earlier viewer is closed first.
            m_View->m_Owner = 1;
            Close(ref m_hClient);
            m_hClient = NativeMethods.OpenProcess(SYNCHRONIZE, 0, m_View->m_ClientPid);
            NativeMethods.SetEvent(m_evControlToUI);
        }

        public static void Server_CancelTakeControl()
        {
            // Signals the refusal event; no other state changes.
            NativeMethods.SetEvent(m_evCancelTakeControl);
        }

        /// <summary>
        /// True while the viewer that holds control is running.
        /// </summary>
        public static bool Server_CheckClient()
        {
            // A process handle stays unsignaled while the process runs, so a zero-timeout wait
            // gives WAIT_TIMEOUT only then; no handle, or one that failed to open, gives false.
            return m_hClient != null && NativeMethods.WaitForSingleObject(m_hClient, 0) == WAIT_TIMEOUT;
        }

        public static bool Server_ControlToService()
        {
            // Forgets the viewer: its handle is closed, and the PID and owner in the view are
            // reset to 0.
            Close(ref m_hClient);
            m_View->m_ClientPid = 0;
            m_View->m_Owner = 0;
            return true;
        }
    }
}
