/*
 * Stand-in for the real DoPE.dll, the driver API of EDC test-machine controllers. The
 * controller is a device that cannot be had here, so this small C library simulates two EDCs
 * (device IDs 1 and 2, FunctionIDs 11 and 12) behind the entry points that DoPENet declares in
 * src/DoPE.cs, src/DoPEsensor.cs and src/DoPEsetup.cs, with the parameter types of those
 * declarations. It is built with gcc into DoPE.dll.so; a managed DoPE.dll beside it carries
 * the file version that DoPE.CheckApi compares.
 *
 * A device's memory (machine data, general data, sensor data) lives as long as the process; a
 * link's state (handlers, event queue, transaction numbers, clock, motion) lives from open to
 * close. One mutex guards all of it; no lock is held while a handler runs.
 */
#include <math.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#include "dope_structs.h"

#define EXPORT __attribute__((visibility("default")))

/* ERR codes, as DoPE.ERR names them */
#define NOERROR 0
#define ERR_NOFNC 4
#define ERR_PARAMETER 7
#define ERR_NODATA 0x8001
#define ERR_HANDLE 0x8004
#define ERR_BADPORT 0x8008
#define ERR_OPEN 0x800A
#define ERR_NOTOPEN 0x800C

#define NDEV 2
#define NLINK 32
#define NSEN 16
#define NMACH 9
#define NCON 256
#define NMOD 3
#define QLEN 256
#define PORT_USB 0x100
#define PORT_LAN 0x200

/* handler kinds, in the order DoPEeh registers them */
enum { H_LINE, H_DATABLOCK, H_CMDERR, H_POS, H_TPOS, H_LPOS, H_SFT, H_OFFSC, H_CHECK,
       H_REFSIG, H_SENSOR, H_IOSHALT, H_KEY, H_RTE, H_OVERFLOW, H_SYSTEM, H_DEBUG, H_RMC, NHDLR };

typedef int (*MsgHdlr)(void *hdl, void *msg, void *par);
typedef int (*IntHdlr)(void *hdl, int value, void *par);
typedef int (*SyncHdlr)(void *data, void *par);

typedef struct {
    int kind;
    int value;                      /* OnLine state, overflow count */
    uint8_t body[sizeof(OnSystemMsg)];
} Msg;

typedef struct {
    int id;
    int linked;                     /* handle of the open link, 0 when closed */
    GeneralData general;
    Machine machine[NMACH];
    InternalUserScale scale[NMACH];
    /* sensor data per connector (CONNECTOR values run to 255) and per sensor */
    SensorHeaderData header[NCON];
    SensorAnalogueData analogue[NCON];
    SensorIncData inc[NCON];
    SensorAbsData abs[NCON];
    InternalSensorUserData user[NCON];
    InternalSensorUserData sen_user[NSEN];
} Device;

/* the kinds of command that run over time */
enum { MV_NONE, MV_POS, MV_FMOVE, MV_CYCLE, MV_OFFSC, MV_PCCMD };

/* A motion command as issued; a block holds these until it is executed. */
typedef struct {
    int kind;
    int ctrl;
    double speed, dest;
    int16_t tan;
    int dctrl;                      /* control named in OnPosMsg.DControl */
    int lmode;                      /* PosExt limit: LIMITMODE, 2 = none */
    double limit;
    int tctrl;                      /* Trig: trigger control, -1 = none */
    double trigger;
    double speed1, dest1, speed2, dest2;
    int cycles;                     /* Cycle: cycles to run */
} Cmd;

#define NBLOCK 64
#define NCHECK 10

typedef struct {
    int on;
    int noclear;                    /* CHK_ID.NOCLEAR: stays set when it fires */
    int armed;                      /* its condition did not hold since it last fired */
    int16_t sensor, mode, action, ctrl, tan;
    double limit, speed, dest;
    double peak;                    /* PERCENT_MAX/MIN: largest/smallest value since set */
} Check;

typedef struct {
    intptr_t hdl;                   /* 0: slot free */
    Device *dev;
    void *hdlr[NHDLR];
    void *par[NHDLR];
    Msg queue[QLEN];
    int head, count;
    int lost;                       /* messages counted instead of queued while the queue is full */
    int16_t tan;

    /* clock and motion */
    double clock_base, t_ref, t_last;
    double raw[NSEN];
    Cmd mv;                         /* the running command, kind MV_NONE when idle */
    double start;                   /* value of the moved sensor when the command started */
    int phase, cycles;              /* Cycle: phase 0 to dest1, 1 to dest2, 2 to dest */
    int lpos_sent, tpos_sent;
    double halt_at;                 /* HaltW: clock at which the move stops, < 0 none */
    int active_ctrl, drive_on, ctrl_on;
    double speed_limit[NSEN];
    int sft_on[NSEN];
    double speed_time_base;

    /* data */
    double basic_tare[NSEN], tare[NSEN], filter[NSEN];
    double rate;
    int transmit, block_size;
    int peak_sensor[NSEN], peak_mode[NSEN];   /* per data address */
    double peak[NSEN];
    int16_t upper_limits, lower_limits, upper_sft, lower_sft;
    double lim[NSEN][4];
    int lim_on[NSEN], limit_io;
    Check check[NCHECK];

    /* controller settings, [high pressure][ctrl] */
    double pid[2][NSEN][8];         /* PosP, PosI, PosD, SpeedP, SpeedI, SpeedD, SpeedFFP, PosDelay */
    CtrlParameter cp[NSEN];
    int high_pressure;

    /* setup, corrections, serial sensors */
    int16_t sel;                    /* machine whose user scale and sensors the data use */
    SensorCorrectionTable corr[NSEN];
    StiffnessCorrectionTable stiff;
    double serial_timeout[NSEN];
    int serial_mode[NSEN];

    /* I/O, keys, display, debug, remote control, outputs */
    int16_t bit_out[10], flash[10], offline_bit[10][2];
    int cal, bypass, beep;
    int grip_en, ext_en, xhead_en, hp_en;
    int16_t grip, ext, xhead, hp;
    int shift, locked;
    int64_t flash_leds;
    int16_t oem_leds, oem_flash;
    uint16_t headline[22], fkeys[22], mvalue[2][10], dim[2][7];
    int debug_on;
    OnRmcEvent rmc;
    int64_t rmc_keys_en, rmc_leds_en;
    double out[NSEN], out_offset[NSEN], offline_out[NSEN][2], open_loop;
    int last_out;
    Mc2OutputDef mc2[NSEN];
    int current_pid[NSEN][3];

    /* inline commands: the points of a PcCmd, run as MV_PCCMD */
    PcCmdData *pc;
    int npc, pc_cap, pc_cycles, pc_mode;
    double pc_t0, pc_paused, pc_scale, pc_offset;

    /* blocks */
    int in_header, block_cycles, nblock, npending, next_pending, pending_cycles;
    Cmd block[NBLOCK], pending[NBLOCK];
} Link;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Device devices[NDEV];
static Link links[NLINK];
static intptr_t last_hdl;
static int ignore_nic;
static int initialized;

static double now(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec + ts.tv_nsec / 1e9;
}

static void put_name(uint16_t *dst, int len, const char *src)
{
    int i;
    for (i = 0; i < len - 1 && src[i]; i++)
        dst[i] = (uint8_t)src[i];
    for (; i < len; i++)
        dst[i] = 0;
}

/* Called under the lock: fills the devices' memory once per process. */
static void init_devices(void)
{
    int d, m, s;
    if (initialized)
        return;
    initialized = 1;
    for (d = 0; d < NDEV; d++) {
        Device *dev = &devices[d];
        dev->id = d + 1;
        dev->general.FunctionID = 10 + dev->id;
        dev->general.nRmc = 1;
        for (m = 0; m < NMACH; m++)
            dev->machine[m].MDef.SystemTime = 0.001;
        for (m = 0; m < NMACH; m++)
            for (s = 0; s < NSEN; s++) {
                SenDef *sd = &dev->machine[m].SDef[s];
                dev->scale[m].Scale[s] = 1.0;
                /* sensors S, F and E sit on connectors X1 to X3 */
                sd->Connector = (int16_t)(s < 3 ? s + 1 : 0);
                sd->SensorID = s < 3 ? 100 * dev->id + s : 0;
                sd->NominalValue = s < 3 ? 100.0 : 0;
                sd->UpperLimit = s < 3 ? 110.0 : 0;
                sd->LowerLimit = s < 3 ? -110.0 : 0;
                sd->Scale = 1.0;
            }
        for (s = 0; s < 3; s++) {
            dev->header[s + 1].PartNo = (int16_t)(200 + s);
            dev->header[s + 1].SerNo = 1000 * dev->id + s;
        }
    }
}

static Link *find_link(void *hdl)
{
    int i;
    if (hdl == NULL)
        return NULL;
    for (i = 0; i < NLINK; i++)
        if (links[i].hdl != 0 && links[i].hdl == (intptr_t)hdl)
            return &links[i];
    return NULL;
}

/* Queues a message of the given kind on a link (under the lock). */
static void post(Link *l, int kind, int value, const void *body, size_t size)
{
    Msg *m;
    if (l->count == QLEN) {
        l->lost++;
        return;
    }
    m = &l->queue[(l->head + l->count) % QLEN];
    m->kind = kind;
    m->value = value;
    memset(m->body, 0, sizeof(m->body));
    if (body)
        memcpy(m->body, body, size);
    l->count++;
}

static void port_of(Device *dev, PortInfo *p)
{
    memset(p, 0, sizeof(*p));
    p->Ix = dev->id;
    if (dev->id == 1) {
        p->PortType = PORT_USB;
        put_name(p->Name, 80, "USB EDC 1");
    } else {
        static const uint8_t mac[6] = { 0x00, 0x0A, 0x5E, 0x00, 0x00, 0x02 };
        p->PortType = PORT_LAN;
        put_name(p->Name, 80, "LAN EDC 2");
        memcpy(p->NicMAC.MacAddress, mac, 6);
    }
}

static void module_of(Device *dev, int no, ModuleInfo *m)
{
    char name[80];
    memset(m, 0, sizeof(*m));
    m->ID = no;
    m->Revision = 1;
    m->DeviceID = dev->id;
    m->FunctionID = dev->general.FunctionID;
    m->SerNr = 1000 * dev->id + no;
    m->Status = 0;
    if (no == 0)
        snprintf(name, sizeof(name), "EDC %d", dev->id);
    else
        snprintf(name, sizeof(name), "EDC %d module %d", dev->id, no);
    put_name(m->Name, 80, name);
}

/* Opens a link to a device (under the lock). */
static int open_device(Device *dev, void **hdl)
{
    int i;
    if (dev->linked)
        return ERR_OPEN;
    for (i = 0; i < NLINK; i++)
        if (links[i].hdl == 0)
            break;
    if (i == NLINK)
        return ERR_OPEN;
    memset(&links[i], 0, sizeof(Link));
    links[i].hdl = ++last_hdl;
    links[i].dev = dev;
    links[i].t_ref = links[i].t_last = now();
    links[i].halt_at = -1;
    links[i].rate = 0.01;
    links[i].block_size = 1;
    dev->linked = (int)links[i].hdl;
    post(&links[i], H_LINE, 1 /* ONLINE */, NULL, 0);
    *hdl = (void *)links[i].hdl;
    return NOERROR;
}

static void leave_sync(Link *l);

static void close_link(Link *l)
{
    leave_sync(l);
    free(l->pc);
    l->dev->linked = 0;
    memset(l, 0, sizeof(Link));
}

/* ---- ports and links ---- */

EXPORT int DoPEwPortInfo(int Port, int First, PortInfo *Info)
{
    static int next[2];
    int t, d;
    if (Port != PORT_USB && Port != PORT_LAN)
        return ERR_BADPORT;
    pthread_mutex_lock(&lock);
    init_devices();
    t = Port == PORT_LAN;
    if (First)
        next[t] = 0;
    for (d = next[t]; d < NDEV; d++) {
        PortInfo p;
        port_of(&devices[d], &p);
        if (p.PortType == Port && !(t && ignore_nic)) {
            *Info = p;
            next[t] = d + 1;
            pthread_mutex_unlock(&lock);
            return NOERROR;
        }
    }
    next[t] = NDEV;
    pthread_mutex_unlock(&lock);
    return ERR_NODATA;
}

EXPORT int DoPEIgnoreTcpIpNIC(int Enable)
{
    pthread_mutex_lock(&lock);
    ignore_nic = Enable != 0;
    pthread_mutex_unlock(&lock);
    return NOERROR;
}

EXPORT int DoPEOpenDeviceID(int DeviceID, int RcvBuffers, int XmitBuffers, int DataBuffers,
                            int APIVersion, void *Reserved, void **DoPEHdl)
{
    int err = ERR_BADPORT;
    pthread_mutex_lock(&lock);
    init_devices();
    if (DeviceID >= 1 && DeviceID <= NDEV)
        err = open_device(&devices[DeviceID - 1], DoPEHdl);
    pthread_mutex_unlock(&lock);
    return err;
}

EXPORT int DoPEOpenFunctionID(int FunctionID, int RcvBuffers, int XmitBuffers, int DataBuffers,
                              int APIVersion, void *Reserved, void **DoPEHdl)
{
    int d, err = ERR_BADPORT;
    pthread_mutex_lock(&lock);
    init_devices();
    for (d = 0; d < NDEV; d++)
        if (devices[d].general.FunctionID == FunctionID) {
            err = open_device(&devices[d], DoPEHdl);
            break;
        }
    pthread_mutex_unlock(&lock);
    return err;
}

EXPORT int DoPECloseLink(void **DoPEHdl)
{
    Link *l;
    int err = ERR_HANDLE;
    pthread_mutex_lock(&lock);
    l = find_link(*DoPEHdl);
    if (l) {
        close_link(l);
        *DoPEHdl = NULL;
        err = NOERROR;
    }
    pthread_mutex_unlock(&lock);
    return err;
}

EXPORT int DoPEOpenAll(int RcvBuffers, int XmitBuffers, int DataBuffers, int APIVersion,
                       void *Reserved, int InfoTableMaxEntries, int *InfoTableValidEntries,
                       InternalOpenLinkInfo *OpenLinkInfo)
{
    int d, n = 0;
    pthread_mutex_lock(&lock);
    init_devices();
    for (d = 0; d < NDEV && n < InfoTableMaxEntries; d++) {
        InternalOpenLinkInfo *info = &OpenLinkInfo[n];
        memset(info, 0, sizeof(*info));
        if (open_device(&devices[d], &info->DoPEHdl) != NOERROR)
            continue;
        port_of(&devices[d], &info->PortInfo);
        info->PortType = info->PortInfo.PortType;
        module_of(&devices[d], 0, &info->ModuleInfo);
        n++;
    }
    *InfoTableValidEntries = n;
    pthread_mutex_unlock(&lock);
    return NOERROR;
}

