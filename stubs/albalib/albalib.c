/*
 * Stand-in for the camera maker's albalib.dll and the camera behind it: a plain simulated camera
 * with its pan/tilt/roll head, living inside this library. It opens no socket and no port. It
 * exports the eight functions that src/AlbaLib.cs imports, with the same names and arguments.
 *
 * The records below are the C twins of the PARAM_ structs in src/Streaming_Protocol.cs, packed
 * the same, field for field: the two must change together. `type` is the TYPE_PARAM number.
 *
 * Windows: gcc -shared -O2 -o albalib.dll albalib.c (64-bit, like the program).
 * Linux:   gcc -shared -fPIC -Wall -o albalib.dll albalib.c
 */
#include <stddef.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#ifdef _WIN32
#include <windows.h>
#define EXPORT __declspec(dllexport)
#else
#define EXPORT __attribute__((visibility("default")))
#endif

/* Results and reply bytes. */
#define OK 0x00
#define DISCONNECTED 0x03
#define INVALID_OPERATION 0x86
#define ACK 0x20
#define NAK 0x15

/* TYPE_PARAM numbers. */
enum {
    T_Camera = 1, T_Output, T_LensCtrl, T_Zoom_Stop, T_Zoom_Trigger, T_Zoom_Position, T_Focus_Stop,
    T_Focus_Trigger, T_Focus_Position, T_Focus_Auto, T_ZF_Stop, T_ZF_Position, T_Iris_Trigger,
    T_Iris_Position, T_Iris_Step, T_Iris_Auto, T_AiMode, T_Version, T_Lens, T_Network,
    T_IR_CUT_FILTER, T_JPEG_Comp, T_Freez, T_OsdMode, T_ImgAdj, T_JpegPlay, T_JpegFlist, T_Scene,
    T_Factory, T_RTC, T_Reboot, T_ALC_Mode, T_Leica_Version, T_Out_Pattern, T_EDID_Mode, T_WB_Time,
    T_ALC_Level, T_ALC_Step, T_Genlock_Hpos, T_AI_Level, T_E_Zoom, T_AE_Data, T_OnScreen, T_EPTZ2,
    T_ModelName, T_SpotMode, T_Photometory, T_EEPROM_Data, T_EEPROM_Reset, T_Mac_Unique, T_Puma,
    T_CH_Info, T_Sys_Info, T_CCU_Info, T_PumaMnt, T_ColAdjust, T_Leds, T_PumaCurrent, T_PumaTally,
    T_PumaNew, T_PumaPreset, T_PumaRecall, T_PumaPosMove, T_PumaMotor, T_PumaSpeed, T_PumaCtrlMode,
    T_Max
};

#pragma pack(push, 1)
typedef struct { int32_t nFlag, nShutter, nAnalogGain, nDigitalGain, fAGC, nABL, nEnhancer_HD,
    nEnhancer_SD1, nEnhancer_SD2, nEnhancer_JPEG, nEnhancer_Core, nEnhancer_Level,
    nPaintLevelBlue, nPaintLevelRed, nR_GainLevel, nB_GainLevel; } PARAM_CAMERA;
typedef struct { int32_t nFlag, fWhiteBalanceAuto, nFlip, nHDSDIMode, nMultiWindow, nAIMode,
    nIRCut, nGenLock; } PARAM_OUTPUT;
typedef struct { int32_t nFlag, nZoomSpeed, nZoomDir, nZoomPos, nFocusSpeed, nFocusDir, nFocusPos,
    nFocusAuto, nIrisSpeed, nIrisDir, nIrisPos, nIrisAuto, nIrisMode; } PARAM_Lens_CTRL;
typedef struct { int32_t nMain1, nMain2, nMain3, nMain4, nPan1, nPan2, nPan3, nPan4,
    nTile1, nTile2, nTile3, nTile4, nFpga1, nFpga2, nFpga3, nFpga4; } PARAM_VERSION;
typedef struct { int32_t nLensType; } PARAM_LENS;
typedef struct { int32_t nIP1, nIP2, nIP3, nIP4, nSubnet1, nSubnet2, nSubnet3, nSubnet4,
    nGateway1, nGateway2, nGateway3, nGateway4, nMac1, nMac2, nMac3, nMac4, nMac5, nMac6,
    nPort; } PARAM_NETWORK;
