/*
 * win32_stub.c - a stand-in for the Windows API (kernel32, advapi32, user32, powrprof), which is
 * the host system on Windows and is missing on Linux. This is NOT Windows: it serves only the
 * imports that the program's Win.Scheduler.API and Win.WinApiFunctions call, built as libwin32.so
 * and mapped to the imports' names by ProgDvbEngine.dll.config. Its state lives in one folder,
 * $WIN32STUB_DIR (default /tmp/win32stub), so that it works across processes on this machine:
 *  - named events and named file mappings: a file obj-<name> each (the header holds the kind,
 *    the open handles and the event state; a mapping's bytes follow at 4096). The file goes with
 *    the last handle, as a named object on Windows. Waits poll every 2 ms;
 *  - a security descriptor with a null DACL makes the object's file readable by all users;
 *  - process handles are signalled once the process is gone (or a zombie);
 *  - the service table is the text file "services", one line a service: name|display|binary|pid.
 *    Starting a service runs its binary (a .NET exe) under mono-service, its output going to
 *    <name>.out; stopping it sends SIGTERM, as mono-service expects;
 *  - there is no window and no message, so PeekMessageW finds none;
 *  - power requests (ExitWindowsEx, SetSuspendState) are appended to the file "power" and are
 *    not acted on. They need the shut-down privilege enabled first, as on Windows.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>
#include <sys/file.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include "win32_api.h"

#define HDR_SIZE 4096
enum { H_EVENT = 1, H_MAPPING, H_PROCESS, H_SCM, H_SERVICE, H_TOKEN };

typedef struct
{
	int32_t kind, refs, manual;
	volatile int32_t signaled;
	int64_t size;
} ObjHdr;

typedef struct
{
	int type;
	int fd;
	ObjHdr *hdr;                  /* shared header (events and mappings) */
	size_t maplen;
	char path[512];               /* object file, or the service name */
	pid_t pid;
} Handle;

static __thread DWORD g_LastError;
static int g_ShutdownPrivilege;
static const uint8_t SD_MAGIC[4] = { 'S', 'D', '1', 0 };

static BOOL fail(DWORD err) { g_LastError = err; return 0; }
EXPORT DWORD GetLastError(void) { return g_LastError; }
EXPORT DWORD GetCurrentProcessId(void) { return (DWORD)getpid(); }
EXPORT HANDLE GetCurrentProcess(void) { return INVALID_HANDLE_VALUE; }

static const char *stub_dir(void)
{
	static char dir[400];
	const char *d = getenv("WIN32STUB_DIR");
	snprintf(dir, sizeof dir, "%s", d && *d ? d : "/tmp/win32stub");
	if (mkdir(dir, 01777) == 0 && !(d && *d))
		chmod(dir, 01777);
	return dir;
}

static void to_utf8(const WCHAR *w, char *out, size_t n)
{
	size_t j = 0;
	for (; w && *w && j + 4 < n; w++)
	{
		unsigned c = *w;
		if (c < 0x80) out[j++] = (char)c;
		else if (c < 0x800) { out[j++] = 0xC0 | (c >> 6); out[j++] = 0x80 | (c & 0x3F); }
		else { out[j++] = 0xE0 | (c >> 12); out[j++] = 0x80 | ((c >> 6) & 0x3F); out[j++] = 0x80 | (c & 0x3F); }
	}
	out[j] = 0;
}

static void obj_path(const WCHAR *name, char *path, size_t n)
{
	char u[256];
	to_utf8(name, u, sizeof u);
	for (char *p = u; *p; p++)
		if (*p == '/' || *p == '\\' || *p == ' ')
			*p = '_';
	snprintf(path, n, "%s/obj-%s", stub_dir(), u);
}

static Handle *new_handle(int type)
{
	Handle *h = calloc(1, sizeof(Handle));
	h->type = type;
	h->fd = -1;
	return h;
}