EXPORT int DoPECloseAll(int InfoTableValidEntries, InternalOpenLinkInfo *OpenLinkInfo)
{
    int i, err = NOERROR;
    pthread_mutex_lock(&lock);
    for (i = 0; i < InfoTableValidEntries; i++) {
        Link *l = find_link(OpenLinkInfo[i].DoPEHdl);
        if (l)
            close_link(l);
        else
            err = ERR_HANDLE;
    }
    pthread_mutex_unlock(&lock);
    return err;
}

EXPORT int DoPEwCurrentPortInfo(void *DoPEHdl, PortInfo *Info)
{
    Link *l;
    int err = ERR_HANDLE;
    pthread_mutex_lock(&lock);
    l = find_link(DoPEHdl);
    if (l) {
        port_of(l->dev, Info);
        err = NOERROR;
    }
    pthread_mutex_unlock(&lock);
    return err;
}

EXPORT int DoPEwRdModuleInfo(void *DoPEHdl, int ModulNo, ModuleInfo *Info)
{
    Link *l;
    int err = ERR_HANDLE;
    pthread_mutex_lock(&lock);
    l = find_link(DoPEHdl);
    if (l) {
        err = ERR_PARAMETER;
        if (ModulNo >= 0 && ModulNo < NMOD) {
            module_of(l->dev, ModulNo, Info);
            err = NOERROR;
        }
    }
    pthread_mutex_unlock(&lock);
    return err;
}

/* ---- events ---- */

static int set_hdlr(void *DoPEHdl, int kind, void *Hdlr, void *Parameter)
{
    Link *l;
    int err = ERR_HANDLE;
    pthread_mutex_lock(&lock);
    l = find_link(DoPEHdl);
    if (l) {
        l->hdlr[kind] = Hdlr;
        l->par[kind] = Parameter;
        err = NOERROR;
    }
    pthread_mutex_unlock(&lock);
    return err;
}

#define SET_HDLR(name, kind) \
    EXPORT int DoPESet##name##Hdlr(void *DoPEHdl, void *Hdlr, void *Parameter) \
    { return set_hdlr(DoPEHdl, kind, Hdlr, Parameter); }

SET_HDLR(OnLine, H_LINE)
SET_HDLR(OnDataBlock, H_DATABLOCK)
SET_HDLR(OnCommandError, H_CMDERR)
SET_HDLR(OnPosMsg, H_POS)
SET_HDLR(OnTPosMsg, H_TPOS)
SET_HDLR(OnLPosMsg, H_LPOS)
SET_HDLR(OnSftMsg, H_SFT)
SET_HDLR(OnOffsCMsg, H_OFFSC)
SET_HDLR(OnCheckMsg, H_CHECK)
SET_HDLR(OnRefSignalMsg, H_REFSIG)
SET_HDLR(OnSensorMsg, H_SENSOR)
SET_HDLR(OnIoSHaltMsg, H_IOSHALT)
SET_HDLR(OnKeyMsg, H_KEY)
SET_HDLR(OnRuntimeError, H_RTE)
SET_HDLR(OnOverflow, H_OVERFLOW)
SET_HDLR(OnSystemMsg, H_SYSTEM)
SET_HDLR(OnDebugMsg, H_DEBUG)
SET_HDLR(OnRmcEvent, H_RMC)

static void *sync_hdlr, *sync_par, *sync_overflow_hdlr, *sync_overflow_par;

EXPORT int DoPESetOnSynchronizeDataHdlr(void *Hdlr, void *Parameter)
{
    pthread_mutex_lock(&lock);
    sync_hdlr = Hdlr;
    sync_par = Parameter;
    pthread_mutex_unlock(&lock);
    return NOERROR;
}

EXPORT int DoPESetOnSynchronizeDataOverflowHdlr(void *Hdlr, void *Parameter)
{
    pthread_mutex_lock(&lock);
    sync_overflow_hdlr = Hdlr;
    sync_overflow_par = Parameter;
    pthread_mutex_unlock(&lock);
    return NOERROR;
}

static void advance(Link *l);
static void fill_data(Link *l, Data *d);
static Link *sync_set[32];
static int nsync;

/* Delivers the link's queued messages, in order, to the handlers registered for it; with data
   transmission on, one OnDataBlock of the set size follows. */
EXPORT int DoPEThreadPollHdlr(void *DoPEHdl)
{
    Link *l;
    Msg *msgs;
    OnData *block = NULL;
    InternalOnDataBlock ib;
    void *block_hdlr = NULL, *block_par = NULL;
    LinkData *sync_samples = NULL;
    InternalOnSynchronizeData isd;
    void *sync_fn = NULL, *sync_fn_par = NULL;
    int n, i;
    pthread_mutex_lock(&lock);
    l = find_link(DoPEHdl);
    if (l == NULL) {
        pthread_mutex_unlock(&lock);
        return ERR_HANDLE;
    }
    advance(l);
    n = l->count;
    msgs = malloc(sizeof(Msg) * (n + 1));
    for (i = 0; i < n; i++)
        msgs[i] = l->queue[(l->head + i) % QLEN];
    l->head = (l->head + n) % QLEN;
    l->count = 0;
    if (l->lost) {                          /* OnOverflow follows with the count, which restarts */
        msgs[n].kind = H_OVERFLOW;
        msgs[n++].value = l->lost;
        l->lost = 0;
    }
    if (l->transmit && l->hdlr[H_DATABLOCK]) {
        block_hdlr = l->hdlr[H_DATABLOCK];
        block_par = l->par[H_DATABLOCK];
        block = calloc(l->block_size, sizeof(OnData));
        for (i = 0; i < l->block_size; i++) {
            fill_data(l, &block[i].Data);
            block[i].Data.Time -= (l->block_size - 1 - i) * l->rate;
        }
        memset(&ib, 0, sizeof(ib));
        ib.nData = l->block_size;
        ib.Data = block;
    }
    if (nsync > 0 && sync_set[0] == l && sync_hdlr) {
        sync_samples = calloc(nsync, sizeof(LinkData));
        for (i = 0; i < nsync; i++) {
            if (sync_set[i] != l)
                advance(sync_set[i]);
            sync_samples[i].DoPEHdl = (void *)sync_set[i]->hdl;
            fill_data(sync_set[i], &sync_samples[i].Data);
        }
        memset(&isd, 0, sizeof(isd));
        isd.nData = nsync;
        isd.Sample = sync_samples;
        sync_fn = sync_hdlr;
        sync_fn_par = sync_par;
    }
    pthread_mutex_unlock(&lock);

    for (i = 0; i < n; i++) {
        void *h, *par;
        pthread_mutex_lock(&lock);
        l = find_link(DoPEHdl);
        h = l ? l->hdlr[msgs[i].kind] : NULL;
        par = l ? l->par[msgs[i].kind] : NULL;
        pthread_mutex_unlock(&lock);
        if (h == NULL)
            continue;
        if (msgs[i].kind == H_LINE || msgs[i].kind == H_OVERFLOW)
            ((IntHdlr)h)(DoPEHdl, msgs[i].value, par);
        else
            ((MsgHdlr)h)(DoPEHdl, msgs[i].body, par);
    }
    if (block)
        ((MsgHdlr)block_hdlr)(DoPEHdl, &ib, block_par);
    if (sync_samples)
        ((SyncHdlr)sync_fn)(&isd, sync_fn_par);
    free(sync_samples);
    free(block);
    free(msgs);
    return NOERROR;
}

/* ---- clock, data and motion (all under the lock) ---- */

#define LINK_OR_FAIL(h) \
    Link *l; \
    pthread_mutex_lock(&lock); \
    l = find_link(h); \
    if (l == NULL) { \
        pthread_mutex_unlock(&lock); \
        return ERR_HANDLE; \
    } \
    advance(l)
#define DONE(e) do { pthread_mutex_unlock(&lock); return (e); } while (0)
#define BAD_SENSOR(s) ((s) < 0 || (s) >= NSEN)

/* CtrlState1 and CtrlState2 bits */
#define CTRL1_HALT 0x0010
#define CTRL1_DOWN 0x0020
#define CTRL1_UP 0x0040
#define CTRL1_MOVE 0x0080
#define CTRL1_READY 0x0100
#define CTRL2_CYCLES_ACTIVE 0x0400
#define CTRL2_HIGH_PRESSURE 0x0800

enum { EV_TARGET, EV_SFT_UP, EV_SFT_LOW, EV_LIMIT, EV_TRIGGER, EV_CHECK, EV_HALT };

static void advance(Link *l);

static double link_clock(Link *l, double real)
{
    return l->clock_base + real - l->t_ref;
}

static double user_scale(Link *l, int s)
{
    return l->dev->scale[l->sel].Scale[s];
}

/* A sensor's value in the data: (raw - basic tare - tare) x user scale. */
static double value(Link *l, int s)
{
    return (l->raw[s] - l->basic_tare[s] - l->tare[s]) * user_scale(l, s);
}

/* The raw reading at which sensor s shows v in the data. */
static double to_raw(Link *l, int s, double v)
{
    double us = user_scale(l, s);
    return (us != 0 ? v / us : v) + l->basic_tare[s] + l->tare[s];
}

static double interpolate(const double *xs, const double *ys, int n, double x);

static void update_peaks(Link *l)
{
    int a;
    for (a = 0; a < NCHECK; a++) {
        Check *c = &l->check[a];
        double v = value(l, c->sensor);
        if (c->on && ((c->mode == 2 && v > c->peak) || (c->mode == 3 && v < c->peak)))
            c->peak = v;
    }
    for (a = 0; a < NSEN; a++) {
        double v;
        if (l->peak_mode[a] == 0)
            continue;
        v = value(l, l->peak_sensor[a]);
        if ((l->peak_mode[a] == 1 && v < l->peak[a]) || (l->peak_mode[a] == 2 && v > l->peak[a]))
            l->peak[a] = v;
    }
}

/* Output word n, flashing bits on; the simulated input word n is wired to it. */
static int16_t bit_word(Link *l, int n)
{
    return (int16_t)(l->bit_out[n] | l->flash[n]);
}

static void fill_data(Link *l, Data *d)
{
    int s, moving = l->mv.kind != MV_NONE;
    memset(d, 0, sizeof(*d));
    for (s = 0; s < NSEN; s++) {
        SensorCorrectionTable *t = &l->corr[s];
        d->Sensor[s] = value(l, s);
        if (t->CorrNo > 0)
            d->Sensor[s] += interpolate(t->S2Value, t->S1Correction, t->CorrNo, d->Sensor[s]);
    }
    if (l->stiff.CorrNo > 0)
        d->Sensor[0] -= interpolate(l->stiff.Load, l->stiff.Deformation, l->stiff.CorrNo, d->Sensor[1]);
    for (s = 0; s < NSEN; s++)
        if (l->peak_mode[s])
            d->Sensor[s] = l->peak[s];
    for (s = 0; s < NSEN; s++)
        if (l->dev->machine[l->sel].SDef[s].Connector != 0)
            d->SensorConnected |= (int16_t)(1 << s);
    d->Time = link_clock(l, l->t_last);
    d->Cycles = l->cycles;
    d->BlockCycles = l->block_cycles;
    d->BlockLine = l->next_pending;
    d->ActiveCtrl = (int16_t)l->active_ctrl;
    d->Feedback = value(l, l->active_ctrl);
    d->Command = moving && l->mv.kind == MV_POS ? l->mv.dest : d->Feedback;
    d->CtrlState1 = (int16_t)((l->drive_on ? CTRL1_READY : 0) | (moving ? CTRL1_MOVE : CTRL1_HALT));
    d->CtrlState2 = (int16_t)((l->mv.kind == MV_CYCLE ? CTRL2_CYCLES_ACTIVE : 0) |
                              (l->high_pressure ? CTRL2_HIGH_PRESSURE : 0));
    d->Output = l->out[l->last_out] + l->out_offset[l->last_out];
    for (s = 0; s < 10; s++) {
        d->BitOut[s] = bit_word(l, s);
        d->BitIn[s] = bit_word(l, s);
    }
    d->OutSignals = (int16_t)(l->grip | l->ext | l->xhead | l->hp);
    d->DrvIntfStateOut = (int16_t)(l->bypass ? 0x0400 /* DIOUT.Bypass */ : 0);
    if (l->cal)
        d->CtrlState2 |= 0x1000;            /* CTRL2.CALIBRATION */
    d->UpperLimits = l->upper_limits;
    d->LowerLimits = l->lower_limits;
    d->UpperSft = l->upper_sft;
    d->LowerSft = l->lower_sft;
}

static void post_pos(Link *l, int kind, double clock, int reached)
{
    OnPosMsg m;
    memset(&m, 0, sizeof(m));
    m.internReached = (int16_t)reached;
    m.Time = clock;
    m.Control = (int16_t)l->mv.ctrl;
    m.Position = value(l, l->mv.ctrl);
    m.DControl = (int16_t)l->mv.dctrl;
    m.Destination = l->mv.dest;
    m.usTAN = l->mv.tan;
    post(l, kind, 0, &m, sizeof(m));
}

/* Starts a command now; while the drive is off it does not run and queues OnRuntimeError. */
static void start(Link *l, const Cmd *c)
{
    if (!l->drive_on) {
        OnRuntimeError m;
        memset(&m, 0, sizeof(m));
        m.ErrorNumber = 201;                /* RTE.DRIVE_OFF */
        m.Time = link_clock(l, l->t_last);
        m.Device = (int16_t)c->ctrl;
        m.usTAN = c->tan;
        post(l, H_RTE, 0, &m, sizeof(m));
        return;
    }
    l->mv = *c;
    l->start = value(l, c->ctrl);
    if (c->lmode == 1)
        l->mv.limit += l->start;
    l->phase = c->kind == MV_CYCLE && c->cycles <= 0 ? 2 : 0;
    l->lpos_sent = l->tpos_sent = 0;
    l->halt_at = -1;
    l->active_ctrl = c->ctrl;
}

/* Issues a motion command: held while a block header is open, else started. A speed not above
   zero queues OnCommandError instead; its CommandNumber is the command's MV_ kind (Pos, PosExt
   and Trig 1, FMove 2, Cycle and DynCycles 3, OffsC 4). */
