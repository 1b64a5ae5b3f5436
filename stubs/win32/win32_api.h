/*
 * win32_api.h - the part of the Windows API that the program's Win.Scheduler.API and
 * Win.WinApiFunctions (002_ProgDvbEngine/src/Win) call, as served on Linux by the stand-in
 * libwin32.so (win32_stub.c). Also the layout of the objects the service shares with the desktop
 * viewer, used by the viewer's stand-in (stubs/viewer).
 */
#ifndef WIN32_API_H
#define WIN32_API_H
#include <stdint.h>

#define EXPORT __attribute__((visibility("default")))

typedef void *HANDLE;
typedef uint16_t WCHAR;
typedef int32_t BOOL;
typedef uint32_t DWORD;

typedef struct { DWORD nLength; void *lpSecurityDescriptor; BOOL bInheritHandle; } SECURITY_ATTRIBUTES;
typedef struct { DWORD dwServiceType, dwCurrentState, dwControlsAccepted, dwWin32ExitCode,
	dwServiceSpecificExitCode, dwCheckPoint, dwWaitHint; } SERVICE_STATUS;
typedef struct { DWORD LowPart; int32_t HighPart; } LUID;
typedef struct { DWORD PrivilegeCount; LUID Luid; DWORD Attributes; } TOKEN_PRIVILEGES;

#define INVALID_HANDLE_VALUE ((HANDLE)(intptr_t)-1)
#define INFINITE 0xFFFFFFFFu
#define WAIT_OBJECT_0 0u
#define WAIT_TIMEOUT 258u
#define WAIT_FAILED 0xFFFFFFFFu
#define PAGE_READWRITE 4u
#define FILE_MAP_ALL_ACCESS 0xF001Fu
#define EVENT_ALL_ACCESS 0x1F0003u
#define SYNCHRONIZE 0x100000u

#define ERROR_FILE_NOT_FOUND 2u
#define ERROR_ACCESS_DENIED 5u
#define ERROR_INVALID_HANDLE 6u
#define ERROR_INVALID_PARAMETER 87u
#define ERROR_ALREADY_EXISTS 183u
#define ERROR_PRIVILEGE_NOT_HELD 1314u
#define ERROR_SERVICE_ALREADY_RUNNING 1056u
#define ERROR_SERVICE_DOES_NOT_EXIST 1060u
#define ERROR_SERVICE_NOT_ACTIVE 1062u
#define ERROR_SERVICE_EXISTS 1073u

EXPORT HANDLE CreateEventW(SECURITY_ATTRIBUTES *sa, BOOL manualReset, BOOL initialState, const WCHAR *name);
EXPORT HANDLE OpenEventW(DWORD access, BOOL inherit, const WCHAR *name);
EXPORT BOOL SetEvent(HANDLE h);
EXPORT BOOL ResetEvent(HANDLE h);
EXPORT DWORD WaitForSingleObject(HANDLE h, DWORD ms);
EXPORT DWORD WaitForMultipleObjects(DWORD n, HANDLE *hs, BOOL waitAll, DWORD ms);
EXPORT BOOL CloseHandle(HANDLE h);
EXPORT HANDLE CreateFileMappingW(HANDLE file, SECURITY_ATTRIBUTES *sa, DWORD protect, DWORD sizeHigh, DWORD sizeLow, const WCHAR *name);
EXPORT void *MapViewOfFile(HANDLE h, DWORD access, DWORD offHigh, DWORD offLow, uint64_t size);
EXPORT BOOL UnmapViewOfFile(void *view);
EXPORT DWORD GetLastError(void);
EXPORT HANDLE OpenProcess(DWORD access, BOOL inherit, DWORD pid);
EXPORT DWORD GetCurrentProcessId(void);

/* The objects the service shares with the viewer (names, and the layout of the mapping). */
#define SVC_TRY_CONTROL_EVENT    "Global\\ProgSchedulerTryControl"
#define SVC_FORCE_CONTROL_EVENT  "Global\\ProgSchedulerForceControl"
#define SVC_CONTROL_TO_UI_EVENT  "Global\\ProgSchedulerControlToUI"
#define SVC_CANCEL_CONTROL_EVENT "Global\\ProgSchedulerCancelTakeControl"
#define SVC_STATUS_MAPPING       "Global\\ProgSchedulerStatus"
#define SVC_MAX_STATUS 8
#define SVC_MAPPING_SIZE (64 + SVC_MAX_STATUS * 6008)

typedef struct
{
	uint32_t m_ClientPid;         /* the viewer that asks for control writes its process ID */
	int32_t m_Owner;              /* 0 the service holds the tuner, 1 the viewer */
	int32_t m_Count;              /* status records that follow */
	uint32_t m_Sequence;          /* counts the status sends */
	uint8_t m_Reserved[48];
} SvcStatusHeader;                /* 64 bytes, then m_Count records */

typedef struct
{
	int32_t m_SchedulerID;
	int32_t m_FinishCommand;
	int64_t m_UtcStartTime;       /* FILETIME: 100 ns since 1601, UTC */
	int64_t m_DurationSeconds;
	int64_t m_RecUtcStartTime;    /* from the engine's record status; 0 when it has none */
	int64_t m_RecUtcFinishTime;
	int64_t m_FileSize;
	int64_t m_FreeOnDisk;
	int32_t m_bRecordStatus;      /* 1 when the engine reported a status for the recording */
	int32_t m_Reserved;
	WCHAR m_Name[256];
	WCHAR m_Channel[256];
	WCHAR m_FileName[2460];
} SvcRecordStatus;                /* 6008 bytes, the native SRecordServiceStatus size */

#endif