static int sd_world(SECURITY_ATTRIBUTES *sa)
{
	return sa && sa->lpSecurityDescriptor && memcmp(sa->lpSecurityDescriptor, SD_MAGIC, 4) == 0
		&& ((uint8_t *)sa->lpSecurityDescriptor)[4];
}

/* Opens (create: or creates) the named object of this kind, counting its handle. */
static Handle *obj_open(const WCHAR *name, int kind, int create, int world, int manual, int initial, int64_t size)
{
	char path[512];
	obj_path(name, path, sizeof path);
	for (;;)
	{
		int fd = open(path, O_RDWR | O_CLOEXEC | (create ? O_CREAT : 0), world ? 0666 : 0600);
		if (fd < 0)
		{
			fail(errno == ENOENT ? ERROR_FILE_NOT_FOUND : ERROR_ACCESS_DENIED);
			return NULL;
		}
		if (world)
			fchmod(fd, 0666);
		flock(fd, LOCK_EX);
		struct stat a, b;
		fstat(fd, &a);
		if (stat(path, &b) != 0 || a.st_ino != b.st_ino)
		{
			close(fd);        /* removed by its last closer meanwhile: again */
			continue;
		}
		int fresh = a.st_size < HDR_SIZE;
		if (fresh && ftruncate(fd, HDR_SIZE + size) != 0)
		{
			close(fd);
			fail(ERROR_ACCESS_DENIED);
			return NULL;
		}
		size_t len = fresh ? (size_t)(HDR_SIZE + size) : (size_t)a.st_size;
		ObjHdr *hdr = mmap(NULL, len, PROT_READ | PROT_WRITE, MAP_SHARED, fd, 0);
		if (!fresh && hdr->kind != kind)
		{
			munmap(hdr, len);
			flock(fd, LOCK_UN);
			close(fd);
			fail(ERROR_INVALID_HANDLE);
			return NULL;
		}
		if (fresh)
		{
			hdr->kind = kind;
			hdr->manual = manual;
			hdr->signaled = initial;
			hdr->size = size;
		}
		hdr->refs++;
		flock(fd, LOCK_UN);
		Handle *h = new_handle(kind);
		h->fd = fd;
		h->hdr = hdr;
		h->maplen = len;
		snprintf(h->path, sizeof h->path, "%s", path);
		g_LastError = fresh ? 0 : ERROR_ALREADY_EXISTS;
		return h;
	}
}

EXPORT HANDLE CreateEventW(SECURITY_ATTRIBUTES *sa, BOOL manualReset, BOOL initialState, const WCHAR *name)
{
	if (!name)
	{
		fail(ERROR_INVALID_PARAMETER);
		return NULL;
	}
	return obj_open(name, H_EVENT, 1, sd_world(sa), manualReset, initialState, 0);
}

EXPORT HANDLE OpenEventW(DWORD access, BOOL inherit, const WCHAR *name)
{
	Handle *h = obj_open(name, H_EVENT, 0, 0, 0, 0, 0);
	if (h)
		g_LastError = 0;
	return h;
}

EXPORT BOOL SetEvent(HANDLE p)
{
	Handle *h = p;
	if (!h || h->type != H_EVENT)
		return fail(ERROR_INVALID_HANDLE);
	__atomic_store_n(&h->hdr->signaled, 1, __ATOMIC_SEQ_CST);
	return 1;
}

EXPORT BOOL ResetEvent(HANDLE p)
{
	Handle *h = p;
	if (!h || h->type != H_EVENT)
		return fail(ERROR_INVALID_HANDLE);
	__atomic_store_n(&h->hdr->signaled, 0, __ATOMIC_SEQ_CST);
	return 1;
}

static int process_gone(pid_t pid)
{
	char path[64], buf[256];
	snprintf(path, sizeof path, "/proc/%d/stat", (int)pid);
	FILE *f = fopen(path, "r");
	if (!f)
		return 1;
	size_t n = fread(buf, 1, sizeof buf - 1, f);
	fclose(f);
	buf[n] = 0;
	char *s = strrchr(buf, ')');
	return !s || s[2] == 'Z' || s[2] == 'X';
}