static int issue(Link *l, Cmd *c, int16_t *Tan)
{
    if (BAD_SENSOR(c->ctrl))
        return ERR_PARAMETER;
    c->tan = *Tan = ++l->tan;
    if (!(c->speed > 0) || (c->kind == MV_CYCLE && c->cycles > 0 && !(c->speed1 > 0 && c->speed2 > 0))) {
        OnCommandError m;
        m.CommandNumber = (int16_t)c->kind;
        m.ErrorNumber = 1003;               /* CMD_EERROR.PAR */
        m.usTAN = c->tan;
        post(l, H_CMDERR, 0, &m, sizeof(m));
        return NOERROR;
    }
    if (l->in_header) {
        if (l->nblock < NBLOCK)
            l->block[l->nblock++] = *c;
        return NOERROR;
    }
    l->npending = l->next_pending = 0;
    start(l, c);
    return NOERROR;
}

static int start_pending(Link *l)
{
    if (l->next_pending >= l->npending && l->pending_cycles > 1) {
        l->pending_cycles--;
        l->block_cycles++;
        l->next_pending = 0;
    }
    if (l->next_pending >= l->npending)
        return 0;
    start(l, &l->pending[l->next_pending++]);
    return 1;
}

static void stop(Link *l)
{
    l->mv.kind = MV_NONE;
    l->npending = l->next_pending = l->pending_cycles = 0;
    l->halt_at = -1;
}

static void fire_check(Link *l, int k, double clock)
{
    Check *c = &l->check[k];
    OnCheckMsg m;
    Cmd cmd;
    memset(&m, 0, sizeof(m));
    m.internAction = c->action != 6 /* NOACTION */;
    m.Time = clock;
    m.CheckId = k;
    m.Position = value(l, c->sensor);
    m.SensorNo = c->sensor;
    m.usTAN = c->tan;
    post(l, H_CHECK, 0, &m, sizeof(m));
    if (c->noclear)
        c->armed = 0;
    else
        c->on = 0;
    memset(&cmd, 0, sizeof(cmd));
    cmd.ctrl = cmd.dctrl = c->ctrl;
    cmd.speed = c->speed;
    cmd.lmode = 2;
    cmd.tctrl = -1;
    cmd.tan = c->tan;
    switch (c->action) {
    case 6:                         /* NOACTION */
        break;
    case 2: case 3:                 /* POS, POS_A: Ctrl to Destination */
        cmd.kind = MV_POS;
        cmd.dest = c->dest;
        stop(l);
        start(l, &cmd);
        break;
    case 9: case 10:                /* UP, DOWN */
        cmd.kind = MV_FMOVE;
        cmd.dest = c->action == 9 ? 1e300 : -1e300;
        stop(l);
        start(l, &cmd);
        break;
    case 11:                        /* DRIVE_OFF */
        l->drive_on = 0;
        stop(l);
        break;
    default:                        /* the halts */
        stop(l);
        break;
    }
}

/* The value at which a check comes true while its sensor moves, and the way the sensor must
   move to get there (1 up, -1 down); 0 when no such value exists. */
static int check_level(const Check *c, double *level)
{
    *level = c->mode < 2 ? c->limit : c->peak * c->limit / 100;
    switch (c->mode) {
    case 0: return -1;                            /* BELOW */
    case 1: return 1;                             /* ABOVE */
    case 2: return c->peak > 0 ? -1 : 0;          /* PERCENT_MAX: back down from the peak */
    case 3: return c->peak < 0 ? 1 : 0;           /* PERCENT_MIN: back up from the peak */
    default: return 0;
    }
}

static int check_holds(Link *l, Check *c)
{
    double v = value(l, c->sensor), level;
    int way = check_level(c, &level);
    switch (c->mode) {
    case 0: return v < c->limit;                  /* BELOW */
    case 1: return v > c->limit;                  /* ABOVE */
    case 2: return way < 0 && v <= level;         /* PERCENT_MAX */
    case 3: return way > 0 && v >= level;         /* PERCENT_MIN */
    case 4: return fabs(v) > c->limit;            /* ABS_MAX */
    case 5: return fabs(v) < c->limit;            /* ABS_MIN */
    default: return 0;
    }
}

/* Checks and limit values that hold now. A check fires when its condition comes true; one kept
   by NOCLEAR fires again once the condition has ceased and comes true anew. */
static void eval_levels(Link *l, double clock)
{
    int k, s;
    for (k = 0; k < NCHECK; k++) {
        Check *c = &l->check[k];
        if (!c->on)
            continue;
        if (!check_holds(l, c))
            c->armed = 1;
        else if (c->armed)
            fire_check(l, k, clock);
    }
    for (s = 0; s < NSEN; s++) {
        double v = value(l, s);
        int16_t bit = (int16_t)(1 << s);
        if (!l->lim_on[s])
            continue;
        if (v >= l->lim[s][0])
            l->upper_limits |= bit;
        else if (v <= l->lim[s][1])
            l->upper_limits &= ~bit;
        if (v <= l->lim[s][3])
            l->lower_limits |= bit;
        else if (v >= l->lim[s][2])
            l->lower_limits &= ~bit;
    }
}

/* Raw target of the running command's present phase. */
static double target(Link *l, double *speed)
{
    Cmd *c = &l->mv;
    double dest = c->dest;
    *speed = c->speed;
    if (c->kind == MV_CYCLE && l->phase == 0) {
        dest = c->dest1;
        *speed = c->speed1;
    } else if (c->kind == MV_CYCLE && l->phase == 1) {
        dest = c->dest2;
        *speed = c->speed2;
    }
    if (l->speed_limit[c->ctrl] > 0 && *speed > l->speed_limit[c->ctrl])
        *speed = l->speed_limit[c->ctrl];
    *speed = fabs(*speed / user_scale(l, c->ctrl));
    return c->kind == MV_FMOVE ? dest : to_raw(l, c->ctrl, dest);
}

/* Time until the moving sensor, at x going dir at speed, reaches the raw point p (or INFINITY). */
static double time_to(double x, double dir, double speed, double p)
{
    double d = (p - x) * dir;
    if (d < 0 || speed <= 0)
        return INFINITY;
    return d / speed;
}

static void on_event(Link *l, int ev, int k, double clock)
{
    Cmd *c = &l->mv;
    int s = c->ctrl;
    switch (ev) {
    case EV_TARGET:
        if (c->kind == MV_CYCLE && l->phase == 0) {
            l->phase = 1;
        } else if (c->kind == MV_CYCLE && l->phase == 1) {
            l->cycles++;
            l->phase = --c->cycles > 0 ? 0 : 2;
        } else if (c->kind == MV_OFFSC) {
            OnOffsCMsg m;
            memset(&m, 0, sizeof(m));
            m.Time = clock;
            m.Offset = c->dest - l->start;
            m.usTAN = c->tan;
            post(l, H_OFFSC, 0, &m, sizeof(m));
            c->kind = MV_NONE;
        } else {
            post_pos(l, H_POS, clock, 1);
            c->kind = MV_NONE;
        }
        break;
    case EV_SFT_UP:
    case EV_SFT_LOW: {
        OnSftMsg m;
        memset(&m, 0, sizeof(m));
        m.Upper = ev == EV_SFT_UP;
        m.Time = clock;
        m.Control = (int16_t)s;
        m.Position = value(l, s);
        m.usTAN = c->tan;
        post(l, H_SFT, 0, &m, sizeof(m));
        if (ev == EV_SFT_UP)
            l->upper_sft |= (int16_t)(1 << s);
        else
            l->lower_sft |= (int16_t)(1 << s);
        stop(l);
        break;
    }
    case EV_LIMIT:
        l->lpos_sent = 1;
        post_pos(l, H_LPOS, clock, 1);
        break;
    case EV_TRIGGER:
        l->tpos_sent = 1;
        post_pos(l, H_TPOS, clock, 1);
        break;
    case EV_CHECK:
        fire_check(l, k, clock);
        break;
    case EV_HALT:
        stop(l);
        break;
    }
}

/* The command value of points (Time rising) at time t of one pass: held (POS), linear
   (POS_LINEAR) or cosine (POS_COSINE) between the points. */
static double pc_value(const PcCmdData *p, int n, int mode, double t)
{
    int i;
    if (t <= p[0].Time)
        return p[0].StimulationSignal;
    for (i = 1; i < n; i++)
        if (t < p[i].Time) {
            double f = (t - p[i - 1].Time) / (p[i].Time - p[i - 1].Time);
            double a = p[i - 1].StimulationSignal, b = p[i].StimulationSignal;
            if (mode == 0)
                return a;
            if (mode == 2)
                f = (1 - cos(M_PI * f)) / 2;
            return a + (b - a) * f;
        }
    return p[n - 1].StimulationSignal;
}

/* The command of all passes at time t, scaled: value x Scale + Offset. */
static double pc_at(const PcCmdData *p, int n, int mode, int cycles, double scale, double offset, double t)
{
    double period = p[n - 1].Time;
    if (period > 0 && t < period * cycles)
        t = fmod(t, period);
    else if (period > 0)
        t = period;
    return pc_value(p, n, mode, t) * scale + offset;
}

/* Moves the inline command's control to where its points are at real time t; returns 1 once
   the last point is reached (OnPosMsg queued), else 0. */
static int run_pccmd(Link *l, double t)
{
    Cmd *c = &l->mv;
    double te = (l->pc_paused >= 0 ? l->pc_paused : link_clock(l, t)) - l->pc_t0;
    double total = l->pc[l->npc - 1].Time * l->pc_cycles;
    int done = te >= total;
    c->dest = pc_at(l->pc, l->npc, l->pc_mode, l->pc_cycles, l->pc_scale, l->pc_offset, done ? total : te);
    l->raw[c->ctrl] = to_raw(l, c->ctrl, c->dest);
    update_peaks(l);
    if (done) {
        post_pos(l, H_POS, link_clock(l, t), 1);
        c->kind = MV_NONE;
        l->npc = 0;
    }
    return done;
}

/* Runs the link's motion up to the present, event by event. */
static void advance(Link *l)
{
    double t = now(), left = t - l->t_last;
    int guard;
    l->t_last = t;
    eval_levels(l, link_clock(l, t - left));
    for (guard = 0; guard < 100000; guard++) {
        Cmd *c = &l->mv;
        double speed, p, x, dir, tt, te, clock = link_clock(l, t - left);
        int s, ev = EV_TARGET, k = -1, i;
        if (c->kind == MV_NONE && !start_pending(l))
            break;
        if (c->kind == MV_PCCMD) {
            if (!run_pccmd(l, t))
                break;
            continue;
        }
        s = c->ctrl;
        x = l->raw[s];
        p = target(l, &speed);
        dir = p >= x ? 1 : -1;
        tt = fabs(p - x) / (speed > 0 ? speed : 1e-300);
        if (l->sft_on[s]) {
            double up = to_raw(l, s, l->cp[s].UpperSoftEnd), low = to_raw(l, s, l->cp[s].LowerSoftEnd);
            if (l->cp[s].SoftEndReaktion == 1 && p > up && (te = time_to(x, dir, speed, up)) <= tt) {
                tt = te;
                ev = EV_SFT_UP;
            }
            if (l->cp[s].SoftEndReaktion == 1 && p < low && (te = time_to(x, dir, speed, low)) <= tt) {
                tt = te;
                ev = EV_SFT_LOW;
            }
        }
        if ((c->lmode == 0 || c->lmode == 1) && !l->lpos_sent &&
            (te = time_to(x, dir, speed, to_raw(l, s, c->limit))) < tt) {
            tt = te;
            ev = EV_LIMIT;
        }
        if (c->tctrl == s && !l->tpos_sent &&
            (te = time_to(x, dir, speed, to_raw(l, s, c->trigger))) < tt) {
            tt = te;
            ev = EV_TRIGGER;
        }
        for (i = 0; i < NCHECK; i++) {
            Check *ck = &l->check[i];
            double level;
            if (!ck->on || !ck->armed || ck->sensor != s || check_level(ck, &level) != (dir > 0 ? 1 : -1))
                continue;
            te = time_to(x, dir, speed, to_raw(l, s, level));
            if (te < tt) {
                tt = te;
                ev = EV_CHECK;
                k = i;
            }
        }
        if (l->halt_at >= 0 && (te = l->halt_at - clock) < tt) {
            tt = te < 0 ? 0 : te;
            ev = EV_HALT;
        }
        if (tt > left) {
            l->raw[s] += dir * speed * left;
            update_peaks(l);
            break;
        }
        l->raw[s] = ev == EV_TARGET ? p : x + dir * speed * tt;
        left -= tt;
        update_peaks(l);
        on_event(l, ev, k, link_clock(l, t - left));
    }
    eval_levels(l, link_clock(l, t));
}

/* ---- data ---- */

EXPORT int DoPECurrentData(void *DoPEHdl, Data *Sample)
{
    LINK_OR_FAIL(DoPEHdl);
    fill_data(l, Sample);
    DONE(NOERROR);
}

EXPORT int DoPESetTime(void *DoPEHdl, int16_t Mode, double Time)
{
    LINK_OR_FAIL(DoPEHdl);
    l->clock_base = Time;
    l->t_ref = l->t_last;
    DONE(NOERROR);
}

EXPORT int DoPEFilterTime(void *DoPEHdl, int16_t SensorNo, double FilterTime)
{
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_SENSOR(SensorNo) || FilterTime < 0)
        DONE(ERR_PARAMETER);
    l->filter[SensorNo] = FilterTime;
    DONE(NOERROR);
}

EXPORT int DoPESetDataTransmissionRate(void *DoPEHdl, double Refresh)
{
    LINK_OR_FAIL(DoPEHdl);
    if (Refresh <= 0)
        DONE(ERR_PARAMETER);
    l->rate = Refresh;
    DONE(NOERROR);
}

EXPORT int DoPETransmitData(void *DoPEHdl, int16_t Enable)
{
    LINK_OR_FAIL(DoPEHdl);
    l->transmit = Enable != 0;
    DONE(NOERROR);
}

EXPORT int DoPESetOnDataBlockSize(void *DoPEHdl, int Refresh)
{
    LINK_OR_FAIL(DoPEHdl);
    if (Refresh < 1)
        DONE(ERR_PARAMETER);
    l->block_size = Refresh;
    DONE(NOERROR);
}

EXPORT int DoPEGetOnDataBlockSize(void *DoPEHdl, int *Refresh)
{
    LINK_OR_FAIL(DoPEHdl);
    *Refresh = l->block_size;
    DONE(NOERROR);
}

/* ---- motion ---- */