typedef struct { int32_t nFilter; } PARAM_IR_CUT_FILTER;
typedef struct { int32_t nComp; } PARAM_JPEG_COMP;
typedef struct { int32_t nFreez; } PARAM_FREEZ;
typedef struct { int32_t nDMY_MDY, nDispDate, nDispLogo, nMenuLang, nDispInfo; } PARAM_OSDMODE;
typedef struct { int32_t nFlag1, nFlag2, nBlkStrech, nGamma, nBrightness, nKnee, nWhiteClip,
    nWDR, nDNR, nChromaGain, nHighSens, nFog, nAutoKnee, nSuppress, nChroma_RY, nChroma_BY,
    nBacklight; } PARAM_IMGADJ;
typedef struct { int32_t nFNum; char nFName[10][15]; } PARAM_JPEG_FLIST;
typedef struct { int32_t nSceneMode, nSceneNum; } PARAM_SCENE;
typedef struct { int32_t nMode; } PARAM_FACTORY;
typedef struct { int32_t nRTCYear, nRTCMonth, nRTCDay, nRTCHour, nRTCMinute; } PARAM_RTC;
typedef struct { int32_t nDummy; } PARAM_REBOOT;
typedef struct { int32_t nMode, nSLimitH, nSLimitL, nGLimitH, nGLimitL, nILimitH,
    nILimitL; } PARAM_ALC_MODE;
typedef struct { int32_t nFirm1, nFirm2, nFpga1, nFpga2; } PARAM_LEICA_VERSION;
typedef struct { int32_t nMode; } PARAM_VIDEO_PATTERN;
typedef struct { int32_t nMode; } PARAM_EDID_MODE;
typedef struct { int32_t nMode; } PARAM_WB_TIME;
typedef struct { int32_t nMode, nStep; } PARAM_ALC_LEVEL;
typedef struct { int32_t nMode; } PARAM_GENLOCK_HPOS;
typedef struct { int32_t nAI_Std_Lev, nAI_Pos_Lev, nAI_Neg_Lev; } PARAM_AI_LEVEL;
typedef struct { int32_t nMode, nSpeed, nDir, nPos; } PARAM_E_ZOOM;
typedef struct { int32_t nData; } PARAM_AE_DATA;
typedef struct { int32_t nMode; } PARAM_ONSCREEN;
typedef struct { int32_t nWinMode, nZoom, nMove; } PARAM_EPTZ2;
typedef struct { char nName0[9], nName1[9], nName2[9]; } PARAM_MODEL_NAME;
typedef struct { int32_t nFlag, nWaku; uint8_t nSpot[45]; } PARAM_SPOT_MODE;
typedef struct { int32_t nMode; uint8_t nPosH, nPosV; } PARAM_PHOTOMETORY;
typedef struct { uint16_t nAddress; uint8_t nSize; uint8_t nData[256]; } PARAM_EEPROM;
typedef struct { uint8_t nFlag, nPassCode[4], nSerialNum[6], nMacAddress[9]; } PARAM_MAC_UNIQUE;
typedef struct { uint8_t nPan, nTilt, nRoll, nIO; } PARAM_PUMA;
typedef struct { uint32_t nLens_Code, nSensor_Code, nProduct_Code, nVersion;
    uint8_t nName[16], nSerial[16]; } PARAM_CH_INFO;
typedef struct { uint32_t nSys_Stat, nHDMI_Stat, nHDMI_Info; } PARAM_SYS_INFO;
typedef struct { int32_t nRevision; uint8_t nSerial_No[16], nBuild_Date[11],
    nBuild_Time[8]; } PARAM_CCU_INFO;
typedef struct { uint8_t nMode; } PARAM_PUMA_MNT;
typedef struct { int8_t nR_Gain, nR_Phase, nG_Gain, nG_Phase, nB_Gain, nB_Phase, nY_Gain,
    nY_Phase, nC_Gain, nC_Phase, nM_Gain, nM_Phase; } PARAM_COL_ADJUST;
