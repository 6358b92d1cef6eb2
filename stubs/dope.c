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
#define ERR_PARAMETER 7
#define ERR_NODATA 0x8001
#define ERR_HANDLE 0x8004
#define ERR_BADPORT 0x8008
#define ERR_OPEN 0x800A
#define ERR_NOTOPEN 0x800C

#define NDEV 2
#define NLINK 64
#define NSEN 16
#define NMACH 9
#define QLEN 256
#define PORT_USB 0x100
#define PORT_LAN 0x200

/* handler kinds, in the order DoPEeh registers them */
enum { H_LINE, H_DATABLOCK, H_CMDERR, H_POS, H_TPOS, H_LPOS, H_SFT, H_OFFSC, H_CHECK,
       H_REFSIG, H_SENSOR, H_IOSHALT, H_KEY, H_RTE, H_OVERFLOW, H_SYSTEM, H_DEBUG, H_RMC, NHDLR };

typedef int (*MsgHdlr)(void *hdl, void *msg, void *par);
typedef int (*IntHdlr)(void *hdl, int value, void *par);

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
} Device;

typedef struct {
    intptr_t hdl;                   /* 0: slot free */
    Device *dev;
    void *hdlr[NHDLR];
    void *par[NHDLR];
    Msg queue[QLEN];
    int head, count;
    int16_t tan;
} Link;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Device devices[NDEV];
static Link links[NLINK];
static intptr_t last_hdl;
static int ignore_nic;
static int initialized;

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
        for (m = 0; m < NMACH; m++)
            for (s = 0; s < NSEN; s++)
                dev->scale[m].Scale[s] = 1.0;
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
    if (l->count == QLEN)
        return;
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
    dev->linked = (int)links[i].hdl;
    post(&links[i], H_LINE, 1 /* ONLINE */, NULL, 0);
    *hdl = (void *)links[i].hdl;
    return NOERROR;
}

static void close_link(Link *l)
{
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
        if (ModulNo == 0) {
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

/* Delivers the link's queued messages, in order, to the handlers registered for it. */
EXPORT int DoPEThreadPollHdlr(void *DoPEHdl)
{
    Link *l;
    Msg *msgs;
    int n, i;
    pthread_mutex_lock(&lock);
    l = find_link(DoPEHdl);
    if (l == NULL) {
        pthread_mutex_unlock(&lock);
        return ERR_HANDLE;
    }
    n = l->count;
    msgs = malloc(sizeof(Msg) * (n ? n : 1));
    for (i = 0; i < n; i++)
        msgs[i] = l->queue[(l->head + i) % QLEN];
    l->head = (l->head + n) % QLEN;
    l->count = 0;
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
    free(msgs);
    return NOERROR;
}