static Cmd new_cmd(int kind, int16_t ctrl, double speed, double dest)
{
    Cmd c;
    memset(&c, 0, sizeof(c));
    c.kind = kind;
    c.ctrl = c.dctrl = ctrl;
    c.speed = speed;
    c.dest = dest;
    c.lmode = 2;
    c.tctrl = -1;
    return c;
}

static int move_cmd(void *DoPEHdl, Cmd c, int16_t *Tan)
{
    int err;
    LINK_OR_FAIL(DoPEHdl);
    err = issue(l, &c, Tan);
    DONE(err);
}

EXPORT int DoPEOn(void *DoPEHdl)
{
    LINK_OR_FAIL(DoPEHdl);
    l->drive_on = 1;
    DONE(NOERROR);
}

EXPORT int DoPEOff(void *DoPEHdl)
{
    LINK_OR_FAIL(DoPEHdl);
    stop(l);
    l->drive_on = 0;
    DONE(NOERROR);
}

EXPORT int DoPEEmergencyMove(void *DoPEHdl, int16_t State)
{
    LINK_OR_FAIL(DoPEHdl);
    if (State)
        stop(l);
    DONE(NOERROR);
}

EXPORT int DoPEEmergencyOff(void *DoPEHdl, int16_t Status)
{
    LINK_OR_FAIL(DoPEHdl);
    if (Status) {
        OnSystemMsg m;
        memset(&m, 0, sizeof(m));
        m.MsgNumber = 10011;                /* SYSTEM_MSG.EMERGENCY_OFF */
        m.Time = link_clock(l, l->t_last);
        put_name(m.Text, 440, "Emergency off: the drive is off");
        post(l, H_SYSTEM, 0, &m, sizeof(m));
        stop(l);
        l->drive_on = 0;
    }
    DONE(NOERROR);
}

EXPORT int DoPESetCtrl(void *DoPEHdl, int Enable, int16_t *Tan)
{
    LINK_OR_FAIL(DoPEHdl);
    l->ctrl_on = Enable != 0;
    *Tan = ++l->tan;
    DONE(NOERROR);
}

/* Halts the move on MoveCtrl (-1: every move) after Delay seconds. */
static int halt(void *DoPEHdl, int MoveCtrl, double Delay, int16_t *Tan)
{
    LINK_OR_FAIL(DoPEHdl);
    *Tan = ++l->tan;
    if (l->mv.kind != MV_NONE && (MoveCtrl < 0 || l->mv.ctrl == MoveCtrl)) {
        if (Delay > 0)
            l->halt_at = link_clock(l, l->t_last) + Delay;
        else
            stop(l);
    }
    DONE(NOERROR);
}

EXPORT int DoPEHalt(void *DoPEHdl, int16_t MoveCtrl, int16_t *Tan)
{
    return halt(DoPEHdl, MoveCtrl, 0, Tan);
}

EXPORT int DoPEHalt_A(void *DoPEHdl, int16_t MoveCtrl, double Dec, int16_t *Tan)
{
    return halt(DoPEHdl, MoveCtrl, 0, Tan);
}

EXPORT int DoPEHaltW(void *DoPEHdl, int16_t MoveCtrl, double Delay, int16_t *Tan)
{
    return halt(DoPEHdl, MoveCtrl, Delay / 1000, Tan);
}

EXPORT int DoPEHaltW_A(void *DoPEHdl, int16_t MoveCtrl, double Dec, double Delay, int16_t *Tan)
{
    return halt(DoPEHdl, MoveCtrl, Delay / 1000, Tan);
}

EXPORT int DoPESHalt(void *DoPEHdl, int16_t *Tan)
{
    return halt(DoPEHdl, -1, 0, Tan);
}

EXPORT int DoPEFMove(void *DoPEHdl, int16_t Direction, int16_t MoveCtrl, double Speed, int16_t *Tan)
{
    if (Direction == 0)
        return halt(DoPEHdl, MoveCtrl, 0, Tan);
    return move_cmd(DoPEHdl, new_cmd(MV_FMOVE, MoveCtrl, Speed, Direction == 1 ? 1e300 : -1e300), Tan);
}

EXPORT int DoPEFMove_A(void *DoPEHdl, int16_t Direction, int16_t MoveCtrl, double Acc, double Speed, int16_t *Tan)
{
    return DoPEFMove(DoPEHdl, Direction, MoveCtrl, Speed, Tan);
}

EXPORT int DoPEPos(void *DoPEHdl, int16_t MoveCtrl, double Speed, double Destination, int16_t *Tan)
{
    return move_cmd(DoPEHdl, new_cmd(MV_POS, MoveCtrl, Speed, Destination), Tan);
}

EXPORT int DoPEPos_A(void *DoPEHdl, int16_t MoveCtrl, double Acc, double Speed, double Dec, double Destination, int16_t *Tan)
{
    return DoPEPos(DoPEHdl, MoveCtrl, Speed, Destination, Tan);
}

EXPORT int DoPEPosExt(void *DoPEHdl, int16_t MoveCtrl, double Speed, int16_t LimitMode, double Limit,
                      int16_t DestinationCtrl, double Destination, int16_t DestinationMode, int16_t *Tan)
{
    Cmd c = new_cmd(MV_POS, MoveCtrl, Speed, Destination);
    c.dctrl = DestinationCtrl;
    c.lmode = LimitMode;
    c.limit = Limit;
    return move_cmd(DoPEHdl, c, Tan);
}

EXPORT int DoPEPosExt_A(void *DoPEHdl, int16_t MoveCtrl, double Acc, double Speed, double DecLimit, int16_t LimitMode,
                        double Limit, int16_t DestinationCtrl, double DecDestination, double Destination,
                        int16_t DestinationMode, int16_t *Tan)
{
    return DoPEPosExt(DoPEHdl, MoveCtrl, Speed, LimitMode, Limit, DestinationCtrl, Destination, DestinationMode, Tan);
}

EXPORT int DoPETrig(void *DoPEHdl, int16_t MoveCtrl, double Speed, double Limit, int16_t TriggerCtrl, double Trigger, int16_t *Tan)
{
    Cmd c = new_cmd(MV_POS, MoveCtrl, Speed, Limit);
    c.tctrl = TriggerCtrl;
    c.trigger = Trigger;
    return move_cmd(DoPEHdl, c, Tan);
}

EXPORT int DoPETrig_A(void *DoPEHdl, int16_t MoveCtrl, double Acc, double Speed, double Dec, double Limit,
                      int16_t TriggerCtrl, double Trigger, int16_t *Tan)
{
    return DoPETrig(DoPEHdl, MoveCtrl, Speed, Limit, TriggerCtrl, Trigger, Tan);
}

/* XpCont, Ext2Ctrl and FDPoti hand the control to another source; the position stays. */
static int hand_over(void *DoPEHdl, int16_t MoveCtrl, int16_t *Tan)
{
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_SENSOR(MoveCtrl))
        DONE(ERR_PARAMETER);
    stop(l);
    l->active_ctrl = MoveCtrl;
    *Tan = ++l->tan;
    DONE(NOERROR);
}

EXPORT int DoPEXpCont(void *DoPEHdl, int16_t MoveCtrl, double Limit, int16_t *Tan)
{
    return hand_over(DoPEHdl, MoveCtrl, Tan);
}

EXPORT int DoPEExt2Ctrl(void *DoPEHdl, int16_t MoveCtrl, double OffsetCtrl, int16_t SensorNo, double OffsetSensor,
                        int16_t Mode, double Scale, int16_t *Tan)
{
    if (BAD_SENSOR(SensorNo))
        return ERR_PARAMETER;
    return hand_over(DoPEHdl, MoveCtrl, Tan);
}

EXPORT int DoPEFDPoti(void *DoPEHdl, int16_t MoveCtrl, double MaxSpeed, int16_t SensorNo, int16_t DxTrigger,
                      int16_t Mode, double Scale, int16_t *Tan)
{
    if (BAD_SENSOR(SensorNo))
        return ERR_PARAMETER;
    return hand_over(DoPEHdl, MoveCtrl, Tan);
}

EXPORT int DoPECycle(void *DoPEHdl, int16_t MoveCtrl, double Speed1, double Dest1, double Halt1, double Speed2,
                     double Dest2, double Halt2, int Cycles, double Speed, double Destination, int16_t *Tan)
{
    Cmd c = new_cmd(MV_CYCLE, MoveCtrl, Speed, Destination);
    c.speed1 = Speed1;
    c.dest1 = Dest1;
    c.speed2 = Speed2;
    c.dest2 = Dest2;
    c.cycles = Cycles;
    return move_cmd(DoPEHdl, c, Tan);
}

/* Runs as a Cycle between Offset + Amplitude and Offset - Amplitude at the mean speed of the
   waveform's frequency, HalfCycles / 2 times, then to Destination. */
EXPORT int DoPEDynCycles(void *DoPEHdl, int16_t WaveForm, int16_t Modify, int16_t PeakCtrl, int16_t MoveCtrl,
                         int16_t RelativeDestination, double SpeedToStart, double Offset, double Amplitude,
                         double HaltAtPlusAmplitude, double HaltAtMinusAmplitude, double Frequency, int HalfCycles,
                         double SpeedToDestination, double Destination, int16_t SweepFrequencyMode,
                         double SweepEndFrequency, double SweepFrequencyTime, int SweepFrequencyCount,
                         int16_t SweepOffsetMode, double SweepEndOffset, double SweepOffsetTime, int SweepOffsetCount,
                         int16_t SweepAmplitudeMode, double SweepEndAmplitude, double SweepAmplitudeTime,
                         int SweepAmplitudeCount, int16_t SuperpositionMode, double SuperpositionFrequency,
                         double SuperpositionAmplitude, int16_t BimodalCtrlMode, int16_t BimodalCtrlSensor,
                         double BimodalValue1, double BimodalValue2, double BimodalScale, int16_t *Tan)
{
    Cmd c = new_cmd(MV_CYCLE, MoveCtrl, SpeedToDestination, Destination);
    if (Frequency <= 0 || Amplitude < 0)
        return ERR_PARAMETER;
    c.speed1 = c.speed2 = 4 * Amplitude * Frequency;
    c.dest1 = Offset + Amplitude;
    c.dest2 = Offset - Amplitude;
    c.cycles = HalfCycles / 2;
    return move_cmd(DoPEHdl, c, Tan);
}

EXPORT int DoPESetPeakCtrl(void *DoPEHdl, int16_t Cycles)
{
    LINK_OR_FAIL(DoPEHdl);
    if (l->mv.kind != MV_CYCLE)
        DONE(ERR_PARAMETER);
    l->mv.cycles = Cycles;
    DONE(NOERROR);
}

EXPORT int DoPEOffsC(void *DoPEHdl, double Speed, double PosDiff, int16_t *Tan)
{
    int err;
    Cmd c;
    LINK_OR_FAIL(DoPEHdl);
    c = new_cmd(MV_OFFSC, 0, Speed, value(l, 0) + PosDiff);
    err = issue(l, &c, Tan);
    DONE(err);
}

EXPORT int DoPESpeedLimit(void *DoPEHdl, int16_t Ctrl, double Speed)
{
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_SENSOR(Ctrl) || Speed < 0)
        DONE(ERR_PARAMETER);
    l->speed_limit[Ctrl] = Speed;
    l->cp[Ctrl].MaxSpeed = Speed;
    DONE(NOERROR);
}

EXPORT int DoPEDefaultAcc(void *DoPEHdl, int16_t MoveCtrl, double Speed)
{
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_SENSOR(MoveCtrl))
        DONE(ERR_PARAMETER);
    l->cp[MoveCtrl].Acceleration = Speed;
    DONE(NOERROR);
}

/* ---- command blocks ---- */

EXPORT int DoPEBlockHeader(void *DoPEHdl, int Cycles, int16_t ModeFlags)
{
    LINK_OR_FAIL(DoPEHdl);
    l->in_header = 1;
    l->nblock = 0;
    l->block_cycles = Cycles;
    DONE(NOERROR);
}

EXPORT int DoPEBlockExecute(void *DoPEHdl, int16_t Operation, int16_t *Tan)
{
    LINK_OR_FAIL(DoPEHdl);
    *Tan = ++l->tan;
    if (Operation == 1) {                   /* START */
        stop(l);
        memcpy(l->pending, l->block, sizeof(Cmd) * l->nblock);
        l->npending = l->nblock;
        l->pending_cycles = l->block_cycles > 0 ? l->block_cycles : 1;
        l->block_cycles = 0;
        advance(l);
    }
    l->in_header = 0;
    l->nblock = 0;
    DONE(NOERROR);
}

/* ---- tare ---- */

static int tare_op(void *DoPEHdl, int16_t SensorNo, int basic, int op, double *v)
{
    double *t;
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_SENSOR(SensorNo))
        DONE(ERR_PARAMETER);
    t = basic ? &l->basic_tare[SensorNo] : &l->tare[SensorNo];
    switch (op) {
    case 0:                                 /* enable: take the current value */
        *t = 0;
        *t = *v != 0 ? l->raw[SensorNo] - l->basic_tare[SensorNo] - l->tare[SensorNo] : 0;
        break;
    case 1:                                 /* set value */
        *t = *v;
        break;
    case 2: {                               /* set display: the data shows v */
        double us = user_scale(l, SensorNo);
        *t = 0;
        *t = l->raw[SensorNo] - l->basic_tare[SensorNo] - l->tare[SensorNo] - (us != 0 ? *v / us : *v);
        break;
    }
    default:                                /* get value */
        *v = *t;
        break;
    }
    eval_levels(l, link_clock(l, l->t_last));
    DONE(NOERROR);
}

EXPORT int DoPEBasicTare(void *DoPEHdl, int16_t SensorNo, int Enable)
{
    double v = Enable;
    return tare_op(DoPEHdl, SensorNo, 1, 0, &v);
}

EXPORT int DoPEBasicTareSetValue(void *DoPEHdl, int16_t SensorNo, double Value)
{
    return tare_op(DoPEHdl, SensorNo, 1, 1, &Value);
}

EXPORT int DoPEBasicTareSetDisplay(void *DoPEHdl, int16_t SensorNo, double Value)
{
    return tare_op(DoPEHdl, SensorNo, 1, 2, &Value);
}

EXPORT int DoPEBasicTareGetValue(void *DoPEHdl, int16_t SensorNo, double *Value)
{
    return tare_op(DoPEHdl, SensorNo, 1, 3, Value);
}

EXPORT int DoPETare(void *DoPEHdl, int16_t SensorNo, int Enable)
{
    double v = Enable;
    return tare_op(DoPEHdl, SensorNo, 0, 0, &v);
}

EXPORT int DoPETareSetValue(void *DoPEHdl, int16_t SensorNo, double Value)
{
    return tare_op(DoPEHdl, SensorNo, 0, 1, &Value);
}