/* 1 when the object is signalled; an auto-reset event is reset by the wait that sees it. */
static int take_signal(Handle *h)
{
	if (h->type == H_PROCESS)
		return process_gone(h->pid);
	if (h->hdr->manual)
		return __atomic_load_n(&h->hdr->signaled, __ATOMIC_SEQ_CST);
	int one = 1;
	return __atomic_compare_exchange_n(&h->hdr->signaled, &one, 0, 0, __ATOMIC_SEQ_CST, __ATOMIC_SEQ_CST);
}

/* Waits for any one of the objects (waitAll is not served). */
EXPORT DWORD WaitForMultipleObjects(DWORD n, HANDLE *hs, BOOL waitAll, DWORD ms)
{
	struct timespec t0, now, pause = { 0, 2000000 };
	clock_gettime(CLOCK_MONOTONIC, &t0);
	for (DWORD i = 0; i < n; i++)
	{
		Handle *h = hs[i];
		if (!h || (h->type != H_EVENT && h->type != H_PROCESS))
		{
			g_LastError = ERROR_INVALID_HANDLE;
			return WAIT_FAILED;
		}
	}
	for (;;)
	{
		for (DWORD i = 0; i < n; i++)
			if (take_signal(hs[i]))
				return WAIT_OBJECT_0 + i;
		clock_gettime(CLOCK_MONOTONIC, &now);
		long long spent = (now.tv_sec - t0.tv_sec) * 1000LL + (now.tv_nsec - t0.tv_nsec) / 1000000;
		if (ms != INFINITE && spent >= ms)
			return WAIT_TIMEOUT;
		nanosleep(&pause, NULL);
	}
}

EXPORT DWORD WaitForSingleObject(HANDLE h, DWORD ms)
{
	return WaitForMultipleObjects(1, &h, 0, ms);
}

EXPORT HANDLE OpenProcess(DWORD access, BOOL inherit, DWORD pid)
{
	if (pid == 0 || (kill((pid_t)pid, 0) != 0 && errno == ESRCH))
	{
		fail(ERROR_INVALID_PARAMETER);
		return NULL;
	}
	Handle *h = new_handle(H_PROCESS);
	h->pid = (pid_t)pid;
	return h;
}

EXPORT HANDLE CreateFileMappingW(HANDLE file, SECURITY_ATTRIBUTES *sa, DWORD protect, DWORD sizeHigh, DWORD sizeLow, const WCHAR *name)
{
	if (file != INVALID_HANDLE_VALUE || !name)
	{
		fail(ERROR_INVALID_PARAMETER);  /* only named mappings of memory */
		return NULL;
	}
	return obj_open(name, H_MAPPING, 1, sd_world(sa), 0, 0, ((int64_t)sizeHigh << 32) | sizeLow);
}

EXPORT void *MapViewOfFile(HANDLE p, DWORD access, DWORD offHigh, DWORD offLow, uint64_t size)
{
	Handle *h = p;
	if (!h || h->type != H_MAPPING)
	{
		fail(ERROR_INVALID_HANDLE);
		return NULL;
	}
	/* The header page stays mapped before the view: the view is the rest of the object's map. */
	void *m = mmap(NULL, h->maplen, PROT_READ | PROT_WRITE, MAP_SHARED, h->fd, 0);
	if (m == MAP_FAILED)
	{
		fail(ERROR_ACCESS_DENIED);
		return NULL;
	}
	return (char *)m + HDR_SIZE + (((uint64_t)offHigh << 32) | offLow);
}

EXPORT BOOL UnmapViewOfFile(void *view)
{
	/* The view's length is not kept; the header page before it tells it. */
	char *base = (char *)((uintptr_t)view & ~(uintptr_t)(HDR_SIZE - 1)) - HDR_SIZE;
	ObjHdr *hdr = (ObjHdr *)base;
	return munmap(base, HDR_SIZE + hdr->size) == 0 ? 1 : fail(ERROR_INVALID_PARAMETER);
}