typedef struct { uint8_t nLED; } PARAM_LED;
typedef struct { uint8_t nStatus, nError; int16_t nPanPos, nTiltPos, nRollPos; } PARAM_PUMA_CURRENT;
typedef struct { uint8_t nArea, nReserved; int16_t nPanPos, nTiltPos, nRollPos, nZoomPos,
    nFocusPos; } PARAM_PUMA_PRESET;
typedef struct { uint8_t nMode, nReserved; int16_t nPanPos, nTiltPos, nRollPos; } PARAM_PUMA_POSMOVE;
typedef struct { int16_t nPanStepAngle, nPanGearRatio, nPanLeftLimit, nPanRightLimit,
    nTiltStepAngle, nTiltGearRatio, nTiltUpLimit, nTiltDownLimit,
    nRollStepAngle, nRollGearRatio, nRollCwLimit, nRollCcwLimit; } PARAM_PUMA_MOTOR;
typedef struct { uint8_t nPanSpeed, nTiltSpeed, nRollSpeed; } PARAM_PUMA_SPEED;
typedef struct { uint8_t nCtrlMode; } PARAM_PUMA_CTRLMODE;
#pragma pack(pop)

/* Lens ranges, as the program sets them. */
#define ZOOM_MIN 0
#define ZOOM_MAX 22976
#define FOCUS_MIN 4096
#define FOCUS_MAX 61440
#define IRIS_MIN 0
#define IRIS_MAX 17

/* Head byte: FLAG_HEADER bits, FLAG_PANTILT_DIR bits under them, speed in the upper bits. */
#define HEADER_NEW 0x04
#define HEADER_OLD 0x80
#define DIR_MASK 0x03
#define SCENE_RD 0x01
#define SCENE_WR 0x02

/* One head axis; state as PumaCurrent reports it: 1 stop, 2 moving, 3 at a limit. `since`: the
   clock (ms) its motion was last brought up to date at. */
typedef struct {
    int pos, dir, speed, to_target, target, state, low, high;
    int64_t since;
} Axis;

typedef struct {
    int valid;
    PARAM_CAMERA camera;
    PARAM_IMGADJ imgadj;
    PARAM_ALC_MODE alc_mode;
    PARAM_ALC_LEVEL alc_level;
    PARAM_WB_TIME wb_time;
    int32_t white_balance;
} Scene;

typedef struct {
    int connected;
    int response;
    /* Settings, kept as written. */
    PARAM_CAMERA camera;
    PARAM_OUTPUT output;
    PARAM_LENS lens;
    PARAM_NETWORK network;
    PARAM_IR_CUT_FILTER ir_cut;
    PARAM_JPEG_COMP jpeg_comp;
    PARAM_FREEZ freez;
    PARAM_OSDMODE osd;
    PARAM_IMGADJ imgadj;
    PARAM_SCENE scene;
    PARAM_ALC_MODE alc_mode;
    PARAM_VIDEO_PATTERN pattern;
    PARAM_EDID_MODE edid;
    PARAM_WB_TIME wb_time;
    PARAM_ALC_LEVEL alc_level;
    PARAM_GENLOCK_HPOS genlock;
    PARAM_AI_LEVEL ai_level;
    PARAM_E_ZOOM e_zoom;
    PARAM_AE_DATA ae_data;
    PARAM_ONSCREEN onscreen;
    PARAM_EPTZ2 eptz2;
    PARAM_SPOT_MODE spot;
    PARAM_PHOTOMETORY photometory;
    PARAM_MAC_UNIQUE mac;
    PARAM_COL_ADJUST col_adjust;
    PARAM_LED led;
    PARAM_PUMA puma;
    PARAM_PUMA_MNT mount;
    PARAM_PUMA_SPEED head_speed;
    PARAM_PUMA_CTRLMODE ctrl_mode;
    /* The unit's own fixed values. */
    PARAM_VERSION version;
    PARAM_LEICA_VERSION leica_version;
    PARAM_MODEL_NAME model;
    PARAM_CH_INFO ch_info;
    PARAM_SYS_INFO sys_info;
    PARAM_CCU_INFO ccu_info;
    PARAM_PUMA_MOTOR motor;
    /* Lens positions, speeds, directions and modes; the clock (ms) each of zoom and focus was
       last brought up to date at. */
    PARAM_Lens_CTRL lens_ctrl;
    int64_t zoom_since, focus_since;
    /* Head, presets, scenes, EEPROM. */
    Axis axis[3];
    PARAM_PUMA_PRESET preset[16];
    Scene scenes[6];
    uint8_t eeprom[65536];
} Camera;