EXPORT int DoPETareSetDisplay(void *DoPEHdl, int16_t SensorNo, double Value)
{
    return tare_op(DoPEHdl, SensorNo, 0, 2, &Value);
}

EXPORT int DoPETareGetValue(void *DoPEHdl, int16_t SensorNo, double *Value)
{
    return tare_op(DoPEHdl, SensorNo, 0, 3, Value);
}

/* Reference signals: the sensor's reference mark is where it stands now. */
static int ref_signal(void *DoPEHdl, int16_t SensorNo, int tare, double Value, int16_t *Tan)
{
    OnRefSignalMsg m;
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_SENSOR(SensorNo))
        DONE(ERR_PARAMETER);
    if (tare)
        l->tare[SensorNo] = l->raw[SensorNo] - l->basic_tare[SensorNo] - Value / user_scale(l, SensorNo);
    memset(&m, 0, sizeof(m));
    m.Time = link_clock(l, l->t_last);
    m.SensorNo = SensorNo;
    m.Position = value(l, SensorNo);
    m.usTAN = *Tan = ++l->tan;
    post(l, H_REFSIG, 0, &m, sizeof(m));
    DONE(NOERROR);
}

EXPORT int DoPESetRefSignalMode(void *DoPEHdl, int16_t SensorNo, int16_t Mode, int16_t *Tan)
{
    return ref_signal(DoPEHdl, SensorNo, 0, 0, Tan);
}

EXPORT int DoPESetRefSignalTare(void *DoPEHdl, int16_t SensorNo, int16_t Mode, double Value, int16_t *Tan)
{
    return ref_signal(DoPEHdl, SensorNo, 1, Value, Tan);
}

/* ---- checks and limit values ---- */

EXPORT int DoPESetCheck(void *DoPEHdl, int16_t CheckId, int16_t SensorNo, double Limit, int16_t Mode, int16_t Action,
                        int16_t Ctrl, double Acc, double Speed, double Dec, double Destination, int16_t *Tan)
{
    Check *c;
    int k = (uint16_t)CheckId & 0x7FFF;     /* CHK_ID.NOCLEAR is bit 15 */
    LINK_OR_FAIL(DoPEHdl);
    if (k >= NCHECK || BAD_SENSOR(SensorNo) || BAD_SENSOR(Ctrl))
        DONE(ERR_PARAMETER);
    c = &l->check[k];
    c->on = c->armed = 1;
    c->noclear = ((uint16_t)CheckId & 0x8000) != 0;
    c->peak = value(l, SensorNo);
    c->sensor = SensorNo;
    c->limit = Limit;
    c->mode = Mode;
    c->action = Action;
    c->ctrl = Ctrl;
    c->speed = Speed;
    c->dest = Destination;
    c->tan = *Tan = ++l->tan;
    DONE(NOERROR);
}

EXPORT int DoPEClrCheck(void *DoPEHdl, int16_t CheckId)
{
    int k;
    LINK_OR_FAIL(DoPEHdl);
    for (k = 0; k < NCHECK; k++)
        if (k == CheckId || CheckId == -1 /* ID_ALL */)
            l->check[k].on = 0;
    DONE(CheckId == -1 || (CheckId >= 0 && CheckId < NCHECK) ? NOERROR : ERR_PARAMETER);
}

EXPORT int DoPESetCheckLimit(void *DoPEHdl, int16_t SensorNo, double UprLimitSet, double UprLimitReset,
                             double LwrLimitReset, double LwrLimitSet)
{
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_SENSOR(SensorNo) || UprLimitReset > UprLimitSet || LwrLimitReset < LwrLimitSet)
        DONE(ERR_PARAMETER);
    l->lim[SensorNo][0] = UprLimitSet;
    l->lim[SensorNo][1] = UprLimitReset;
    l->lim[SensorNo][2] = LwrLimitReset;
    l->lim[SensorNo][3] = LwrLimitSet;
    l->lim_on[SensorNo] = 1;
    eval_levels(l, link_clock(l, l->t_last));
    DONE(NOERROR);
}

EXPORT int DoPEClrCheckLimit(void *DoPEHdl)
{
    LINK_OR_FAIL(DoPEHdl);
    memset(l->lim_on, 0, sizeof(l->lim_on));
    l->upper_limits = l->lower_limits = 0;
    DONE(NOERROR);
}

EXPORT int DoPESetCheckLimitIO(void *DoPEHdl, int16_t Value)
{
    LINK_OR_FAIL(DoPEHdl);
    l->limit_io = Value;
    DONE(NOERROR);
}

/* ---- peak values ---- */

EXPORT int DoPEConfPeakValue(void *DoPEHdl, int16_t SensorNo, int16_t DataAddress, int16_t Mode)
{
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_SENSOR(SensorNo) || BAD_SENSOR(DataAddress) || Mode < 0 || Mode > 2)
        DONE(ERR_PARAMETER);
    l->peak_sensor[DataAddress] = SensorNo;
    l->peak_mode[DataAddress] = Mode;
    l->peak[DataAddress] = value(l, SensorNo);
    DONE(NOERROR);
}

/* ---- controller settings ---- */

static int pid(void *DoPEHdl, int16_t MoveCtrl, int hp, int first, int n, double *v, int write)
{
    int i;
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_SENSOR(MoveCtrl))
        DONE(ERR_PARAMETER);
    if (hp < 0)
        hp = l->high_pressure;
    for (i = 0; i < n; i++) {
        if (write)
            l->pid[hp != 0][MoveCtrl][first + i] = v[i];
        else
            v[i] = l->pid[hp != 0][MoveCtrl][first + i];
    }
    DONE(NOERROR);
}

EXPORT int DoPEPosPID(void *DoPEHdl, int16_t MoveCtrl, double PosP, double PosI, double PosD)
{
    double v[3] = { PosP, PosI, PosD };
    return pid(DoPEHdl, MoveCtrl, -1, 0, 3, v, 1);
}

EXPORT int DoPEWrPosPID(void *DoPEHdl, int16_t MoveCtrl, uint32_t HighPressure, double PosP, double PosI, double PosD)
{
    double v[3] = { PosP, PosI, PosD };
    return pid(DoPEHdl, MoveCtrl, HighPressure != 0, 0, 3, v, 1);
}

EXPORT int DoPERdPosPID(void *DoPEHdl, int16_t MoveCtrl, uint32_t HighPressure, double *PosP, double *PosI, double *PosD)
{
    double v[3] = { *PosP, *PosI, *PosD };
    int err = pid(DoPEHdl, MoveCtrl, HighPressure != 0, 0, 3, v, 0);
    *PosP = v[0];
    *PosI = v[1];
    *PosD = v[2];
    return err;
}

EXPORT int DoPESpeedPID(void *DoPEHdl, int16_t MoveCtrl, double SpeedP, double SpeedI, double SpeedD)
{
    double v[3] = { SpeedP, SpeedI, SpeedD };
    return pid(DoPEHdl, MoveCtrl, -1, 3, 3, v, 1);
}

EXPORT int DoPEWrSpeedPID(void *DoPEHdl, int16_t MoveCtrl, uint32_t HighPressure, double SpeedP, double SpeedI, double SpeedD)
{
    double v[3] = { SpeedP, SpeedI, SpeedD };
    return pid(DoPEHdl, MoveCtrl, HighPressure != 0, 3, 3, v, 1);
}

EXPORT int DoPERdSpeedPID(void *DoPEHdl, int16_t MoveCtrl, uint32_t HighPressure, double *SpeedP, double *SpeedI, double *SpeedD)
{
    double v[3] = { *SpeedP, *SpeedI, *SpeedD };
    int err = pid(DoPEHdl, MoveCtrl, HighPressure != 0, 3, 3, v, 0);
    *SpeedP = v[0];
    *SpeedI = v[1];
    *SpeedD = v[2];
    return err;
}

EXPORT int DoPEFeedForward(void *DoPEHdl, int16_t MoveCtrl, double SpeedFFP, double PosDelay)
{
    double v[2] = { SpeedFFP, PosDelay };
    return pid(DoPEHdl, MoveCtrl, -1, 6, 2, v, 1);
}

EXPORT int DoPEWrFeedForward(void *DoPEHdl, int16_t MoveCtrl, uint32_t HighPressure, double SpeedFFP, double PosDelay)
{
    double v[2] = { SpeedFFP, PosDelay };
    return pid(DoPEHdl, MoveCtrl, HighPressure != 0, 6, 2, v, 1);
}

EXPORT int DoPERdFeedForward(void *DoPEHdl, int16_t MoveCtrl, uint32_t HighPressure, double *SpeedFFP, double *PosDelay)
{
    double v[2] = { *SpeedFFP, *PosDelay };
    int err = pid(DoPEHdl, MoveCtrl, HighPressure != 0, 6, 2, v, 0);
    *SpeedFFP = v[0];
    *PosDelay = v[1];
    return err;
}

EXPORT int DoPERdCtrlParameter(void *DoPEHdl, int16_t MoveCtrl, CtrlParameter *Parameter)
{
    double *p;
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_SENSOR(MoveCtrl))
        DONE(ERR_PARAMETER);
    *Parameter = l->cp[MoveCtrl];
    p = l->pid[l->high_pressure][MoveCtrl];
    Parameter->PosP = p[0];
    Parameter->PosI = p[1];
    Parameter->PosD = p[2];
    Parameter->SpeedP = p[3];
    Parameter->SpeedI = p[4];
    Parameter->SpeedD = p[5];
    Parameter->SpeedFFP = p[6];
    Parameter->PosDelay = p[7];
    DONE(NOERROR);
}

/* Settings kept in the control's CtrlParameter. */
#define CTRL_SETTING(MoveCtrl, assignments) \
    LINK_OR_FAIL(DoPEHdl); \
    if (BAD_SENSOR(MoveCtrl)) \
        DONE(ERR_PARAMETER); \
    { CtrlParameter *cp = &l->cp[MoveCtrl]; assignments } \
    DONE(NOERROR)

EXPORT int DoPEOptimizeFeedForward(void *DoPEHdl, int16_t MoveCtrl, int16_t Mode, double Offset, double Amplitude,
                                   double Frequency, int16_t *Tan)
{
    CTRL_SETTING(MoveCtrl, (void)cp; *Tan = ++l->tan;);
}

EXPORT int DoPEDestWnd(void *DoPEHdl, int16_t MoveCtrl, double WndSize, double WndTime)
{
    CTRL_SETTING(MoveCtrl, cp->DestinationWnd = WndSize; cp->DestinationTime = WndTime;);
}

EXPORT int DoPESft(void *DoPEHdl, int16_t MoveCtrl, double UpperSft, double LowerSft, int16_t Reaction)
{
    if (UpperSft < LowerSft)
        return ERR_PARAMETER;
    CTRL_SETTING(MoveCtrl, cp->UpperSoftEnd = UpperSft; cp->LowerSoftEnd = LowerSft;
                 cp->SoftEndReaktion = Reaction; l->sft_on[MoveCtrl] = 1;);
}

EXPORT int DoPECtrlDeviation(void *DoPEHdl, int16_t MoveCtrl, double Deviation, int16_t Reaction)
{
    CTRL_SETTING(MoveCtrl, cp->Deviation = Deviation; cp->DevReaction = Reaction;);
}

EXPORT int DoPESetDither(void *DoPEHdl, int16_t MoveCtrl, double Frequency, double Amplitude)
{
    CTRL_SETTING(MoveCtrl, cp->DitherFrequency = Frequency; cp->DitherAmplitude = Amplitude;);
}

EXPORT int DoPEDeadbandCtrl(void *DoPEHdl, int16_t MoveCtrl, double Deadband, int16_t PercentP)
{
    CTRL_SETTING(MoveCtrl, cp->Deadband = Deadband; cp->PercentP = PercentP;);
}

EXPORT int DoPESetNominalAccSpeed(void *DoPEHdl, int16_t MoveCtrl, double Acc, double Speed)
{
    CTRL_SETTING(MoveCtrl, cp->Acceleration = Acc; cp->Speed = Speed;);
}

EXPORT int DoPECtrlSpeedTimeBase(void *DoPEHdl, double Time)
{
    LINK_OR_FAIL(DoPEHdl);
    if (Time <= 0)
        DONE(ERR_PARAMETER);
    l->speed_time_base = Time;
    DONE(NOERROR);
}

/* ---- machine setup ---- */

#define BAD_MACHINE(m) ((m) < 0 || (m) >= NMACH)

EXPORT int DoPERdMachine(void *DoPEHdl, int16_t MachineNo, Machine *M)
{
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_MACHINE(MachineNo))
        DONE(ERR_PARAMETER);
    *M = l->dev->machine[MachineNo];
    DONE(NOERROR);
}

EXPORT int DoPEWrMachine(void *DoPEHdl, int16_t MachineNo, Machine *M)
{
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_MACHINE(MachineNo))
        DONE(ERR_PARAMETER);
    l->dev->machine[MachineNo] = *M;
    DONE(NOERROR);
}

EXPORT int DoPERdGeneralData(void *DoPEHdl, GeneralData *G)
{
    LINK_OR_FAIL(DoPEHdl);
    *G = l->dev->general;
    DONE(NOERROR);
}

EXPORT int DoPEWrGeneralData(void *DoPEHdl, GeneralData *G)
{
    LINK_OR_FAIL(DoPEHdl);
    l->dev->general = *G;
    DONE(NOERROR);
}

EXPORT int DoPEMachineScale(void *DoPEHdl, int16_t MachineNo, InternalUserScale *US)
{
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_MACHINE(MachineNo))
        DONE(ERR_PARAMETER);
    l->dev->scale[MachineNo] = *US;
    DONE(NOERROR);
}

EXPORT int DoPESelMachine(void *DoPEHdl, int16_t MachineNo, InternalUserScale *US)
{
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_MACHINE(MachineNo))
        DONE(ERR_PARAMETER);
    l->sel = MachineNo;
    *US = l->dev->scale[MachineNo];
    DONE(NOERROR);
}

EXPORT int DoPERdMachineNumber(void *DoPEHdl, int16_t *MachineNo)
{
    LINK_OR_FAIL(DoPEHdl);
    *MachineNo = l->sel;
    DONE(NOERROR);
}

EXPORT int DoPEInitialize(void *DoPEHdl)
{
    LINK_OR_FAIL(DoPEHdl);
    stop(l);
    l->upper_sft = l->lower_sft = 0;
    DONE(NOERROR);
}