EXPORT BOOL CloseHandle(HANDLE p)
{
	Handle *h = p;
	if (!h || h == INVALID_HANDLE_VALUE)
		return fail(ERROR_INVALID_HANDLE);
	if (h->hdr)
	{
		flock(h->fd, LOCK_EX);
		if (--h->hdr->refs <= 0)
			unlink(h->path);
		flock(h->fd, LOCK_UN);
		munmap(h->hdr, h->maplen);
		close(h->fd);
	}
	free(h);
	return 1;
}

EXPORT void *LocalAlloc(DWORD flags, uint64_t size) { return calloc(1, size); }
EXPORT void *LocalFree(void *p) { free(p); return NULL; }

/* A security descriptor: only "a null DACL" (access for all) is told apart from the default. */
EXPORT BOOL InitializeSecurityDescriptor(void *sd, DWORD revision)
{
	memcpy(sd, SD_MAGIC, 4);
	((uint8_t *)sd)[4] = 0;
	return 1;
}

EXPORT BOOL SetSecurityDescriptorDacl(void *sd, BOOL present, void *acl, BOOL defaulted)
{
	if (memcmp(sd, SD_MAGIC, 4) != 0)
		return fail(ERROR_INVALID_PARAMETER);
	((uint8_t *)sd)[4] = present && !acl;
	return 1;
}

/* The message queue: this host has no windows, so there is never a message. */
EXPORT BOOL PeekMessageW(void *msg, void *hwnd, DWORD min, DWORD max, DWORD remove) { return 0; }
EXPORT BOOL TranslateMessage(void *msg) { return 0; }
EXPORT int64_t DispatchMessageW(void *msg) { return 0; }

/* ---- service table ---- */

typedef struct { char name[128], display[256], binary[512]; int pid; } Svc;

static FILE *table_lock(int *fd)
{
	char path[512];
	snprintf(path, sizeof path, "%s/services", stub_dir());
	*fd = open(path, O_RDWR | O_CREAT | O_CLOEXEC, 0644);
	if (*fd < 0)
		return NULL;
	flock(*fd, LOCK_EX);
	return fdopen(dup(*fd), "r+");
}

static int table_read(FILE *f, Svc *list, int max)
{
	char line[1100];
	int n = 0;
	rewind(f);
	while (n < max && fgets(line, sizeof line, f))
	{
		Svc *s = &list[n];
		memset(s, 0, sizeof *s);
		if (sscanf(line, "%127[^|]|%255[^|]|%511[^|]|%d", s->name, s->display, s->binary, &s->pid) >= 3)
			n++;
	}
	return n;
}

static void table_write(FILE *f, int fd, Svc *list, int n)
{
	rewind(f);
	if (ftruncate(fd, 0) != 0)
		return;
	for (int i = 0; i < n; i++)
		fprintf(f, "%s|%s|%s|%d\n", list[i].name, list[i].display, list[i].binary, list[i].pid);
	fflush(f);
}

static void table_unlock(FILE *f, int fd)
{
	if (f)
		fclose(f);
	flock(fd, LOCK_UN);
	close(fd);
}

static int table_find(Svc *list, int n, const char *name)
{
	for (int i = 0; i < n; i++)
		if (strcasecmp(list[i].name, name) == 0)
			return i;
	return -1;
}

EXPORT HANDLE OpenSCManagerW(const WCHAR *machine, const WCHAR *db, DWORD access)
{
	char path[512];
	snprintf(path, sizeof path, "%s/services", stub_dir());
	int fd = open(path, O_RDWR | O_CREAT | O_CLOEXEC, 0644);
	if (fd < 0)
	{
		fail(ERROR_ACCESS_DENIED);
		return NULL;
	}
	close(fd);
	return new_handle(H_SCM);
}

EXPORT BOOL CloseServiceHandle(HANDLE p)
{
	free(p);
	return 1;
}

static Handle *service_handle(const char *name)
{
	Handle *h = new_handle(H_SERVICE);
	snprintf(h->path, sizeof h->path, "%s", name);
	return h;
}

