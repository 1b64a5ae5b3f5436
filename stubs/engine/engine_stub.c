/*
 * engine_stub.c - a stand-in for the native tuner engine (easlarioplaengine.dll), which is a
 * device and its driver, not part of this program. This is NOT the real engine: it tunes nothing
 * and records no video. Built as libeaslarioplaengine.so and placed beside the assemblies, where
 * Mono finds it under the import's name. It serves only the calls of engine_api.h:
 *  - one virtual satellite tuner (device 0x80010000, DllNameID "VirtualSat") plus network sources
 *    (any channel whose device ID has bit 31 clear);
 *  - setting a channel opens a graph (ids 1, 2, ...; 0 means the current graph); a tuner channel
 *    needs the started tuner, and a new main channel closes the previous main graph; a direct link
 *    (SetDirectUrlUseCustomTuningData) for a channel already open in a graph (same device,
 *    transponder and SID) gives that graph the new address and opens none;
 *  - a recording writes a text file (making the folders its name holds): first the tuning it was given (device, DiSEqC chain, dish
 *    position, LNB) and the address its graph plays, then the channel's name, one line a second,
 *    and a line with the new address when its graph gets one, until its end time; it then closes
 *    the file and raises the record-status callback (after-record) with the scheduler's action. A
 *    recording stopped before its end raises it with no action. There are no threads: the time is checked on the calls the service
 *    makes each second (Device_GetSignalState, Record_GetStatus, Record_IsRecording);
 *  - it holds no licence key and counts as unregistered; none of these calls asks for the
 *    licence state.
 */
#include <stddef.h>
#include <stdio.h>
#include <string.h>
#include <time.h>
#include <sys/stat.h>
#include <sys/statvfs.h>
#include "engine_api.h"

#define MAX_GRAPHS 8
#define MAX_RECORDS 8
#define TICKS_PER_SECOND 10000000LL
#define TICKS_AT_UNIX_EPOCH 621355968000000000LL
#define TUNER_DEVID 0x80010000u
#define TUNER_TYPE_DVB_S 2
#define NET_STATUS_PLAYING 7
#define SET_DIRECT_URL_MODE 9         /* ESetChildChannelMode.SetDirectUrlUseCustomTuningData */

typedef struct
{
	int64_t id;                   /* 0: free slot */
	TChannel channel;
	int32_t mode;                 /* BaseEngine.ESetChildChannelMode */
	TProviderParams tuning;       /* the source it was tuned through; zero when none was given */
} Graph;

typedef struct
{
	int64_t id;                   /* 0: free slot */
	int64_t graph;
	int64_t utcStart;
	int64_t utcEnd;
	int64_t lastLine;             /* time of the last line written */
	int32_t finishAction;
	FILE *file;
	char path[1024];
	char caption[CHANNEL_CAPTION_LEN * 3 + 1];
} Record;

static struct
{
	uint8_t preinitialized;
	uint8_t started;
	uint8_t tunerStarted;
	char recordDir[1024];
	CFromEngineBackApi *backApi;
	Graph graphs[MAX_GRAPHS];
	Record records[MAX_RECORDS];
	int64_t currentGraph;
	int64_t lastGraphId;
	int64_t lastRecordId;
	int64_t traffic;
} g;

static int64_t NowTicks(void)
{
	struct timespec ts;
	clock_gettime(CLOCK_REALTIME, &ts);
	return TICKS_AT_UNIX_EPOCH + ts.tv_sec * TICKS_PER_SECOND + ts.tv_nsec / 100;
}