EXPORT int DoPEInitializeResetXHead(void *DoPEHdl)
{
    LINK_OR_FAIL(DoPEHdl);
    stop(l);
    l->upper_sft = l->lower_sft = 0;
    l->raw[0] = 0;
    DONE(NOERROR);
}

EXPORT int DoPERdSensorInfo(void *DoPEHdl, int16_t SensorNo, SumSenInfo *Info)
{
    SenDef *sd;
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_SENSOR(SensorNo))
        DONE(ERR_PARAMETER);
    sd = &l->dev->machine[l->sel].SDef[SensorNo];
    memset(Info, 0, sizeof(*Info));
    Info->Connector = sd->Connector;
    Info->NominalValue = sd->NominalValue;
    Info->Unit = sd->Unit;
    Info->Offset = sd->Offset;
    Info->UpperLimit = sd->UpperLimit;
    Info->LowerLimit = sd->LowerLimit;
    Info->SensorState = (int16_t)(sd->Connector != 0 ? 1 /* OK */ : 0);
    if (l->sft_on[SensorNo]) {
        Info->UpperSoftLimit = l->cp[SensorNo].UpperSoftEnd;
        Info->LowerSoftLimit = l->cp[SensorNo].LowerSoftEnd;
        Info->SoftLimitReaction = l->cp[SensorNo].SoftEndReaktion;
    }
    Info->BasicTare = l->basic_tare[SensorNo];
    Info->Tare = l->tare[SensorNo];
    Info->UserScale = user_scale(l, SensorNo);
    Info->McFilterTime = l->filter[SensorNo];
    Info->CtrlFilterTime = l->dev->machine[l->sel].CSDef[SensorNo].FilterTime;
    DONE(NOERROR);
}

/* The part of a link's state that ReInitializeEnable saves and ReInitialize restores. */
typedef struct {
    char magic[8];
    double raw[NSEN], basic_tare[NSEN], tare[NSEN], filter[NSEN], speed_limit[NSEN];
    int sft_on[NSEN];
    double pid[2][NSEN][8];
    CtrlParameter cp[NSEN];
    int16_t sel;
    int cycles;
} Saved;
_Static_assert(sizeof(Saved) <= sizeof(internalReInitializeData), "saved state must fit the block");

#define SAVE_FIELDS(to, from) \
    memcpy((to)->raw, (from)->raw, sizeof((to)->raw)); \
    memcpy((to)->basic_tare, (from)->basic_tare, sizeof((to)->basic_tare)); \
    memcpy((to)->tare, (from)->tare, sizeof((to)->tare)); \
    memcpy((to)->filter, (from)->filter, sizeof((to)->filter)); \
    memcpy((to)->speed_limit, (from)->speed_limit, sizeof((to)->speed_limit)); \
    memcpy((to)->sft_on, (from)->sft_on, sizeof((to)->sft_on)); \
    memcpy((to)->pid, (from)->pid, sizeof((to)->pid)); \
    memcpy((to)->cp, (from)->cp, sizeof((to)->cp)); \
    (to)->sel = (from)->sel; \
    (to)->cycles = (from)->cycles

EXPORT int DoPEReInitializeEnable(void *DoPEHdl, int Enable, internalReInitializeData *Block)
{
    LINK_OR_FAIL(DoPEHdl);
    memset(Block, 0, sizeof(*Block));
    if (Enable) {
        Saved *saved = (Saved *)Block->Data;
        memcpy(saved->magic, "DoPEREIN", 8);
        SAVE_FIELDS(saved, l);
    }
    DONE(NOERROR);
}

EXPORT int DoPEReInitialize(void *DoPEHdl, internalReInitializeData *Block)
{
    Saved *saved = (Saved *)Block->Data;
    LINK_OR_FAIL(DoPEHdl);
    if (memcmp(saved->magic, "DoPEREIN", 8) != 0)
        DONE(ERR_PARAMETER);
    stop(l);
    SAVE_FIELDS(l, saved);
    DONE(NOERROR);
}

/* ---- sensor data ---- */

#define BAD_CONNECTOR(c) ((c) <= 0 || (c) >= NCON)

#define SENSOR_DATA_RW(Name, field, Type) \
    EXPORT int DoPERd##Name(void *DoPEHdl, int16_t Connector, Type *D) \
    { \
        LINK_OR_FAIL(DoPEHdl); \
        if (BAD_CONNECTOR(Connector)) \
            DONE(ERR_PARAMETER); \
        *D = l->dev->field[Connector]; \
        DONE(NOERROR); \
    } \
    EXPORT int DoPEWr##Name(void *DoPEHdl, int16_t Connector, Type *D) \
    { \
        LINK_OR_FAIL(DoPEHdl); \
        if (BAD_CONNECTOR(Connector)) \
            DONE(ERR_PARAMETER); \
        l->dev->field[Connector] = *D; \
        DONE(NOERROR); \
    }

SENSOR_DATA_RW(SensorHeaderData, header, SensorHeaderData)
SENSOR_DATA_RW(SensorAnalogueData, analogue, SensorAnalogueData)
SENSOR_DATA_RW(SensorIncData, inc, SensorIncData)
SENSOR_DATA_RW(SensorAbsData, abs, SensorAbsData)

/* Copies Length bytes (at most the block's 128) of user data one way or the other. */
static int user_data(void *DoPEHdl, int16_t No, int per_sensor, InternalSensorUserData *D, int Length, int write)
{
    InternalSensorUserData *u;
    LINK_OR_FAIL(DoPEHdl);
    if ((per_sensor ? BAD_SENSOR(No) : BAD_CONNECTOR(No)) || Length < 0 || Length > (int)sizeof(D->Data))
        DONE(ERR_PARAMETER);
    u = per_sensor ? &l->dev->sen_user[No] : &l->dev->user[No];
    if (write)
        memcpy(u->Data, D->Data, Length);
    else
        memcpy(D->Data, u->Data, Length);
    DONE(NOERROR);
}

EXPORT int DoPERdSensorUserData(void *DoPEHdl, int16_t Connector, InternalSensorUserData *D, int Length)
{
    return user_data(DoPEHdl, Connector, 0, D, Length, 0);
}

EXPORT int DoPEWrSensorUserData(void *DoPEHdl, int16_t Connector, InternalSensorUserData *D, int Length)
{
    return user_data(DoPEHdl, Connector, 0, D, Length, 1);
}

EXPORT int DoPERdSenUserData(void *DoPEHdl, int16_t SensorNo, InternalSensorUserData *D, int Length)
{
    return user_data(DoPEHdl, SensorNo, 1, D, Length, 0);
}

EXPORT int DoPEWrSenUserDataSync(void *DoPEHdl, int16_t SensorNo, InternalSensorUserData *D, int Length)
{
    return user_data(DoPEHdl, SensorNo, 1, D, Length, 1);
}

/* A generic SSI signal type byte: bit 7 marks it generic, bit 6 Gray code, bits 0 to 4 the bit
   width less 8 (8 to 39 bits). */
#define SSI_GENERIC 128
#define SSI_GRAY 64

EXPORT int DoPESetSsiGenericSignalType(uint8_t *SignalType, int Code, int Bits)
{
    if ((Code != 0 && Code != 1) || Bits < 8 || Bits > 39)
        return ERR_PARAMETER;
    *SignalType = (uint8_t)(SSI_GENERIC | (Code ? SSI_GRAY : 0) | (Bits - 8));
    return NOERROR;
}

EXPORT int DoPESsiGenericSignalTypeInfo(uint8_t SignalType, int *Code, int *Bits)
{
    if (!(SignalType & SSI_GENERIC))
        return ERR_PARAMETER;
    *Code = (SignalType & SSI_GRAY) != 0;
    *Bits = (SignalType & 0x1F) + 8;
    return NOERROR;
}

EXPORT int DoPERdSensorConKey(void *DoPEHdl, int16_t Connector, int16_t *Connected, int16_t *KeyPressed)
{
    int s;
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_CONNECTOR(Connector))
        DONE(ERR_PARAMETER);
    *Connected = 0;
    *KeyPressed = 0;
    for (s = 0; s < NSEN; s++)
        if (l->dev->machine[l->sel].SDef[s].Connector == Connector)
            *Connected = 1;
    DONE(NOERROR);
}

/* ---- serial sensors ---- */

EXPORT int DoPESerialSensorDef(void *DoPEHdl, int16_t SensorNo, double Timeout, int16_t MaxLength, uint8_t EndChar1,
                               uint8_t EndChar2, int16_t EndCharMode)
{
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_SENSOR(SensorNo) || MaxLength < 0 || MaxLength > 80 /* SERSEN_TRANSFER */)
        DONE(ERR_PARAMETER);
    l->serial_timeout[SensorNo] = Timeout;
    DONE(NOERROR);
}

/* The serial sensor reports Value: the data show it from now on. */
EXPORT int DoPESetSerialSensor(void *DoPEHdl, int16_t SensorNo, int16_t Mode, double Value, double Speed)
{
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_SENSOR(SensorNo))
        DONE(ERR_PARAMETER);
    l->raw[SensorNo] = to_raw(l, SensorNo, Value);
    update_peaks(l);
    DONE(NOERROR);
}

EXPORT int DoPESetSerialSensorTransparent(void *DoPEHdl, int16_t SensorNo, int16_t Mode)
{
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_SENSOR(SensorNo))
        DONE(ERR_PARAMETER);
    l->serial_mode[SensorNo] = Mode;
    DONE(NOERROR);
}

/* The sensor answers a message with the same bytes, delivered on poll as OnSensorMsg. */
EXPORT int DoPEWrSensorMsg(void *DoPEHdl, int16_t SensorNo, const char *Buffer, int Length)
{
    OnSensorMsg m;
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_SENSOR(SensorNo) || Buffer == NULL || Length < 0 || Length > 80 /* SENSOR_MSG_LEN */)
        DONE(ERR_PARAMETER);
    memset(&m, 0, sizeof(m));
    m.Time = link_clock(l, l->t_last);
    m.SensorNo = SensorNo;
    m.Length = (int16_t)Length;
    memcpy(m.Data, Buffer, Length);
    post(l, H_SENSOR, 0, &m, sizeof(m));
    DONE(NOERROR);
}

/* ---- corrections ---- */

/* Interpolates y at x between the first n points of (xs, ys); beyond the ends, the end value. */
static double interpolate(const double *xs, const double *ys, int n, double x)
{
    int i;
    if (x <= xs[0])
        return ys[0];
    for (i = 1; i < n; i++)
        if (x <= xs[i])
            return xs[i] == xs[i - 1] ? ys[i] : ys[i - 1] + (ys[i] - ys[i - 1]) * (x - xs[i - 1]) / (xs[i] - xs[i - 1]);
    return ys[n - 1];
}

static int bad_table(int n, const double *xs)
{
    int i;
    if (n < 0 || n > 32)
        return 1;
    for (i = 1; i < n; i++)
        if (xs[i] < xs[i - 1])
            return 1;
    return 0;
}

/* The sensor's data gain the correction that the table gives at its value (CorrNo points,
   S2Value rising, S1Correction beside them); CorrNo 0 switches it off. */
EXPORT int DoPESetSensorCorrection(void *DoPEHdl, int16_t CalculatedSensor, SensorCorrectionTable *T)
{
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_SENSOR(CalculatedSensor) || bad_table(T->CorrNo, T->S2Value))
        DONE(ERR_PARAMETER);
    l->corr[CalculatedSensor] = *T;
    DONE(NOERROR);
}

/* The machine's own deformation at the present load (CorrNo points, Load rising) comes off the
   position data; CorrNo 0 switches it off. */
EXPORT int DoPESetStiffnessCorrection(void *DoPEHdl, StiffnessCorrectionTable *T)
{
    LINK_OR_FAIL(DoPEHdl);
    if (bad_table(T->CorrNo, T->Load))
        DONE(ERR_PARAMETER);
    l->stiff = *T;
    DONE(NOERROR);
}

/* ---- device information ---- */

static void put_text(uint16_t *dst, int len, const char *fmt, int n)
{
    char text[80];
    snprintf(text, sizeof(text), fmt, n);
    put_name(dst, len, text);
}

EXPORT int DoPEwRdVersion(void *DoPEHdl, VersionInfo *V)
{
    LINK_OR_FAIL(DoPEHdl);
    memset(V, 0, sizeof(*V));
    put_text(V->PeInterface, 6, "%d.00", 1);
    put_text(V->Application, 13, "EDC %d sim", l->dev->id);
    put_text(V->Subsy, 6, "%d.0", 1);
    put_text(V->Bios, 6, "%d.0", 1);
    put_text(V->HwCtrl, 7, "HW %d", 1);
    put_text(V->PeInterfacePC, 6, "%d.00", 1);
    put_text(V->DpxVer, 6, "%d.0", 1);
    put_text(V->SerialNumber, 17, "EDC-%06d", l->dev->id);
    DONE(NOERROR);
}

/* One drive, on connector X1. */
EXPORT int DoPEwRdDriveInfo(void *DoPEHdl, int16_t Connector, DriveInfo *D)
{
    LINK_OR_FAIL(DoPEHdl);
    if (Connector != 1)
        DONE(ERR_PARAMETER);
    memset(D, 0, sizeof(*D));
    D->ID = 1;
    D->Revision = 1;
    D->SerNr = 5000 + l->dev->id;
    D->NominalCurrent = 10;
    D->MaxCurrent = 20;
    D->MaxCurrentTime = 2;
    D->NominalVoltageCount = 1;
    D->NominalVoltage[0] = 230;
    D->MaxPower = 2000;
    D->CurrentControllerCycle = 0.0001;
    put_text(D->Name, 80, "Drive of EDC %d", l->dev->id);
    DONE(NOERROR);
}

EXPORT int DoPEwRdLanguageInfo(void *DoPEHdl, LanguageInfo *L)
{
    LINK_OR_FAIL(DoPEHdl);
    memset(L, 0, sizeof(*L));
    put_name(L->Name0, 30, "English");
    put_name(L->Name1, 30, "Deutsch");
    put_name(L->Name2, 30, "Francais");
    put_name(L->Name3, 30, "Espanol");
    DONE(NOERROR);
}

/* Fills four records, one for each connected remote keyboard (GeneralData.nRmc), zero after. */
EXPORT int DoPERdKeyboardInfo(void *DoPEHdl, KeyboardInfo *Info)
{
    int i;
    LINK_OR_FAIL(DoPEHdl);
    memset(Info, 0, 4 * sizeof(KeyboardInfo));
    for (i = 0; i < 4 && i < l->dev->general.nRmc; i++) {
        Info[i].RmcID = 9;                  /* RMC_ID.i1 */
        Info[i].MajorVersion = 1;
        Info[i].xMax = 8;
        Info[i].yMax = 4;
        put_text(Info[i].Name, 15, "RMC %d", i + 1);
    }
    DONE(NOERROR);
}