/* The records a write stores and a read returns as they are; fixed ones refuse writes. */
static const struct { int type; size_t offset, size; int fixed; } records[] = {
#define REC(t, field, fixed) { t, offsetof(Camera, field), sizeof(((Camera *)0)->field), fixed }
    REC(T_Camera, camera, 0), REC(T_Output, output, 0), REC(T_Lens, lens, 0),
    REC(T_Network, network, 0), REC(T_IR_CUT_FILTER, ir_cut, 0), REC(T_JPEG_Comp, jpeg_comp, 0),
    REC(T_Freez, freez, 0), REC(T_OsdMode, osd, 0), REC(T_ImgAdj, imgadj, 0),
    REC(T_ALC_Mode, alc_mode, 0), REC(T_Out_Pattern, pattern, 0), REC(T_EDID_Mode, edid, 0),
    REC(T_WB_Time, wb_time, 0), REC(T_ALC_Level, alc_level, 0), REC(T_Genlock_Hpos, genlock, 0),
    REC(T_AI_Level, ai_level, 0), REC(T_E_Zoom, e_zoom, 0), REC(T_AE_Data, ae_data, 0),
    REC(T_OnScreen, onscreen, 0), REC(T_EPTZ2, eptz2, 0), REC(T_SpotMode, spot, 0),
    REC(T_Photometory, photometory, 0), REC(T_Mac_Unique, mac, 0),
    REC(T_ColAdjust, col_adjust, 0), REC(T_Leds, led, 0),
    REC(T_PumaMnt, mount, 0), REC(T_PumaSpeed, head_speed, 0), REC(T_PumaCtrlMode, ctrl_mode, 0),
    REC(T_Scene, scene, 1), REC(T_Version, version, 1), REC(T_Leica_Version, leica_version, 1),
    REC(T_ModelName, model, 1), REC(T_CH_Info, ch_info, 1), REC(T_Sys_Info, sys_info, 1),
    REC(T_CCU_Info, ccu_info, 1), REC(T_PumaMotor, motor, 1),
#undef REC
};

static int clamp(int v, int low, int high)
{
    return v < low ? low : (v > high ? high : v);
}