EXPORT HANDLE CreateServiceW(HANDLE scm, const WCHAR *name, const WCHAR *display, DWORD access, DWORD type,
	DWORD start, DWORD errorControl, const WCHAR *binary, const WCHAR *group, DWORD *tag,
	const WCHAR *deps, const WCHAR *account, const WCHAR *password)
{
	Svc list[64];
	int fd;
	FILE *f = table_lock(&fd);
	if (!f)
	{
		fail(ERROR_ACCESS_DENIED);
		return NULL;
	}
	int n = table_read(f, list, 63);
	Svc s = { { 0 } };
	to_utf8(name, s.name, sizeof s.name);
	to_utf8(display ? display : name, s.display, sizeof s.display);
	to_utf8(binary, s.binary, sizeof s.binary);
	Handle *h = NULL;
	if (table_find(list, n, s.name) >= 0)
		fail(ERROR_SERVICE_EXISTS);
	else
	{
		list[n++] = s;
		table_write(f, fd, list, n);
		h = service_handle(s.name);
	}
	table_unlock(f, fd);
	return h;
}

EXPORT HANDLE OpenServiceW(HANDLE scm, const WCHAR *name, DWORD access)
{
	Svc list[64];
	int fd;
	char u[128];
	to_utf8(name, u, sizeof u);
	FILE *f = table_lock(&fd);
	int found = f && table_find(list, table_read(f, list, 64), u) >= 0;
	table_unlock(f, fd);
	if (!found)
	{
		fail(ERROR_SERVICE_DOES_NOT_EXIST);
		return NULL;
	}
	return service_handle(u);
}

/* Runs the service's binary under mono-service, in the binary's folder. */
EXPORT BOOL StartServiceW(HANDLE p, DWORD argc, const WCHAR **argv)
{
	Handle *h = p;
	Svc list[64];
	int fd;
	FILE *f = table_lock(&fd);
	int n = f ? table_read(f, list, 64) : 0;
	int i = table_find(list, n, h->path);
	BOOL ok = 0;
	if (i < 0)
		fail(ERROR_SERVICE_DOES_NOT_EXIST);
	else if (list[i].pid > 0 && !process_gone(list[i].pid))
		fail(ERROR_SERVICE_ALREADY_RUNNING);
	else
	{
		char lock[600], dir[600], out[600], *slash;
		snprintf(lock, sizeof lock, "-l:%s/%s.lock", stub_dir(), list[i].name);
		snprintf(out, sizeof out, "%s/%s.out", stub_dir(), list[i].name);
		snprintf(dir, sizeof dir, "-d:%s", list[i].binary);
		if ((slash = strrchr(dir, '/')) != NULL)
			*slash = 0;
		pid_t pid = fork();
		if (pid == 0)
		{
			setsid();
			int o = open(out, O_WRONLY | O_CREAT | O_APPEND, 0644), z = open("/dev/null", O_RDONLY);
			dup2(z, 0);
			dup2(o, 1);
			dup2(o, 2);
			execlp("mono-service", "mono-service", "--no-daemon", lock, dir, list[i].binary, (char *)NULL);
			_exit(127);
		}
		if (pid > 0)
		{
			list[i].pid = pid;
			table_write(f, fd, list, n);
			ok = 1;
		}
		else
			fail(ERROR_ACCESS_DENIED);
	}
	table_unlock(f, fd);
	return ok;
}

#define SERVICE_CONTROL_STOP 1
#define SERVICE_STOPPED 1
#define SERVICE_STOP_PENDING 3