/* ---- digital I/O ---- */

#define BAD_WORD(n) ((n) < 0 || (n) >= 10)

/* The selected machine's IOSignals.SHalt input going active (ENABLED: to 1, ENABLED_INVERTED:
   to 0) while a move runs halts the move where it is and queues OnIoSHaltMsg. Called after
   input word n changed from before. */
static void shalt_input(Link *l, int n, int16_t before)
{
    IOSHalt *h = &l->dev->machine[l->sel].IOSignals.SHalt;
    int bit = 1 << (h->BitNo & 15), active = h->Mode == 2 ? 0 : bit;
    double speed;
    OnIoSHaltMsg m;
    if ((h->Mode != 1 && h->Mode != 2) || h->BitDevice != n || l->mv.kind == MV_NONE ||
        (before & bit) == active || (bit_word(l, n) & bit) != active)
        return;
    memset(&m, 0, sizeof(m));
    m.Upper = target(l, &speed) > l->raw[l->mv.ctrl];
    m.Time = link_clock(l, l->t_last);
    m.Control = (int16_t)l->mv.ctrl;
    m.Position = value(l, l->mv.ctrl);
    m.usTAN = l->mv.tan;
    post(l, H_IOSHALT, 0, &m, sizeof(m));
    stop(l);
}

/* SetB's bits set the output, ResB's reset it and end its flashing, FlashB's start flashing. */
EXPORT int DoPESetBit(void *DoPEHdl, int16_t BitOutputNo, int16_t SetB, int16_t ResB, int16_t FlashB)
{
    int16_t before;
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_WORD(BitOutputNo))
        DONE(ERR_PARAMETER);
    before = bit_word(l, BitOutputNo);
    l->bit_out[BitOutputNo] = (int16_t)((l->bit_out[BitOutputNo] | SetB) & ~ResB);
    l->flash[BitOutputNo] = (int16_t)((l->flash[BitOutputNo] | FlashB) & ~ResB);
    shalt_input(l, BitOutputNo, before);
    DONE(NOERROR);
}

/* Connectors X1 to X10 carry the output words 0 to 9. */
EXPORT int DoPEWrBitOutput(void *DoPEHdl, int16_t Connector, int16_t Value)
{
    int16_t before;
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_WORD(Connector - 1))
        DONE(ERR_PARAMETER);
    before = bit_word(l, Connector - 1);
    l->bit_out[Connector - 1] = Value;
    shalt_input(l, Connector - 1, before);
    DONE(NOERROR);
}

EXPORT int DoPERdBitInput(void *DoPEHdl, int16_t Connector, int16_t *Value)
{
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_WORD(Connector - 1))
        DONE(ERR_PARAMETER);
    *Value = bit_word(l, Connector - 1);
    DONE(NOERROR);
}

EXPORT int DoPEOfflineActionBitOutput(void *DoPEHdl, int16_t BitOutputNo, int16_t Mode, int16_t Value)
{
    LINK_OR_FAIL(DoPEHdl);
    if (BAD_WORD(BitOutputNo) || Mode < 0 || Mode > 2)
        DONE(ERR_PARAMETER);
    l->offline_bit[BitOutputNo][0] = Mode;
    l->offline_bit[BitOutputNo][1] = Value;
    DONE(NOERROR);
}

#define SET_FLAG(name, field) \
    EXPORT int DoPE##name(void *DoPEHdl, int16_t Value) \
    { \
        LINK_OR_FAIL(DoPEHdl); \
        l->field = Value != 0; \
        DONE(NOERROR); \
    }

SET_FLAG(CalOut, cal)
SET_FLAG(Bypass, bypass)
SET_FLAG(Beep, beep)

/* ---- machine I/O signals: each group's IO_SIGNAL_OUT_* word shows in Data.OutSignals ---- */

#define SIGNAL_ENABLE(name, field, word, on) \
    EXPORT int DoPEIO##name##Enable(void *DoPEHdl, int Enable) \
    { \
        LINK_OR_FAIL(DoPEHdl); \
        l->field = Enable != 0; \
        l->word = (int16_t)(Enable ? on : 0); \
        DONE(NOERROR); \
    }

SIGNAL_ENABLE(Grip, grip_en, grip, 1 /* OPEN_ENABLE */)
SIGNAL_ENABLE(Ext, ext_en, ext, 0)
SIGNAL_ENABLE(FixedXHead, xhead_en, xhead, 0)
SIGNAL_ENABLE(HighPressure, hp_en, hp, 0)

/* Opens or closes the upper and/or lower one of a pair: bits open_bit << (i) and close_bit << (i). */
static int16_t open_close(int16_t word, int which, int action, int open_bit, int close_bit)
{
    int i;
    for (i = 0; i < 2; i++) {
        int16_t o = (int16_t)(open_bit << i), c = (int16_t)(close_bit << i);
        if (!(which & (1 << i)))
            continue;
        if (action & 1)                     /* OPEN */
            word = (int16_t)((word | o) & ~c);
        if (action & 2)                     /* CLOSE */
            word = (int16_t)((word | c) & ~o);
    }
    return word;
}

EXPORT int DoPEIOGripSet(void *DoPEHdl, int Grip, int Action)
{
    LINK_OR_FAIL(DoPEHdl);
    if (!l->grip_en)
        DONE(ERR_NOFNC);
    if (Grip < 1 || Grip > 3 || Action < 1 || Action > 15)
        DONE(ERR_PARAMETER);
    l->grip = open_close(l->grip, Grip, Action, 2, 8);
    /* HIGH_PRESSURE1 and 2 show in bits 5 and 6 */
    l->grip = (int16_t)((l->grip & ~0x60) | ((Action & 0x0C) << 3));
    DONE(NOERROR);
}

EXPORT int DoPEIOExtSet(void *DoPEHdl, int Ext, int Action)
{
    LINK_OR_FAIL(DoPEHdl);
    if (!l->ext_en)
        DONE(ERR_NOFNC);
    if (Ext < 1 || Ext > 3 || Action < 1 || Action > 2)
        DONE(ERR_PARAMETER);
    l->ext = open_close(l->ext, Ext, Action, 1, 4);
    DONE(NOERROR);
}

EXPORT int DoPEIOFixedXHeadSet(void *DoPEHdl, int Direction)
{
    LINK_OR_FAIL(DoPEHdl);
    if (!l->xhead_en)
        DONE(ERR_NOFNC);
    if (Direction < 0 || Direction > 2)
        DONE(ERR_PARAMETER);
    /* UNLOCK with XHEAD_UP or DOWN while moving, nothing at a halt */
    l->xhead = (int16_t)(Direction == 0 ? 0 : 1 | (Direction == 1 ? 2 : 4));
    DONE(NOERROR);
}

/* High pressure also switches CtrlState2 and the controller's PID set. */
EXPORT int DoPEIOHighPressureSet(void *DoPEHdl, int HighPressure)
{
    LINK_OR_FAIL(DoPEHdl);
    if (!l->hp_en)
        DONE(ERR_NOFNC);
    l->high_pressure = HighPressure != 0;
    l->hp = (int16_t)(HighPressure ? 1 | 2 : 4 | 8);
    DONE(NOERROR);
}

/* ---- keys and LEDs: KEY codes 0 to 63 are bits of the long masks, KEY_OEM codes 64 to 79
   bits of the short ones ---- */

static int key_bit(int code, int64_t *mask, int16_t *oem, int op)
{
    if (code >= 0 && code < 64) {
        int64_t bit = (int64_t)1 << code;
        if (op == 1)
            *mask |= bit;
        else if (op == 0)
            *mask &= ~bit;
        return (*mask & bit) != 0;
    }
    if (code >= 64 && code < 80) {
        int16_t bit = (int16_t)(1 << (code - 64));
        if (op == 1)
            *oem |= bit;
        else if (op == 0)
            *oem &= ~bit;
        return (*oem & bit) != 0;
    }
    return -1;
}

EXPORT int DoPERdNumberOfKeyboards(void *DoPEHdl, int *Number)
{
    LINK_OR_FAIL(DoPEHdl);
    *Number = l->dev->general.nRmc;
    DONE(NOERROR);
}

EXPORT int DoPESetKeyShiftState(void *DoPEHdl, int Enable)
{
    LINK_OR_FAIL(DoPEHdl);
    l->shift = Enable != 0;
    DONE(NOERROR);
}

EXPORT int DoPERdKeyShiftState(void *DoPEHdl, int *Enabled)
{
    LINK_OR_FAIL(DoPEHdl);
    *Enabled = l->shift;
    DONE(NOERROR);
}

/* The LEDs are the remote keyboard's: RmcState reports them. */
EXPORT int DoPESetLed(void *DoPEHdl, int64_t LedOn, int64_t LedOff, int64_t LedFlash, int16_t OemLedOn,
                      int16_t OemLedOff, int16_t OemLedFlash)
{
    int64_t old;
    LINK_OR_FAIL(DoPEHdl);
    old = l->rmc.Leds;
    l->rmc.Leds = (old | LedOn) & ~LedOff;
    l->rmc.NewLeds = l->rmc.Leds & ~old;
    l->rmc.GoneLeds = old & ~l->rmc.Leds;
    l->flash_leds = LedFlash;
    l->oem_leds = (int16_t)((l->oem_leds | OemLedOn) & ~OemLedOff);
    l->oem_flash = OemLedFlash;
    DONE(NOERROR);
}

/* Sets (State != 0) or clears the LED's bit in the given masks. */
EXPORT int DoPELedMask(void *DoPEHdl, int LedCode, int State, int64_t *LedMask, int16_t *OemLedMask)
{
    LINK_OR_FAIL(DoPEHdl);
    if (key_bit(LedCode, LedMask, OemLedMask, State != 0) < 0)
        DONE(ERR_PARAMETER);
    DONE(NOERROR);
}

/* The keys held on the remote keyboard. */
EXPORT int DoPECurrentKeys(void *DoPEHdl, int64_t *Keys, int16_t *OemKeys)
{
    LINK_OR_FAIL(DoPEHdl);
    *Keys = l->rmc.Keys;
    *OemKeys = 0;
    DONE(NOERROR);
}

EXPORT int DoPEKeyPressed(int KeyCode, int64_t Keys, int16_t OemKeys)
{
    return key_bit(KeyCode, &Keys, &OemKeys, -1) > 0;
}

/* Takes the lowest key out of the masks and returns its code, or KEY.NONE (-1). */
EXPORT int DoPEKeyGet(int64_t *Keys, int16_t *OemKeys)
{
    int code;
    for (code = 0; code < 80; code++)
        if (key_bit(code, Keys, OemKeys, -1) > 0) {
            key_bit(code, Keys, OemKeys, 0);
            return code;
        }
    return -1;
}

EXPORT int DoPESetKeyboardLockState(void *DoPEHdl, int Enable)
{
    LINK_OR_FAIL(DoPEHdl);
    l->locked = Enable != 0;
    DONE(NOERROR);
}

/* LOCKED while locked, else LINKED with a keyboard or IDLE without. */
EXPORT int DoPEGetKeyboardLockState(void *DoPEHdl, int *State)
{
    LINK_OR_FAIL(DoPEHdl);
    *State = l->locked ? 2 : l->dev->general.nRmc > 0 ? 1 : 0;
    DONE(NOERROR);
}

/* ---- front-panel display: lines longer than their fields (less the terminating null) are
   refused ---- */

static int put_line(uint16_t *dst, int len, const uint16_t *src)
{
    int n = 0;
    while (src && src[n])
        if (++n >= len)
            return ERR_PARAMETER;
    memset(dst, 0, len * sizeof(uint16_t));
    if (n)
        memcpy(dst, src, n * sizeof(uint16_t));
    return NOERROR;
}

static int line_fits(const uint16_t *src, int len)
{
    uint16_t tmp[32];
    return put_line(tmp, len, src) == NOERROR;
}

EXPORT int DoPEDspClear(void *DoPEHdl)
{
    LINK_OR_FAIL(DoPEHdl);
    memset(l->headline, 0, sizeof(l->headline));
    memset(l->fkeys, 0, sizeof(l->fkeys));
    memset(l->mvalue, 0, sizeof(l->mvalue));
    memset(l->dim, 0, sizeof(l->dim));
    DONE(NOERROR);
}

EXPORT int DoPEwDspHeadLine(void *DoPEHdl, const uint16_t *HeadLine)
{
    int err;
    LINK_OR_FAIL(DoPEHdl);
    err = put_line(l->headline, 22 /* HEADLINELEN */, HeadLine);
    DONE(err);
}

EXPORT int DoPEwDspFKeys(void *DoPEHdl, const uint16_t *FKeys)
{
    int err;
    LINK_OR_FAIL(DoPEHdl);
    err = put_line(l->fkeys, 22 /* FKEYSLINELEN */, FKeys);
    DONE(err);
}

EXPORT int DoPEwDspMValue(void *DoPEHdl, const uint16_t *Value1, const uint16_t *Value2, const uint16_t *Dim1,
                          const uint16_t *Dim2)
{
    LINK_OR_FAIL(DoPEHdl);
    if (!line_fits(Value1, 10) || !line_fits(Value2, 10) || !line_fits(Dim1, 7) || !line_fits(Dim2, 7))
        DONE(ERR_PARAMETER);
    put_line(l->mvalue[0], 10 /* VALUELEN */, Value1);
    put_line(l->mvalue[1], 10, Value2);
    put_line(l->dim[0], 7 /* DIMLEN */, Dim1);
    put_line(l->dim[1], 7, Dim2);
    DONE(NOERROR);
}

/* ---- debug channel ---- */

EXPORT int DoPEDebugMsgEnable(void *DoPEHdl, uint32_t Enable)
{
    LINK_OR_FAIL(DoPEHdl);
    l->debug_on = Enable != 0;
    DONE(NOERROR);
}

/* With messages enabled, the controller echoes the command on its debug channel. */
EXPORT int DoPESendDebugCommand(void *DoPEHdl, const char *Text)
{
    LINK_OR_FAIL(DoPEHdl);
    if (Text == NULL)
        DONE(ERR_PARAMETER);
    if (l->debug_on) {
        OnDebugMsg m;
        memset(&m, 0, sizeof(m));
        m.Time = link_clock(l, l->t_last);
        strncpy(m.Text, Text, sizeof(m.Text) - 1);
        post(l, H_DEBUG, 0, &m, sizeof(m));
    }
    DONE(NOERROR);
}