/* UTF-16 to UTF-8, at most size - 1 bytes. */
static void ToUtf8(const char16_t *s, int len, char *out, int size)
{
	int n = 0;
	for (int i = 0; i < len && s[i] != 0; i++)
	{
		uint32_t c = s[i];
		if (c >= 0xD800 && c < 0xDC00 && i + 1 < len && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
		{
			c = 0x10000 + ((c - 0xD800) << 10) + (s[i + 1] - 0xDC00);
			i++;
		}
		char b[4];
		int k;
		if (c < 0x80) { b[0] = (char)c; k = 1; }
		else if (c < 0x800) { b[0] = (char)(0xC0 | (c >> 6)); b[1] = (char)(0x80 | (c & 0x3F)); k = 2; }
		else if (c < 0x10000) { b[0] = (char)(0xE0 | (c >> 12)); b[1] = (char)(0x80 | ((c >> 6) & 0x3F)); b[2] = (char)(0x80 | (c & 0x3F)); k = 3; }
		else { b[0] = (char)(0xF0 | (c >> 18)); b[1] = (char)(0x80 | ((c >> 12) & 0x3F)); b[2] = (char)(0x80 | ((c >> 6) & 0x3F)); b[3] = (char)(0x80 | (c & 0x3F)); k = 4; }
		if (n + k > size - 1)
			break;
		memcpy(out + n, b, k);
		n += k;
	}
	out[n] = 0;
}

/* UTF-8 (here ASCII paths and text) to UTF-16, at most len - 1 units. */
static void ToUtf16(const char *s, char16_t *out, int len)
{
	int n = 0;
	const unsigned char *p = (const unsigned char *)s;
	while (*p && n < len - 1)
	{
		uint32_t c = *p++;
		if (c >= 0xC0)
		{
			int k = (c >= 0xF0) ? 3 : (c >= 0xE0) ? 2 : 1;
			c &= (c >= 0xF0) ? 0x07 : (c >= 0xE0) ? 0x0F : 0x1F;
			for (; k > 0 && (*p & 0xC0) == 0x80; k--)
				c = (c << 6) | (*p++ & 0x3F);
		}
		if (c >= 0x10000)
		{
			if (n + 2 > len - 1)
				break;
			out[n++] = (char16_t)(0xD800 + ((c - 0x10000) >> 10));
			out[n++] = (char16_t)(0xDC00 + ((c - 0x10000) & 0x3FF));
		}
		else
			out[n++] = (char16_t)c;
	}
	out[n] = 0;
}

static uint32_t ChannelDevID(const TChannel *ch)
{
	uint32_t v;
	memcpy(&v, ch->data + CHANNEL_OFS_DEVID, sizeof(v));
	return v;
}

/* The same channel, as the service's ChannelID compares them: device, transponder and SID. */
static int SameChannel(const TChannel *a, const TChannel *b)
{
	return memcmp(a->data + CHANNEL_OFS_DEVID, b->data + CHANNEL_OFS_DEVID, 4) == 0
		&& memcmp(a->data + CHANNEL_OFS_TRANSPONDER, b->data + CHANNEL_OFS_TRANSPONDER, 8) == 0
		&& memcmp(a->data + CHANNEL_OFS_SID, b->data + CHANNEL_OFS_SID, 2) == 0;
}

static Graph *FindGraph(int64_t id)
{
	if (id == 0)
		id = g.currentGraph;
	for (int i = 0; i < MAX_GRAPHS; i++)
		if (id != 0 && g.graphs[i].id == id)
			return &g.graphs[i];
	return NULL;
}

static void WriteLine(Record *r, int64_t t)
{
	time_t sec = (time_t)((t - TICKS_AT_UNIX_EPOCH) / TICKS_PER_SECOND);
	struct tm tm;
	char stamp[32];
	gmtime_r(&sec, &tm);
	strftime(stamp, sizeof(stamp), "%Y-%m-%dT%H:%M:%SZ", &tm);
	fprintf(r->file, "%s %s\n", stamp, r->caption);
	fflush(r->file);
	r->lastLine = t;
}

/* Ends a recording: the file is closed and the slot freed before the callback, which may call in.
 * Only a recording that reached its end time hands back the scheduler's action. */
static void FinishRecord(Record *r, int reachedEnd)
{
	int64_t graph = r->graph, id = r->id;
	int32_t action = reachedEnd ? r->finishAction : 0;
	fclose(r->file);
	memset(r, 0, sizeof(*r));
	if (g.backApi != NULL && g.backApi->recordStatusUpdate != NULL)
		g.backApi->recordStatusUpdate(g.backApi, graph, id, AfterRecordUpdate, action);
}

/* Catches each recording up to now: one line per whole second, then the end. */
static void PollRecords(void)
{
	int64_t now = NowTicks();
	for (int i = 0; i < MAX_RECORDS; i++)
	{
		Record *r = &g.records[i];
		if (r->id == 0)
			continue;
		while (r->lastLine + TICKS_PER_SECOND <= now && r->lastLine + TICKS_PER_SECOND < r->utcEnd)
			WriteLine(r, r->lastLine + TICKS_PER_SECOND);
		if (now >= r->utcEnd)
			FinishRecord(r, 1);
	}
}

static void CloseGraph(Graph *gr)
{
	for (int i = 0; i < MAX_RECORDS; i++)
		if (g.records[i].id != 0 && g.records[i].graph == gr->id)
			FinishRecord(&g.records[i], 0);
	if (g.currentGraph == gr->id)
		g.currentGraph = 0;
	gr->id = 0;
}

EXPORT uint8_t Engine_Preinitialization(TPreinitializationParams *p)
{
	char path[1024];
	ToUtf8(p->configPath, 260, path, sizeof(path));
	size_t n = strlen(path);
	/* The recordings go to the Record folder of the config folder. */
	snprintf(g.recordDir, sizeof(g.recordDir), "%s%sRecord", path, (n > 0 && (path[n - 1] == '/' || path[n - 1] == '\\')) ? "" : "/");
	g.preinitialized = 1;
	return 1;
}

EXPORT uint8_t Engine_Start2(TStartParams *p)
{
	if (!g.preinitialized)
		return 0;
	g.backApi = p->backApi;
	g.started = 1;
	return 1;
}

EXPORT uint8_t Engine_Stop(void)
{
	for (int i = 0; i < MAX_GRAPHS; i++)
		if (g.graphs[i].id != 0)
			CloseGraph(&g.graphs[i]);
	g.started = 0;
	g.tunerStarted = 0;
	return 1;
}

EXPORT uint8_t Engine_Finalization(void)
{
	g.backApi = NULL;
	g.preinitialized = 0;
	return 1;
}

EXPORT uint8_t Engine_StartDevices(TDeviceDllNameID *list, int32_t count)
{
	for (int i = 0; i < count; i++)
	{
		char name[256];
		ToUtf8(list[i].dllNameID, 64, name, sizeof(name));
		if (strcmp(name, "VirtualSat") == 0 && list[i].subID == 0)
			g.tunerStarted = 1;
	}
	return 1;
}

EXPORT int64_t Engine_SetChannel(TSetChannelParams *p)
{
	if (!g.started)
		return 0;
	if (p->channel == NULL)
	{
		/* No channel: the current graph stops, unless it records. */
		Graph *cur = FindGraph(0);
		if (cur != NULL && Record_IsRecording(cur->id) == 0)
			CloseGraph(cur);
		return 0;
	}
	/* A tuner channel needs the started tuner; a network source (bit 31 clear) needs none. */
	uint32_t dev = ChannelDevID(p->channel);
	if ((dev & 0x80000000u) != 0 && (dev != TUNER_DEVID || !g.tunerStarted))
		return 0;
	/* A direct link for a channel already open goes to its graph; its recordings note it. */
	if (p->mode == SET_DIRECT_URL_MODE)
		for (int i = 0; i < MAX_GRAPHS; i++)
			if (g.graphs[i].id != 0 && SameChannel(&g.graphs[i].channel, p->channel))
			{
				memcpy(g.graphs[i].channel.data + CHANNEL_OFS_URL, p->channel->data + CHANNEL_OFS_URL, CHANNEL_URL_LEN);
				for (int k = 0; k < MAX_RECORDS; k++)
					if (g.records[k].id != 0 && g.records[k].graph == g.graphs[i].id)
					{
						fprintf(g.records[k].file, "address=%.1024s\n", (const char *)(g.graphs[i].channel.data + CHANNEL_OFS_URL));
						fflush(g.records[k].file);
					}
				return g.graphs[i].id;
			}
	/* A new main channel takes the place of the previous main graph. */
	Graph *cur = FindGraph(0);
	if (cur != NULL && (p->mode == 0 || p->mode == 100) && (cur->mode == 0 || cur->mode == 100))
		CloseGraph(cur);
	for (int i = 0; i < MAX_GRAPHS; i++)
	{
		if (g.graphs[i].id == 0)
		{
			g.graphs[i].id = ++g.lastGraphId;
			g.graphs[i].channel = *p->channel;
			g.graphs[i].mode = p->mode;
			memset(&g.graphs[i].tuning, 0, sizeof(g.graphs[i].tuning));
			for (int k = 0; k < p->providersCount; k++)
				if (p->providers[k].deviceId.devId == dev)
					g.graphs[i].tuning = p->providers[k];
			g.currentGraph = g.graphs[i].id;
			return g.graphs[i].id;
		}
	}
	return 0;
}

EXPORT TChannel *Engine_GetCurrentChannel(int64_t graph)
{
	Graph *gr = FindGraph(graph);
	return gr != NULL ? &gr->channel : NULL;
}

EXPORT uint8_t Engine_GetSubChannels(TDeviceID2 *dev, SSubChannelUrlCollecttion *s)
{
	/* Its sources have no sub-channels. */
	return 0;
}

EXPORT uint8_t Engine_GetOptions(TOptions2 *o)
{
	/* No proxy. */
	memset(o, 0, sizeof(*o));
	return 1;
}

EXPORT uint8_t VideoWindow_EnumGraphs(TEnumGraphDesctiptions *e)
{
	e->count = 0;
	for (int i = 0; i < MAX_GRAPHS && e->count < e->listSize; i++)
	{
		Graph *gr = &g.graphs[i];
		if (gr->id == 0)
			continue;
		TGraphDescription *d = &e->list[e->count++];
		d->graph = gr->id;
		memcpy(&d->channelTransponderID, gr->channel.data + CHANNEL_OFS_TRANSPONDER, sizeof(d->channelTransponderID));
		d->channelDevID = ChannelDevID(&gr->channel);
		memcpy(&d->channelSID, gr->channel.data + CHANNEL_OFS_SID, sizeof(d->channelSID));
	}
	e->currentGraph = g.currentGraph;
	memset(&e->mainDisplay, 0, sizeof(e->mainDisplay));
	e->maxGraphsCount = MAX_GRAPHS;
	return 1;
}

EXPORT uint8_t VideoWindow_CloseGraph(int64_t graph)
{
	if (graph == -2)
	{
		for (int i = 0; i < MAX_GRAPHS; i++)
			if (g.graphs[i].id != 0)
				CloseGraph(&g.graphs[i]);
		return 1;
	}
	Graph *gr = FindGraph(graph);
	if (gr == NULL)
		return 0;
	CloseGraph(gr);
	return 1;
}

EXPORT int64_t Record_Start(SRecordStartParams *p)
{
	Graph *gr = FindGraph(p->graph);
	Record *r = NULL;
	p->result = RecordResultError;
	for (int i = 0; i < MAX_RECORDS && r == NULL; i++)
		if (g.records[i].id == 0)
			r = &g.records[i];
	if (gr == NULL || r == NULL)
		return 0;

	char name[1024];
	ToUtf8(p->fileName, 260, name, sizeof(name));
	/* A name without a folder goes to the record folder. */
	if (name[0] == '/')
		snprintf(r->path, sizeof(r->path), "%s", name);
	else
		snprintf(r->path, sizeof(r->path), "%s/%s", g.recordDir, name);
	/* The folders a name holds are made, as a recorder makes them. */
	for (char *s = strchr(r->path + 1, '/'); s != NULL; s = strchr(s + 1, '/'))
	{
		*s = '\0';
		mkdir(r->path, 0777);
		*s = '/';
	}
	r->file = fopen(r->path, "w");
	if (r->file == NULL)
		return 0;
	ToUtf8((const char16_t *)(gr->channel.data + CHANNEL_OFS_CAPTION), CHANNEL_CAPTION_LEN, r->caption, sizeof(r->caption));
	r->id = ++g.lastRecordId;
	r->graph = gr->id;
	r->utcStart = NowTicks();
	r->utcEnd = p->utcEndTime;
	r->finishAction = p->finishAction;
	TProviderParams *t = &gr->tuning;
	fprintf(r->file, "tuning device=%08X diseqc=%d:%d,%d:%d position=%d lnb=%d lof1=%d lof2=%d switch=%d power=%d address=%.1024s\n",
		ChannelDevID(&gr->channel), t->diseqDevices[0].type, t->diseqDevices[0].portOrPosition,
		t->diseqDevices[1].type, t->diseqDevices[1].portOrPosition, t->angularPositionX10,
		t->lnbType, t->lof1, t->lof2, t->lnbSwitch, t->power, (const char *)(gr->channel.data + CHANNEL_OFS_URL));
	WriteLine(r, r->utcStart);
	p->result = RecordResultOk;
	return r->id;
}

EXPORT uint8_t Record_Stop(int64_t graph, int64_t record)
{
	for (int i = 0; i < MAX_RECORDS; i++)
	{
		if (g.records[i].id != 0 && g.records[i].id == record)
		{
			FinishRecord(&g.records[i], 0);
			return 1;
		}
	}
	return 0;
}

EXPORT int64_t Record_IsRecording(int64_t graph)
{
	PollRecords();
	if (graph == 0)
		graph = g.currentGraph;
	for (int i = 0; i < MAX_RECORDS; i++)
		if (g.records[i].id != 0 && (graph == -1 || g.records[i].graph == graph))
			return g.records[i].id;
	return 0;
}

EXPORT uint8_t Record_GetStatus(TRecordStatus *s)
{
	PollRecords();
	for (int i = 0; i < MAX_RECORDS; i++)
	{
		Record *r = &g.records[i];
		if (r->id == 0 || r->id != s->record)
			continue;
		struct stat st;
		struct statvfs vfs;
		s->utcStartTime = r->utcStart;
		s->utcFinishTime = r->utcEnd;
		s->fileSize = (stat(r->path, &st) == 0) ? st.st_size : 0;
		s->freeOnDisk = (statvfs(r->path, &vfs) == 0) ? (int64_t)vfs.f_bavail * vfs.f_frsize : 0;
		s->finishCommand = r->finishAction;
		s->possibleForRename = 0;
		ToUtf16(r->path, s->fileName, 260);
		return 1;
	}
	return 0;
}

EXPORT uint8_t Record_GetCurrentDirectory(char16_t *buf, int32_t len)
{
	if (!g.preinitialized)
		return 0;
	ToUtf16(g.recordDir, buf, len);
	return 1;
}

EXPORT uint8_t Record_GetSettings(TRecordSettings *s)
{
	if (!g.preinitialized)
		return 0;
	memset(s, 0, sizeof(*s));
	ToUtf16(g.recordDir, s->directory1, 260);
	return 1;
}

EXPORT uint8_t Device_GetSignalState(TDeviceTunerState *s)
{
	PollRecords();
	uint32_t dev = s->deviceId.devId;
	/* With no device given, the device of the graph (or of the current one) is meant. */
	if (dev == 0)
	{
		Graph *gr = FindGraph(s->graph == -1 ? 0 : s->graph);
		if (gr == NULL)
			return 0;
		dev = ChannelDevID(&gr->channel);
	}
	memset(&s->levelPercent, 0, sizeof(*s) - offsetof(TDeviceTunerState, levelPercent));
	if (dev == TUNER_DEVID)
	{
		s->levelPercent = 80;
		s->levelMDecibel = -45000;
		s->levelMDecibelPresent = 1;
		s->quality = 90;
		s->signalLocked = 1;
		s->signalPresent = 1;
	}
	else if ((dev & 0x80000000u) == 0)
	{
		/* A network source: as if its stream plays. */
		g.traffic += 1000000;
		s->signalLocked = 1;
		s->signalPresent = 1;
		s->networkStatus = NET_STATUS_PLAYING;
		s->trafficCounter = g.traffic;
		s->trafficSpeedCurrent = 1000000;
		s->trafficSpeedMiddle = 1000000;
	}
	else
		return 0;
	return 1;
}

EXPORT int32_t Device_GetList(TDeviceInfo *list, uint8_t onlyStarted)
{
	if (onlyStarted && !g.tunerStarted)
		return 0;
	if (list != NULL)
	{
		memset(&list[0], 0, sizeof(list[0]));
		ToUtf16("Virtual satellite tuner", list[0].name, 64);
		ToUtf16("VirtualSat", list[0].dllNameID.dllNameID, 64);
		ToUtf16("stubs/engine", list[0].author, 64);
		list[0].version = 100;
		list[0].apiVersion = 1;
		list[0].caps = (1 << 2) | (1 << 23);      /* DiseqCommands, c22Khz */
		list[0].state = g.tunerStarted ? 3 : 0;   /* Started, None */
		list[0].id.devId = TUNER_DEVID;
		list[0].id.tunerType = TUNER_TYPE_DVB_S;
	}
	return 1;
}
