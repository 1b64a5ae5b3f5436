/*
 * engine_api.h - the calls and structures of the native tuner engine (easlarioplaengine) that the
 * managed wrapper in 002_ProgDvbEngine uses, as its stand-in (engine_stub.c) serves them.
 * Layouts match the C# structs in 002_ProgDvbEngine/src (ProgDvbEngine/NativeTypes.cs,
 * ChListFormat/ChListFormat.cs, AllLevelsApi/AllLevelsApi.cs, ProgDvbEngine/CFromEngineBackApi.cs):
 * natural alignment, strings as zero-ended UTF-16 (char16_t), bools as one byte, times as 100-ns
 * ticks from 0001-01-01 UTC (.NET DateTime.Ticks).
 */
#ifndef ENGINE_API_H
#define ENGINE_API_H

#include <stdint.h>
#include <uchar.h>

#define EXPORT __attribute__((visibility("default")))

/* A channel: the 1926-byte record of the channel list file (CrossPlatformCpp.Channel2File). */
#define CHANNEL_SIZE 1926
#define CHANNEL_OFS_SID 4             /* uint16 */
#define CHANNEL_OFS_CAPTION 18        /* char16_t[96] */
#define CHANNEL_CAPTION_LEN 96
#define CHANNEL_OFS_DEVID 863         /* uint32, BaseTypes.DeviceID */
#define CHANNEL_OFS_URL 886           /* char[1024], zero-ended UTF-8 */
#define CHANNEL_URL_LEN 1024
#define CHANNEL_OFS_TRANSPONDER 1910  /* uint64 */

typedef struct { uint8_t data[CHANNEL_SIZE]; } TChannel;

typedef struct { uint32_t devId; int32_t tunerType; } TDeviceID2;

typedef struct { int32_t left, top, right, bottom; } tagRECT;

typedef struct
{
	int32_t structSize;
	uint8_t noGraphMode;
	uint8_t checkLastGoodExit;
	int32_t logLevel;
	char16_t configFileName[260];
	char16_t configPath[260];
	char16_t logsPath[260];
} TPreinitializationParams;

typedef struct CFromEngineBackApi CFromEngineBackApi;

/* The engine's callbacks; each takes the table itself first. Only the record one is called here. */
struct CFromEngineBackApi
{
	void *afterChannelChange;
	void *filePlaybackFinish;
	void *afterChannelChangeWithChannel;
	void *afterChangeCurrentGraph;
	void *afterRenderInit;
	void *updateMuteAndVolume;
	void *sendRemoteControlKey;
	void *networkStatusChanged;
	void *updateSubChannelsUrls;
	void *afterScanTransponder;
	void *timeShiftOverfill;
	void *updateDynamicUrl;
	void *requestDownloadClip;
	void (*recordStatusUpdate)(CFromEngineBackApi *self, int64_t graph, int64_t record, int32_t updateType, int32_t schedulerAction);
};

enum { BeforeRecordUpdate = 0, AfterRecordUpdate = 1 };
enum { RecordResultOk = 0, RecordResultError = 1 };

typedef struct
{
	int32_t structSize;
	void *mainWindow;
	CFromEngineBackApi *backApi;
	uint8_t fastSimpleMode;
} TStartParams;

typedef struct { int32_t type; int32_t portOrPosition; } TDiseqDevice;

typedef struct
{
	TDeviceID2 deviceId;
	TDiseqDevice diseqDevices[2];  /* the DiSEqC chain, from the tuner on */
	int32_t angularPositionX10;   /* the dish position */
	int32_t lnbType;
	int32_t lof1;
	int32_t lof2;
	int32_t lnbSwitch;
	uint8_t power;
} TProviderParams;

typedef struct
{
	TChannel *channel;            /* NULL: no channel */
	int32_t mode;                 /* BaseEngine.ESetChildChannelMode */
	int64_t utcStartTime;
	int32_t providersCount;
	TProviderParams *providers;
} TSetChannelParams;

typedef struct
{
	char16_t dllNameID[64];
	uint16_t subID;
} TDeviceDllNameID;

typedef struct
{
	char16_t name[64];
	TDeviceDllNameID dllNameID;
	char16_t author[64];
	int32_t version;
	int32_t apiVersion;
	int32_t caps;                 /* BaseEngine.DeviceInfo.ECaps */
	int32_t state;                /* BaseEngine.DeviceInfo.EState */
	TDeviceID2 id;
} TDeviceInfo;