/* ---- remote control ---- */

EXPORT int DoPERmcEnable(void *DoPEHdl, int64_t EnableKeys, int64_t EnableLeds)
{
    LINK_OR_FAIL(DoPEHdl);
    l->rmc_keys_en = EnableKeys;
    l->rmc_leds_en = EnableLeds;
    DONE(NOERROR);
}

/* Sets, resets and toggles the enabled keys; a change queues OnKeyMsg (no OEM keys here) and
   OnRmcEvent. */
EXPORT int DoPERmcKeys(void *DoPEHdl, int64_t SetKeys, int64_t ResKeys, int64_t ToggleKeys)
{
    int64_t old, keys;
    LINK_OR_FAIL(DoPEHdl);
    old = l->rmc.Keys;
    keys = ((old | SetKeys) & ~ResKeys) ^ ToggleKeys;
    l->rmc.Keys = (old & ~l->rmc_keys_en) | (keys & l->rmc_keys_en);
    l->rmc.NewKeys = l->rmc.Keys & ~old;
    l->rmc.GoneKeys = old & ~l->rmc.Keys;
    if (l->rmc.Keys != old) {
        OnKeyMsg m;
        memset(&m, 0, sizeof(m));
        m.Time = link_clock(l, l->t_last);
        m.Keys = l->rmc.Keys;
        m.NewKeys = l->rmc.NewKeys;
        m.GoneKeys = l->rmc.GoneKeys;
        post(l, H_KEY, 0, &m, sizeof(m));
        post(l, H_RMC, 0, &l->rmc, sizeof(l->rmc));
    }
    DONE(NOERROR);
}

EXPORT int DoPERmcState(void *DoPEHdl, OnRmcEvent *State)
{
    LINK_OR_FAIL(DoPEHdl);
    *State = l->rmc;
    DONE(NOERROR);
}

/* ---- analogue outputs ---- */

#define OUTPUT_OR_FAIL(Output) \
    LINK_OR_FAIL(DoPEHdl); \
    if (BAD_SENSOR(Output)) \
        DONE(ERR_PARAMETER)

EXPORT int DoPESetOutput(void *DoPEHdl, int16_t Output, double Value)
{
    OUTPUT_OR_FAIL(Output);
    l->out[Output] = Value;
    l->last_out = Output;
    DONE(NOERROR);
}

EXPORT int DoPESetOutChannelOffset(void *DoPEHdl, int16_t Output, double Offset)
{
    OUTPUT_OR_FAIL(Output);
    l->out_offset[Output] = Offset;
    DONE(NOERROR);
}

EXPORT int DoPEOfflineActionOutput(void *DoPEHdl, int16_t Output, int16_t Mode, double Value)
{
    OUTPUT_OR_FAIL(Output);
    l->offline_out[Output][0] = Mode;
    l->offline_out[Output][1] = Value;
    DONE(NOERROR);
}

EXPORT int DoPESetOpenLoopCommand(void *DoPEHdl, double Command)
{
    LINK_OR_FAIL(DoPEHdl);
    l->open_loop = Command;
    DONE(NOERROR);
}

/* Keeps the output's characteristic: two or three points as the mode says. */
EXPORT int DoPEMc2Output(void *DoPEHdl, int16_t Mode, int16_t SensorNo, int16_t Output, const double *SensorPoint,
                         const double *OutputPoint)
{
    int n = Mode == 1 ? 2 : Mode == 2 ? 3 : 0;
    OUTPUT_OR_FAIL(Output);
    if (Mode < 0 || Mode > 2 || BAD_SENSOR(SensorNo))
        DONE(ERR_PARAMETER);
    memset(&l->mc2[Output], 0, sizeof(Mc2OutputDef));
    l->mc2[Output].Mode = Mode;
    l->mc2[Output].SensorNo = SensorNo;
    memcpy(l->mc2[Output].SensorPoint, SensorPoint, n * sizeof(double));
    memcpy(l->mc2[Output].OutputPoint, OutputPoint, n * sizeof(double));
    DONE(NOERROR);
}

EXPORT int DoPECurrentPID(void *DoPEHdl, int16_t Output, int P, int16_t I, int16_t D)
{
    OUTPUT_OR_FAIL(Output);
    l->current_pid[Output][0] = P;
    l->current_pid[Output][1] = I;
    l->current_pid[Output][2] = D;
    DONE(NOERROR);
}

/* ---- inline commands ---- */

#define PC_CAPACITY 4096

/* Checks that points have rising times. */
static int bad_points(const PcCmdData *p, int n)
{
    int i;
    if (p == NULL || n < 1)
        return 1;
    for (i = 1; i < n; i++)
        if (p[i].Time < p[i - 1].Time)
            return 1;
    return 0;
}

/* Reads the points of a file: on each line the time, then values; Column (1 = the first value
   after the time) picks the value. Returns the count, or -1. */
static int read_points(const char *FileName, int Column, PcCmdData **points)
{
    FILE *f;
    char line[1024];
    int n = 0, cap = 0;
    *points = NULL;
    if (FileName == NULL || Column < 1 || (f = fopen(FileName, "r")) == NULL)
        return -1;
    while (fgets(line, sizeof(line), f)) {
        double v[64];
        int k = 0;
        char *p = line, *end;
        while (k < 64) {
            while (*p == ' ' || *p == '\t' || *p == ';' || *p == ',')
                p++;
            v[k] = strtod(p, &end);
            if (end == p)
                break;
            p = end;
            k++;
        }
        if (k <= Column)
            continue;
        if (n == cap) {
            cap = cap ? 2 * cap : 64;
            *points = realloc(*points, cap * sizeof(PcCmdData));
        }
        (*points)[n].Time = v[0];
        (*points)[n].StimulationSignal = v[Column];
        n++;
    }
    fclose(f);
    if (bad_points(*points, n)) {
        free(*points);
        *points = NULL;
        return -1;
    }
    return n;
}

/* Appends points to the link's inline command, starting it unless it runs already. */
static int pc_cmd(Link *l, int ExecutionMode, int16_t MoveCtrl, int CmdMode, double Offset, double Scale, int Cycles,
                  int Count, const PcCmdData *Data, int16_t *Tan)
{
    int i;
    double shift = 0;
    switch (ExecutionMode) {
    case 2:                                 /* PAUSE */
        if (l->mv.kind == MV_PCCMD && l->pc_paused < 0)
            l->pc_paused = link_clock(l, l->t_last);
        *Tan = ++l->tan;
        return NOERROR;
    case 3:                                 /* CONTINUE */
        if (l->pc_paused >= 0)
            l->pc_t0 += link_clock(l, l->t_last) - l->pc_paused;
        l->pc_paused = -1;
        *Tan = ++l->tan;
        return NOERROR;
    case 4:                                 /* TERMINATE */
        if (l->mv.kind == MV_PCCMD)
            stop(l);
        l->npc = 0;
        l->pc_paused = -1;
        *Tan = ++l->tan;
        return NOERROR;
    }
    if (ExecutionMode < 0 || ExecutionMode > 1 || BAD_SENSOR(MoveCtrl) || CmdMode < 0 || CmdMode > 2 ||
        bad_points(Data, Count))
        return ERR_PARAMETER;
    if (ExecutionMode == 1 && l->mv.kind == MV_PCCMD && l->npc > 0)
        shift = l->pc[l->npc - 1].Time;     /* APPEND: the points follow the last one */
    else
        l->npc = 0;
    if (l->npc + Count > PC_CAPACITY)
        return ERR_PARAMETER;
    if (l->pc == NULL)
        l->pc = malloc(PC_CAPACITY * sizeof(PcCmdData));
    for (i = 0; i < Count; i++) {
        l->pc[l->npc + i] = Data[i];
        l->pc[l->npc + i].Time += shift;
    }
    l->npc += Count;
    *Tan = ++l->tan;
    if (shift == 0) {
        Cmd c = new_cmd(MV_PCCMD, MoveCtrl, 0, 0);
        c.tan = *Tan;
        l->npending = l->next_pending = 0;
        start(l, &c);
        l->pc_t0 = link_clock(l, l->t_last);
        l->pc_paused = -1;
        l->pc_mode = CmdMode;
        l->pc_scale = Scale;
        l->pc_offset = Offset;
        l->pc_cycles = Cycles > 0 ? Cycles : 1;
    }
    return NOERROR;
}

EXPORT int DoPEPcCmd(void *DoPEHdl, int ExecutionMode, int16_t MoveCtrl, int CmdMode, double SpeedToStart,
                     double Offset, double Scale, double OffsetCtrl, double FadeInTime, double FadeOutTime, int Cycles,
                     int Count, const PcCmdData *Data, int16_t *Tan)
{
    int err;
    LINK_OR_FAIL(DoPEHdl);
    err = pc_cmd(l, ExecutionMode, MoveCtrl, CmdMode, Offset, Scale, Cycles, Count, Data, Tan);
    DONE(err);
}

EXPORT int DoPEPcCmdFromFile(void *DoPEHdl, int16_t MoveCtrl, int CmdMode, double SpeedToStart, double OffsetFile,
                             double Scale, double OffsetCtrl, double FadeInTime, double FadeOutTime, int Cycles,
                             int Column, const char *FileName, int16_t *Tan)
{
    PcCmdData *points;
    int n = read_points(FileName, Column, &points), err = ERR_PARAMETER;
    LINK_OR_FAIL(DoPEHdl);
    if (n > 0)
        err = pc_cmd(l, 0 /* LAST */, MoveCtrl, CmdMode, OffsetFile, Scale, Cycles, n, points, Tan);
    free(points);
    DONE(err);
}

EXPORT int DoPERdPcCmdInfo(void *DoPEHdl, PcCmdInfo *Info)
{
    int used = 0, i;
    LINK_OR_FAIL(DoPEHdl);
    memset(Info, 0, sizeof(*Info));
    if (l->mv.kind == MV_PCCMD) {
        double te = (l->pc_paused >= 0 ? l->pc_paused : link_clock(l, l->t_last)) - l->pc_t0;
        for (i = 0; i < l->npc; i++)
            if (l->pc[i].Time > te)
                used++;
    }
    Info->BufItemsUsed = used;
    Info->BufItemsFree = PC_CAPACITY - used;
    Info->PosCtrlTime = l->dev->machine[l->sel].MDef.SystemTime;
    Info->internPaused = l->pc_paused >= 0 && l->mv.kind == MV_PCCMD;
    DONE(NOERROR);
}

/* The command an inline command gives, sampled every SystemTime seconds over all its passes. */
static int calculate(int CmdMode, double Offset, double Scale, int Cycles, int InCount, const PcCmdData *InData,
                     double SystemTime, int OutCountMax, int *OutCount, PcCmdData *OutData, FILE *out)
{
    double total;
    int k;
    if (CmdMode < 0 || CmdMode > 2 || bad_points(InData, InCount) || SystemTime <= 0 || (OutData && OutCountMax < 1))
        return ERR_PARAMETER;
    if (Cycles < 1)
        Cycles = 1;
    total = InData[InCount - 1].Time * Cycles;
    for (k = 0; k * SystemTime <= total + 1e-12 && (out || k < OutCountMax); k++) {
        PcCmdData p;
        p.Time = k * SystemTime;
        p.StimulationSignal = pc_at(InData, InCount, CmdMode, Cycles, Scale, Offset, p.Time);
        if (out)
            fprintf(out, "%.9g %.9g\n", p.Time, p.StimulationSignal);
        else
            OutData[k] = p;
    }
    if (OutCount)
        *OutCount = k;
    return NOERROR;
}

EXPORT int DoPECalculatePcCmd(void *DoPEHdl, int ExecutionMode, int CmdMode, double Offset, double Scale,
                              double OffsetCtrl, double FadeInTime, double FadeOutTime, int Cycles, int InCount,
                              const PcCmdData *InData, double SystemTime, int OutCountMax, int *OutCount,
                              PcCmdData *OutData)
{
    int err;
    LINK_OR_FAIL(DoPEHdl);
    err = calculate(CmdMode, Offset, Scale, Cycles, InCount, InData, SystemTime, OutCountMax, OutCount, OutData, NULL);
    DONE(err);
}

EXPORT int DoPECalculatePcCmdFromFile(void *DoPEHdl, int CmdMode, double OffsetFile, double Scale, double OffsetCtrl,
                                      double FadeInTime, double FadeOutTime, int Cycles, int Column,
                                      const char *InFileName, double SystemTime, const char *OutFileName)
{
    PcCmdData *points;
    FILE *out;
    int n = read_points(InFileName, Column, &points), err = ERR_PARAMETER;
    LINK_OR_FAIL(DoPEHdl);
    if (n > 0 && OutFileName && (out = fopen(OutFileName, "w")) != NULL) {
        err = calculate(CmdMode, OffsetFile, Scale, Cycles, n, points, SystemTime, 0, NULL, NULL, out);
        fclose(out);
    }
    free(points);
    DONE(err);
}

/* ---- synchronisation of several EDCs ---- */

static void leave_sync(Link *l)
{
    int i, j;
    for (i = 0; i < nsync; i++)
        if (sync_set[i] == l) {
            if (i == 0) {                   /* without its master the set ends */
                nsync = 0;
                return;
            }
            for (j = i; j < nsync - 1; j++)
                sync_set[j] = sync_set[j + 1];
            nsync--;
            return;
        }
}

/* Takes the handles as DoPENet passes them, without a count: they are read while they are
   distinct open links. The first is the master. */
EXPORT int DoPESynchronizeData(void **DoPEHdl, void **Master)
{
    int i, j, n = 0;
    pthread_mutex_lock(&lock);
    for (i = 0; i < 32; i++) {
        Link *l = find_link(DoPEHdl[i]);
        for (j = 0; l && j < n; j++)
            if (sync_set[j] == l)
                l = NULL;
        if (l == NULL)
            break;
        sync_set[n++] = l;
    }
    nsync = n;
    if (n == 0) {
        pthread_mutex_unlock(&lock);
        return ERR_HANDLE;
    }
    *Master = (void *)sync_set[0]->hdl;
    pthread_mutex_unlock(&lock);
    return NOERROR;
}

EXPORT int DoPESynchronizeSystemMode(void *DoPEHdl, int16_t Mode, double Time)
{
    LINK_OR_FAIL(DoPEHdl);
    if (Mode < 0 || Mode > 2 || Time < 0)
        DONE(ERR_PARAMETER);
    DONE(NOERROR);
}

EXPORT int DoPESynchronizeSystemStart(void *DoPEHdl)
{
    LINK_OR_FAIL(DoPEHdl);
    DONE(NOERROR);
}