/* Power-on defaults of every setting; the network too unless keep_network. */
static void power_on(Camera *c, int keep_network)
{
    PARAM_NETWORK network = c->network;
    uint8_t *eeprom_end = (uint8_t *)c + offsetof(Camera, eeprom);
    int connected = c->connected;
    memset(c, 0, (size_t)(eeprom_end - (uint8_t *)c));
    c->connected = connected;
    c->response = ACK;

    c->camera = (PARAM_CAMERA){ 0, 60, 1, 0, 0, 0, 50, 50, 50, 50, 10, 50, 0, 0, 128, 128 };
    c->imgadj.nGamma = 13;
    c->imgadj.nBrightness = 16;
    c->imgadj.nChromaGain = 182;
    c->alc_mode = (PARAM_ALC_MODE){ 15, 30, 10000, 12, 1, 17, 0 };
    c->alc_level.nMode = 128;
    c->wb_time.nMode = 128;
    c->led.nLED = 0xFF;
    c->head_speed = (PARAM_PUMA_SPEED){ 5, 5, 5 };
    if (keep_network)
        c->network = network;
    else
        c->network = (PARAM_NETWORK){ 192, 168, 1, 100, 255, 255, 255, 0, 192, 168, 1, 1,
                                      0x02, 0x00, 0x00, 0x00, 0x50, 0x00, 0x8002 };

    c->version = (PARAM_VERSION){ 1, 2, 0, 6, 1, 0, 1, 3, 1, 0, 1, 3, 2, 1, 0x10, 0x05 };
    c->leica_version = (PARAM_LEICA_VERSION){ 1, 0, 1, 0 };
    strcpy(c->model.nName0, "MEC");
    strcpy(c->model.nName1, "5000");
    c->ch_info = (PARAM_CH_INFO){ 0x1, 0x2, 0x1, 0x10, "MEC5000 HEAD", "CH00000001" };
    c->sys_info = (PARAM_SYS_INFO){ 0x01, 0x01, 0x0101 };
    c->ccu_info.nRevision = 1;
    memcpy(c->ccu_info.nSerial_No, "CCU0000000000001", 16);
    memcpy(c->ccu_info.nBuild_Date, __DATE__, 11);
    memcpy(c->ccu_info.nBuild_Time, __TIME__, 8);
    c->motor = (PARAM_PUMA_MOTOR){ 1800, 100, -10000, 10000, 1800, 100, -5000, 5000,
                                   1800, 100, 5000, -5000 };

    c->lens_ctrl.nZoomSpeed = 4;
    c->lens_ctrl.nFocusSpeed = 4;
    c->lens_ctrl.nFocusPos = FOCUS_MIN;
    c->lens_ctrl.nIrisSpeed = 3;
    c->lens_ctrl.nIrisPos = IRIS_MAX;

    for (int i = 0; i < 3; i++)
        c->axis[i].state = 1;
    c->axis[0].low = c->motor.nPanLeftLimit;   c->axis[0].high = c->motor.nPanRightLimit;
    c->axis[1].low = c->motor.nTiltUpLimit;    c->axis[1].high = c->motor.nTiltDownLimit;
    c->axis[2].low = c->motor.nRollCcwLimit;   c->axis[2].high = c->motor.nRollCwLimit;
}

EXPORT void *AlbaLib_CreateInstance(void)
{
    Camera *c = calloc(1, sizeof(Camera));
    if (c == NULL)
        return NULL;
    power_on(c, 0);
    memset(c->eeprom, 0xFF, sizeof c->eeprom);
    return c;
}

EXPORT int AlbaLib_ReleaseInstance(void *h)
{
    free(h);
    return OK;
}

/* Over LAN the camera answers only at a loopback address; over COM, at any port from 1. */
EXPORT int AlbaLib_Connect(void *h, int fLAN, const char *path, int port)
{
    Camera *c = h;
    if (fLAN)
        c->connected = path != NULL && strncmp(path, "127.", 4) == 0;
    else
        c->connected = port >= 1;
    return c->connected ? OK : DISCONNECTED;
}

EXPORT int AlbaLib_Disconnect(void *h)
{
    ((Camera *)h)->connected = 0;
    return OK;
}

EXPORT int AlbaLib_GetLastResponse(void *h)
{
    return ((Camera *)h)->response;
}

/* The camera holds no files. */
EXPORT int AlbaLib_GetRemoteFile(const char *ip, const char *save_path)
{
    (void)save_path;
    return (ip != NULL && strncmp(ip, "127.", 4) == 0) ? INVALID_OPERATION : DISCONNECTED;
}

/* Milliseconds on a monotonic clock. */
static int64_t now_ms(void)
{
#ifdef _WIN32
    return (int64_t)GetTickCount64();
#else
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return (int64_t)t.tv_sec * 1000 + t.tv_nsec / 1000000;
#endif
}

/* How far a motion at `rate` units a second has gone since *since, at most 0x10000 (more than
   any range here); *since moves on by the time those whole units took, so the rest counts
   toward the next. */
static int travelled(int rate, int64_t *since)
{
    int64_t d = rate * (now_ms() - *since) / 1000;
    if (d > 0x10000)
        d = 0x10000;
    *since += d * 1000 / rate;
    return (int)d;
}

/* Brings a moving zoom and focus up to date, at their speeds. */
static void lens_step(Camera *c)
{
    PARAM_Lens_CTRL *l = &c->lens_ctrl;
    if (l->nZoomDir == 1 || l->nZoomDir == 2) {
        int zoom = travelled(clamp(l->nZoomSpeed, 1, 8) * 128, &c->zoom_since);
        l->nZoomPos = clamp(l->nZoomPos + (l->nZoomDir == 2 ? zoom : -zoom), ZOOM_MIN, ZOOM_MAX);
    }
    if (l->nFocusDir == 1 || l->nFocusDir == 2) {
        int focus = travelled(clamp(l->nFocusSpeed, 1, 8) * 512, &c->focus_since);
        l->nFocusPos = clamp(l->nFocusPos + (l->nFocusDir == 2 ? focus : -focus), FOCUS_MIN, FOCUS_MAX);
    }
}

