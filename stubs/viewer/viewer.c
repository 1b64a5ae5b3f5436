/*
 * viewer.c - a console stand-in for the desktop viewer, the other program that shares the tuner
 * with the recording service (NetSchedulerService). It is NOT the viewer: it shows no picture.
 * It opens the service's named objects through the Windows API stand-in (stubs/win32) as the
 * viewer would, asks for control politely or by force, prints the service's answer and each
 * record status it reads from the service's mapping, holds control for a while and hands it
 * back by ending.
 *
 *   viewer polite|force [seconds to hold control, default 5]
 *
 * Exit code: 0 control was handed over, 1 refused, 2 the service is not running, 3 no answer.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>
#include "../win32/win32_api.h"

static const WCHAR *W(const char *s)
{
	static WCHAR buf[4][128];
	static int k;
	WCHAR *w = buf[k++ & 3];
	int i = 0;
	for (; s[i] && i < 127; i++)
		w[i] = (unsigned char)s[i];
	w[i] = 0;
	return w;
}

static void print_w(const char *label, const WCHAR *w, int max)
{
	printf(" %s=\"", label);
	for (int i = 0; i < max && w[i]; i++)
	{
		unsigned c = w[i];
		if (c < 0x80) putchar(c);
		else if (c < 0x800) { putchar(0xC0 | (c >> 6)); putchar(0x80 | (c & 0x3F)); }
		else { putchar(0xE0 | (c >> 12)); putchar(0x80 | ((c >> 6) & 0x3F)); putchar(0x80 | (c & 0x3F)); }
	}
	putchar('"');
}

static void print_time(const char *label, int64_t filetime)
{
	char s[32] = "-";
	if (filetime > 0)
	{
		time_t t = (time_t)(filetime / 10000000LL - 11644473600LL);
		strftime(s, sizeof s, "%Y-%m-%d %H:%M:%S", gmtime(&t));
	}
	printf(" %s=%s", label, s);
}

static void print_status(const uint8_t *view)
{
	const SvcStatusHeader *h = (const SvcStatusHeader *)view;
	const SvcRecordStatus *r = (const SvcRecordStatus *)(view + sizeof(SvcStatusHeader));
	printf("records %d\n", h->m_Count);
	for (int i = 0; i < h->m_Count && i < SVC_MAX_STATUS; i++, r++)
	{
		printf("record id=%d", r->m_SchedulerID);
		print_w("name", r->m_Name, 256);
		print_w("channel", r->m_Channel, 256);
		print_time("start", r->m_UtcStartTime);
		printf(" duration=%llds", (long long)r->m_DurationSeconds);
		if (r->m_bRecordStatus)
		{
			printf(" status=recording");
			print_time("recstart", r->m_RecUtcStartTime);
			print_time("recend", r->m_RecUtcFinishTime);
			printf(" size=%lld finish=%d", (long long)r->m_FileSize, r->m_FinishCommand);
			print_w("file", r->m_FileName, 2460);
		}
		else
			printf(" status=none");
		putchar('\n');
	}
	fflush(stdout);
}

int main(int argc, char **argv)
{
	int force = argc > 1 && strcmp(argv[1], "force") == 0;
	int hold = argc > 2 ? atoi(argv[2]) : 5;
	setvbuf(stdout, NULL, _IOLBF, 0);

	HANDLE ask = OpenEventW(EVENT_ALL_ACCESS, 0, W(force ? SVC_FORCE_CONTROL_EVENT : SVC_TRY_CONTROL_EVENT));
	HANDLE granted = OpenEventW(EVENT_ALL_ACCESS, 0, W(SVC_CONTROL_TO_UI_EVENT));
	HANDLE refused = OpenEventW(EVENT_ALL_ACCESS, 0, W(SVC_CANCEL_CONTROL_EVENT));
	if (!ask || !granted || !refused)
	{
		printf("service not running\n");
		return 2;
	}
	HANDLE map = CreateFileMappingW(INVALID_HANDLE_VALUE, NULL, PAGE_READWRITE, 0, SVC_MAPPING_SIZE, W(SVC_STATUS_MAPPING));
	uint8_t *view = MapViewOfFile(map, FILE_MAP_ALL_ACCESS, 0, 0, SVC_MAPPING_SIZE);
	((SvcStatusHeader *)view)->m_ClientPid = GetCurrentProcessId();
	ResetEvent(granted);
	ResetEvent(refused);
	SetEvent(ask);
	printf("asked for control (%s)\n", force ? "force" : "polite");

	HANDLE answers[2] = { granted, refused };
	DWORD r = WaitForMultipleObjects(2, answers, 0, 15000);
	int code;
	if (r == WAIT_OBJECT_0)
	{
		printf("control handed over\n");
		print_status(view);
		sleep(hold);
		printf("handing control back\n");
		code = 0;
	}
	else if (r == WAIT_OBJECT_0 + 1)
	{
		printf("refused: the service is busy (its engine runs)\n");
		print_status(view);
		code = 1;
	}
	else
	{
		printf("no answer\n");
		code = 3;
	}
	UnmapViewOfFile(view);
	CloseHandle(map);
	CloseHandle(ask);
	CloseHandle(granted);
	CloseHandle(refused);
	return code;
}