typedef struct
{
	TDeviceID2 deviceId;          /* in */
	int64_t graph;                /* in, -1 for none */
	int32_t levelPercent;
	int32_t levelMDecibel;
	uint8_t levelMDecibelPresent;
	uint8_t signalLocked;
	uint8_t signalPresent;
	uint8_t errorMessagePresent;
	int32_t quality;
	int32_t networkStatus;        /* CSignalInfo.ENetworkConnectionStatus */
	int64_t trafficCounter;
	int64_t droppedTraffic;
	int32_t trafficSpeedCurrent;
	int32_t trafficSpeedMiddle;
	int32_t peers;
} TDeviceTunerState;

typedef struct
{
	int64_t graph;
	int64_t utcEndTime;
	int32_t finishAction;
	int32_t result;               /* out: BaseEngine.ERecordResult */
	char16_t fileName[260];
} SRecordStartParams;

typedef struct
{
	int64_t graph;                /* in */
	int64_t record;               /* in */
	int64_t utcStartTime;
	int64_t utcFinishTime;
	int64_t freeOnDisk;
	int64_t fileSize;
	int32_t finishCommand;
	uint8_t possibleForRename;
	char16_t fileName[260];
} TRecordStatus;

typedef struct
{
	char16_t directory1[260];
	char16_t directory2[260];
	char16_t directory3[260];
} TRecordSettings;

typedef struct
{
	int64_t graph;
	uint64_t channelTransponderID;
	uint32_t channelDevID;
	uint16_t channelSID;
} TGraphDescription;

typedef struct
{
	int32_t listSize;             /* in: room in list */
	int32_t count;
	TGraphDescription *list;      /* in */
	int64_t currentGraph;
	tagRECT mainDisplay;
	int32_t maxGraphsCount;
} TEnumGraphDesctiptions;

typedef struct
{
	uint16_t id;
	int32_t level;
	int32_t linkType;
	uint8_t isSupportedForPlayback;
	uint8_t isRecordPossible;
	uint8_t isDownloadPossible;
	char16_t caption[128];
	char16_t url[1024];
} SSubChannelUrl;

typedef struct
{
	int32_t count;
	int32_t current;
	SSubChannelUrl *items;
	char16_t m3uUrl[1024];
} SSubChannelUrlCollecttion;

typedef struct
{
	uint8_t enabled;
	uint8_t authenticationEnabled;
	int32_t port;
	char16_t host[260];
	char16_t login[64];
	char16_t password[64];
} SProxyParams;

typedef struct
{
	SProxyParams internetProxy;
	SProxyParams otherProxy;
} TOptions2;

EXPORT uint8_t Engine_Preinitialization(TPreinitializationParams *p);
EXPORT uint8_t Engine_Start2(TStartParams *p);
EXPORT uint8_t Engine_Stop(void);
EXPORT uint8_t Engine_Finalization(void);
EXPORT uint8_t Engine_StartDevices(TDeviceDllNameID *list, int32_t count);
EXPORT int64_t Engine_SetChannel(TSetChannelParams *p);
EXPORT TChannel *Engine_GetCurrentChannel(int64_t graph);
EXPORT uint8_t Engine_GetSubChannels(TDeviceID2 *dev, SSubChannelUrlCollecttion *s);
EXPORT uint8_t Engine_GetOptions(TOptions2 *o);
EXPORT uint8_t VideoWindow_EnumGraphs(TEnumGraphDesctiptions *e);
EXPORT uint8_t VideoWindow_CloseGraph(int64_t graph);
EXPORT int64_t Record_Start(SRecordStartParams *p);
EXPORT uint8_t Record_Stop(int64_t graph, int64_t record);
EXPORT int64_t Record_IsRecording(int64_t graph);
EXPORT uint8_t Record_GetStatus(TRecordStatus *s);
EXPORT uint8_t Record_GetCurrentDirectory(char16_t *buf, int32_t len);
EXPORT uint8_t Record_GetSettings(TRecordSettings *s);
EXPORT uint8_t Device_GetSignalState(TDeviceTunerState *s);
EXPORT int32_t Device_GetList(TDeviceInfo *list, uint8_t onlyStarted);

#endif