/* Brings each moving head axis up to date at its speed: toward its target, or in its direction
   up to a limit. */
static void head_step(Camera *c)
{
    for (int i = 0; i < 3; i++) {
        Axis *a = &c->axis[i];
        int step;
        if (!a->to_target && a->dir == 0)
            continue;
        step = travelled(clamp(a->speed, 1, 15) * 100, &a->since);
        if (step == 0)
            continue;
        if (a->to_target) {
            int left = a->target - a->pos;
            a->pos += clamp(left, -step, step);
            a->to_target = a->pos != a->target;
            a->state = a->to_target ? 2 : 1;
        } else if (a->dir != 0) {
            a->pos = clamp(a->pos + a->dir * step, a->low, a->high);
            if (a->pos == a->low || a->pos == a->high) {
                a->dir = 0;
                a->state = 3;
            } else {
                a->state = 2;
            }
        }
    }
}

static void head_target(Camera *c, int i, int target, int speed)
{
    Axis *a = &c->axis[i];
    a->dir = 0;
    a->speed = speed;
    a->target = clamp(target, a->low, a->high);
    a->to_target = a->pos != a->target;
    a->since = now_ms();
    a->state = a->to_target ? 2 : 1;
}

/* One axis byte of a Puma or PumaNew write; a byte without the header bit leaves its axis. */
static void head_command(Camera *c, int i, uint8_t b, int new_format)
{
    Axis *a = &c->axis[i];
    int header = new_format ? HEADER_NEW : HEADER_OLD;
    int speed = (b >> 4) & (new_format ? 0x0F : 0x07);
    if ((b & header) == 0)
        return;
    switch (b & DIR_MASK) {
    case 0: a->dir = 0; a->to_target = 0; a->state = 1; break;
    case DIR_MASK: head_target(c, i, 0, speed); break;
    default:
        a->to_target = 0;
        a->speed = speed;
        a->dir = (b & DIR_MASK) == 1 ? -1 : 1;
        a->state = 2;
        a->since = now_ms();
        break;
    }
}

static void stop_motion(Camera *c)
{
    c->lens_ctrl.nZoomDir = 0;
    c->lens_ctrl.nFocusDir = 0;
    for (int i = 0; i < 3; i++) {
        c->axis[i].dir = 0;
        c->axis[i].to_target = 0;
        c->axis[i].state = 1;
    }
}

static int scene_command(Camera *c, const PARAM_SCENE *p)
{
    Scene *s;
    if (p->nSceneNum < 1 || p->nSceneNum > 5 || (p->nSceneMode != SCENE_RD && p->nSceneMode != SCENE_WR))
        return INVALID_OPERATION;
    s = &c->scenes[p->nSceneNum];
    if (p->nSceneMode == SCENE_WR) {
        s->valid = 1;
        s->camera = c->camera;
        s->imgadj = c->imgadj;
        s->alc_mode = c->alc_mode;
        s->alc_level = c->alc_level;
        s->wb_time = c->wb_time;
        s->white_balance = c->output.fWhiteBalanceAuto;
    } else if (s->valid) {
        c->camera = s->camera;
        c->imgadj = s->imgadj;
        c->alc_mode = s->alc_mode;
        c->alc_level = s->alc_level;
        c->wb_time = s->wb_time;
        c->output.fWhiteBalanceAuto = s->white_balance;
    }
    c->scene = *p;
    return OK;
}