EXPORT BOOL ControlService(HANDLE p, DWORD control, SERVICE_STATUS *status)
{
	Handle *h = p;
	Svc list[64];
	int fd;
	FILE *f = table_lock(&fd);
	int n = f ? table_read(f, list, 64) : 0;
	int i = table_find(list, n, h->path);
	BOOL ok = 0;
	if (i < 0)
		fail(ERROR_SERVICE_DOES_NOT_EXIST);
	else if (control != SERVICE_CONTROL_STOP)
		fail(ERROR_INVALID_PARAMETER);
	else if (list[i].pid <= 0 || process_gone(list[i].pid))
		fail(ERROR_SERVICE_NOT_ACTIVE);
	else
	{
		ok = kill(list[i].pid, SIGTERM) == 0;
		if (status)
		{
			memset(status, 0, sizeof *status);
			status->dwServiceType = 0x10;
			status->dwCurrentState = ok ? SERVICE_STOP_PENDING : SERVICE_STOPPED;
		}
	}
	table_unlock(f, fd);
	return ok;
}

EXPORT BOOL DeleteService(HANDLE p)
{
	Handle *h = p;
	Svc list[64];
	int fd;
	FILE *f = table_lock(&fd);
	int n = f ? table_read(f, list, 64) : 0;
	int i = table_find(list, n, h->path);
	if (i >= 0)
	{
		memmove(&list[i], &list[i + 1], (n - i - 1) * sizeof(Svc));
		table_write(f, fd, list, n - 1);
	}
	table_unlock(f, fd);
	return i >= 0 ? 1 : fail(ERROR_SERVICE_DOES_NOT_EXIST);
}

/* ---- privileges and power ---- */

#define SE_SHUTDOWN_LUID 19
#define SE_PRIVILEGE_ENABLED 2

EXPORT BOOL OpenProcessToken(HANDLE process, DWORD access, HANDLE *token)
{
	*token = new_handle(H_TOKEN);
	return 1;
}

EXPORT BOOL LookupPrivilegeValueW(const WCHAR *system, const WCHAR *name, LUID *luid)
{
	char u[64];
	to_utf8(name, u, sizeof u);
	if (strcmp(u, "SeShutdownPrivilege") != 0)
		return fail(1313);  /* ERROR_NO_SUCH_PRIVILEGE */
	luid->LowPart = SE_SHUTDOWN_LUID;
	luid->HighPart = 0;
	return 1;
}

EXPORT BOOL AdjustTokenPrivileges(HANDLE token, BOOL disableAll, TOKEN_PRIVILEGES *p, DWORD len, TOKEN_PRIVILEGES *prev, DWORD *retLen)
{
	if (!token || ((Handle *)token)->type != H_TOKEN)
		return fail(ERROR_INVALID_HANDLE);
	if (disableAll)
		g_ShutdownPrivilege = 0;
	else if (p && p->PrivilegeCount > 0 && p->Luid.LowPart == SE_SHUTDOWN_LUID)
		g_ShutdownPrivilege = (p->Attributes & SE_PRIVILEGE_ENABLED) != 0;
	g_LastError = 0;
	return 1;
}

static BOOL power_request(const char *what, DWORD flags)
{
	if (!g_ShutdownPrivilege)
		return fail(ERROR_PRIVILEGE_NOT_HELD);
	char path[512], when[32];
	snprintf(path, sizeof path, "%s/power", stub_dir());
	FILE *f = fopen(path, "a");
	if (!f)
		return fail(ERROR_ACCESS_DENIED);
	time_t t = time(NULL);
	strftime(when, sizeof when, "%Y-%m-%d %H:%M:%S", gmtime(&t));
	fprintf(f, "%s pid=%d %s flags=0x%x\n", when, (int)getpid(), what, flags);
	fclose(f);
	return 1;
}

#define EWX_SHUTDOWN 1
#define EWX_REBOOT 2
#define EWX_POWEROFF 8

EXPORT BOOL ExitWindowsEx(DWORD flags, DWORD reason)
{
	const char *what = (flags & EWX_POWEROFF) ? "poweroff" : (flags & EWX_REBOOT) ? "reboot"
		: (flags & EWX_SHUTDOWN) ? "shutdown" : "logoff";
	return power_request(what, flags);
}

EXPORT uint8_t SetSuspendState(uint8_t hibernate, uint8_t force, uint8_t disableWakeEvent)
{
	return (uint8_t)power_request(hibernate ? "hibernate" : "standby", force);
}