EXPORT int AlbaLib_GetParam(void *h, unsigned type, void *param)
{
    Camera *c = h;
    if (!c->connected)
        return DISCONNECTED;
    c->response = ACK;
    lens_step(c);
    head_step(c);
    for (size_t i = 0; i < sizeof records / sizeof records[0]; i++)
        if (records[i].type == (int)type) {
            memcpy(param, (uint8_t *)c + records[i].offset, records[i].size);
            return OK;
        }
    switch (type) {
    case T_LensCtrl:
    case T_Zoom_Trigger: case T_Zoom_Position: case T_Focus_Trigger: case T_Focus_Position:
    case T_Focus_Auto: case T_Iris_Trigger: case T_Iris_Position: case T_Iris_Auto: case T_AiMode:
        *(PARAM_Lens_CTRL *)param = c->lens_ctrl;
        return OK;
    case T_Puma:
        *(PARAM_PUMA *)param = c->puma;
        return OK;
    case T_JpegFlist: {
        PARAM_JPEG_FLIST *p = param;
        memset(p->nFName, 0, sizeof p->nFName);
        return OK;
    }
    case T_RTC: {
        time_t now = time(NULL);
        struct tm *t = localtime(&now);
        *(PARAM_RTC *)param = (PARAM_RTC){ t->tm_year + 1900, t->tm_mon + 1, t->tm_mday,
                                           t->tm_hour, t->tm_min };
        return OK;
    }
    case T_EEPROM_Data: {
        PARAM_EEPROM *p = param;
        if ((size_t)p->nAddress + p->nSize > sizeof c->eeprom) {
            c->response = NAK;
            return OK;
        }
        memset(p->nData, 0, sizeof p->nData);
        memcpy(p->nData, c->eeprom + p->nAddress, p->nSize);
        return OK;
    }
    case T_PumaCurrent: {
        PARAM_PUMA_CURRENT *p = param;
        p->nStatus = (uint8_t)((c->axis[0].state << 4) | (c->axis[1].state << 2) | c->axis[2].state
                               | ((c->puma.nIO & 0x01) ? 0x40 : 0));
        p->nError = 0;
        p->nPanPos = (int16_t)c->axis[0].pos;
        p->nTiltPos = (int16_t)c->axis[1].pos;
        p->nRollPos = (int16_t)c->axis[2].pos;
        return OK;
    }
    case T_PumaPreset: {
        PARAM_PUMA_PRESET *p = param;
        *p = c->preset[p->nArea & 0x0F];
        return OK;
    }
    default:
        return INVALID_OPERATION;
    }
}

EXPORT int AlbaLib_SetParam(void *h, unsigned type, void *param)
{
    Camera *c = h;
    PARAM_Lens_CTRL *l = param, *lens = &c->lens_ctrl;
    if (!c->connected)
        return DISCONNECTED;
    c->response = ACK;
    lens_step(c);
    head_step(c);
    for (size_t i = 0; i < sizeof records / sizeof records[0]; i++)
        if (records[i].type == (int)type && !records[i].fixed) {
            memcpy((uint8_t *)c + records[i].offset, param, records[i].size);
            return OK;
        }
    switch (type) {
    case T_Zoom_Trigger:
        lens->nZoomSpeed = l->nZoomSpeed;
        lens->nZoomDir = l->nZoomDir;
        c->zoom_since = now_ms();
        return OK;
    case T_Zoom_Stop:
        lens->nZoomDir = 0;
        return OK;
    case T_Zoom_Position:
        lens->nZoomSpeed = l->nZoomSpeed;
        lens->nZoomPos = clamp(l->nZoomPos, ZOOM_MIN, ZOOM_MAX);
        return OK;
    case T_Focus_Trigger:
        lens->nFocusSpeed = l->nFocusSpeed;
        lens->nFocusDir = l->nFocusDir;
        c->focus_since = now_ms();
        return OK;
    case T_Focus_Stop:
        lens->nFocusDir = 0;
        return OK;
    case T_Focus_Position:
        lens->nFocusSpeed = l->nFocusSpeed;
        lens->nFocusPos = clamp(l->nFocusPos, FOCUS_MIN, FOCUS_MAX);
        return OK;
    case T_ZF_Position:
        lens->nZoomPos = clamp(l->nZoomPos, ZOOM_MIN, ZOOM_MAX);
        lens->nFocusPos = clamp(l->nFocusPos, FOCUS_MIN, FOCUS_MAX);
        return OK;
    case T_ZF_Stop:
        lens->nZoomDir = 0;
        lens->nFocusDir = 0;
        return OK;
    case T_Focus_Auto:
        lens->nFocusAuto = l->nFocusAuto;
        return OK;
    case T_Iris_Step:
    case T_Iris_Trigger:
        lens->nIrisSpeed = l->nIrisSpeed;
        if (l->nIrisDir == 1 || l->nIrisDir == 2)
            lens->nIrisPos = clamp(lens->nIrisPos + (l->nIrisDir == 1 ? 1 : -1), IRIS_MIN, IRIS_MAX);
        return OK;
    case T_Iris_Position:
        lens->nIrisSpeed = l->nIrisSpeed;
        lens->nIrisPos = clamp(l->nIrisPos, IRIS_MIN, IRIS_MAX);
        return OK;
    case T_Iris_Auto:
        lens->nIrisAuto = l->nIrisAuto;
        return OK;
    case T_AiMode:
        lens->nIrisMode = l->nIrisMode;
        return OK;
    case T_Puma:
    case T_PumaNew: {
        const PARAM_PUMA *p = param;
        c->puma = *p;
        head_command(c, 0, p->nPan, type == T_PumaNew);
        head_command(c, 1, p->nTilt, type == T_PumaNew);
        head_command(c, 2, p->nRoll, type == T_PumaNew);
        return OK;
    }
    case T_PumaTally:
        c->puma.nIO = ((const PARAM_PUMA *)param)->nIO;
        return OK;
    case T_PumaPreset: {
        int area = ((const PARAM_PUMA_PRESET *)param)->nArea & 0x0F;
        c->preset[area] = (PARAM_PUMA_PRESET){ (uint8_t)area, 0, (int16_t)c->axis[0].pos,
            (int16_t)c->axis[1].pos, (int16_t)c->axis[2].pos, (int16_t)lens->nZoomPos,
            (int16_t)lens->nFocusPos };
        return OK;
    }
    case T_PumaRecall: {
        uint8_t area = ((const PARAM_PUMA_PRESET *)param)->nArea;
        const PARAM_PUMA_PRESET *p = &c->preset[area & 0x0F];
        head_target(c, 0, p->nPanPos, area >> 4);
        head_target(c, 1, p->nTiltPos, area >> 4);
        head_target(c, 2, p->nRollPos, area >> 4);
        lens->nZoomPos = clamp((uint16_t)p->nZoomPos, ZOOM_MIN, ZOOM_MAX);
        lens->nFocusPos = clamp((uint16_t)p->nFocusPos, FOCUS_MIN, FOCUS_MAX);
        return OK;
    }
    case T_PumaPosMove: {
        const PARAM_PUMA_POSMOVE *p = param;
        head_target(c, 0, p->nPanPos, c->head_speed.nPanSpeed);
        head_target(c, 1, p->nTiltPos, c->head_speed.nTiltSpeed);
        head_target(c, 2, p->nRollPos, c->head_speed.nRollSpeed);
        return OK;
    }
    case T_ALC_Step: {
        int step = ((const PARAM_ALC_LEVEL *)param)->nStep;
        c->alc_level.nStep = step;
        c->alc_level.nMode = step == 0 ? 128 : clamp(c->alc_level.nMode + (step == 1 ? 1 : -1), 0, 255);
        return OK;
    }
    case T_Scene:
        return scene_command(c, param);
    case T_EEPROM_Data: {
        const PARAM_EEPROM *p = param;
        if ((size_t)p->nAddress + p->nSize > sizeof c->eeprom) {
            c->response = NAK;
            return OK;
        }
        memcpy(c->eeprom + p->nAddress, p->nData, p->nSize);
        return OK;
    }
    case T_EEPROM_Reset:
        memset(c->eeprom, 0xFF, sizeof c->eeprom);
        return OK;
    case T_Factory: {
        int mode = ((const PARAM_FACTORY *)param)->nMode;
        if (mode != 0 && mode != 16)
            return INVALID_OPERATION;
        power_on(c, mode == 16);
        return OK;
    }
    case T_Reboot:
        stop_motion(c);
        return OK;
    default:
        return INVALID_OPERATION;
    }
}
