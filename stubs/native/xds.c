/* Stand-in for the vendor's instrument communication library (Xds) and the ITX behind it.
 * It keeps everything in process: connections are checked and "made" but no network traffic is
 * sent, and a colour-bar scan answers with patches computed from the headers and patch records
 * the plug-in sent. The records mirror the plug-in's Structs (packed, BOOL and enums 4 bytes). */
#include <math.h>
#include <netdb.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define NUM_WAVELENGTHS 31
#define NUM_INKS 16
#define INKS_PER_PATCH 3
#define MAX_CONNECTIONS 16
#define MAX_LISTENERS 8

enum { XDSEVENT_ERROR = 1, XDSEVENT_USER = 4 };
enum { USER_CBR_PATCH = 1111, USER_CBR_STATION_BUTTON_PRESSED = 1118, DEVICE_INTERNAL_ERROR = 1000 };
enum { PATCH_SOLID, PATCH_TINT, PATCH_OVERPRINT, PATCH_GRAYSOLID, PATCH_OVERPRINTTINT, PATCH_PAPER };
enum { ERROR_ADD_LISTENER = 1, ERROR_CONNECT_FAILED = 3, ERROR_CONNECTION_DISCONNECTED = 14,
       ERROR_ADDIN_GENERIC = 1001, ERROR_COMMAND_NOT_SUPPORTED_BY_DEVICE = 1003, ERROR_CBR_BADCOMMANDFORMAT = 1005 };
enum { SUBCLASS_NOT_CONNECTED = 23, SUBCLASS_NOT_SUPPORTED_IN_ADDIN = 61, SUBCLASS_INVALID_IPADDRESS = 62,
       SUBCLASS_INVALID_DATA_LENGTH = 73, ITRAX_ERR_COLORBAR_AQUIRE = 0x2004 };

#pragma pack(push, 1)
typedef struct { int32_t enabled; double refls[NUM_WAVELENGTHS]; } TInk;
typedef struct {
    int32_t usePaperBeforeFirstPatch, manualTracking, densityStatus, alignment;
    uint32_t numColorbars;
    double sheetLength, paperRefls[NUM_WAVELENGTHS];
    TInk inks[NUM_INKS];
} TColorbarRecognitionHeaderV2;
typedef struct {
    uint32_t numPatches, lockPatchIndex;
    double lockX, lockY, x1, x2, y1, y2;
    int32_t colorbarType;
    double height;
} TColorbarHeader;
typedef struct {
    int32_t type, enabled;
    double width, height;
    uint32_t inkIndices[INKS_PER_PATCH], inkTints[INKS_PER_PATCH];
} TPatchSerialized;
typedef struct { double v, c, m, y, r, g, b, h1, h2; } DensityStruct;
typedef struct {
    uint32_t patchIndex;
    int32_t patchType, enabled, valid;
    double xCenter, refls[NUM_WAVELENGTHS];
    DensityStruct density;
} TRecognizedPatchV2;
#pragma pack(pop)

typedef struct {
    uint32_t id, subclass;
    const uint16_t *desc;
    const void *data;
    uint32_t length;
} XdsEvent;
typedef int32_t (*ListenerCallback)(XdsEvent event, uint32_t listenerData);

typedef struct { int type; ListenerCallback callback; uint32_t data; } Listener;
typedef struct {
    int used, connected;
    char address[256];
    uint32_t lastCalibrationTime;
    Listener listeners[MAX_LISTENERS];
} Connection;

static Connection connections[MAX_CONNECTIONS];
static uint32_t lastErrorId, lastErrorSubclass;

void SetXdsError(uint32_t errorId, uint32_t errorSubclass) { lastErrorId = errorId; lastErrorSubclass = errorSubclass; }

static int fail(uint32_t errorId, uint32_t errorSubclass) { SetXdsError(errorId, errorSubclass); return 0; }

/* The connection behind a handle, or NULL (and the error set) when it is not connected. */
static Connection *connected(int64_t handle) {
    if (handle < 1 || handle > MAX_CONNECTIONS || !connections[handle - 1].connected) {
        fail(ERROR_CONNECTION_DISCONNECTED, SUBCLASS_NOT_CONNECTED);
        return NULL;
    }
    return &connections[handle - 1];
}

int64_t CreateEthernetConnectionEx(const char *address, uint32_t port, int32_t protocol, const char *addin, int32_t *errorCode) {
    for (int i = 0; i < MAX_CONNECTIONS; i++) {
        if (connections[i].used) continue;
        if (strcmp(addin, "ATSIIInst") != 0) break;
        memset(&connections[i], 0, sizeof(Connection));
        connections[i].used = 1;
        snprintf(connections[i].address, sizeof connections[i].address, "%s", address ? address : "");
        *errorCode = 0;
        return i + 1;
    }
    *errorCode = ERROR_ADDIN_GENERIC;
    return 0;
}

int32_t Connect(int64_t handle) {
    if (handle < 1 || handle > MAX_CONNECTIONS || !connections[handle - 1].used)
        return fail(ERROR_CONNECT_FAILED, SUBCLASS_NOT_CONNECTED);
    Connection *c = &connections[handle - 1];
    struct addrinfo *found = NULL;
    if (c->address[0] == '\0' || getaddrinfo(c->address, NULL, NULL, &found) != 0)
        return fail(ERROR_CONNECT_FAILED, SUBCLASS_INVALID_IPADDRESS);
    freeaddrinfo(found);
    c->connected = 1;
    return 1;
}

int32_t Disconnect(int64_t handle) {
    Connection *c = connected(handle);
    if (!c) return 0;
    c->connected = 0;
    return 1;
}

int32_t DestroyConnection(int64_t handle) {
    if (handle < 1 || handle > MAX_CONNECTIONS) return fail(ERROR_CONNECTION_DISCONNECTED, SUBCLASS_NOT_CONNECTED);
    connections[handle - 1].used = connections[handle - 1].connected = 0;
    return 1;
}

int32_t GetLastXdsError(int64_t handle, uint32_t *errorId, uint32_t *errorSubclass) {
    *errorId = lastErrorId;
    *errorSubclass = lastErrorSubclass;
    return 1;
}

uint32_t RegisterListener(int64_t handle, int32_t type, ListenerCallback callback, uint32_t data, int32_t callOnce) {
    Connection *c = connected(handle);
    if (!c) return 0;
    for (int i = 0; i < MAX_LISTENERS; i++) {
        if (c->listeners[i].callback) continue;
        c->listeners[i] = (Listener){ type, callback, data };
        return i + 1;
    }
    return fail(ERROR_ADD_LISTENER, SUBCLASS_NOT_SUPPORTED_IN_ADDIN);
}

int32_t UnregisterListener(int64_t handle, uint32_t listener) {
    Connection *c = connected(handle);
    if (!c) return 0;
    if (listener < 1 || listener > MAX_LISTENERS) return fail(ERROR_ADD_LISTENER, SUBCLASS_NOT_SUPPORTED_IN_ADDIN);
    c->listeners[listener - 1].callback = NULL;
    return 1;
}

static void raiseEvent(Connection *c, int type, XdsEvent event) {
    for (int i = 0; i < MAX_LISTENERS; i++)
        if (c->listeners[i].callback && c->listeners[i].type == type)
            c->listeners[i].callback(event, c->listeners[i].data);
}

/* The instrument's station button; the stand-in's own export, not the vendor's: a user pressing it
 * notifies the USER listeners of each connected connection. */
void PressStationButton(void) {
    for (int i = 0; i < MAX_CONNECTIONS; i++)
        if (connections[i].connected)
            raiseEvent(&connections[i], XDSEVENT_USER, (XdsEvent){ USER_CBR_STATION_BUTTON_PRESSED, 0, NULL, NULL, 0 });
}

/* Density of a wavelength band: -log10 of its mean reflectance. */
static double density(const double *refls, int from, int to) {
    double sum = 0;
    for (int i = from; i <= to; i++) sum += refls[i] / 100.0;
    return -log10(sum / (to - from + 1));
}

/* Fails the scan as the instrument does: an error event with the class as decimal text. */
static int instrumentError(Connection *c, uint32_t errorClass) {
    char text[16];
    uint16_t desc[16];
    int n = snprintf(text, sizeof text, "%u", errorClass);
    for (int i = 0; i <= n; i++) desc[i] = (uint16_t) text[i];
    raiseEvent(c, XDSEVENT_ERROR, (XdsEvent){ DEVICE_INTERNAL_ERROR, 0, desc, NULL, 0 });
    return fail(DEVICE_INTERNAL_ERROR, errorClass);
}

/* Recognizes each patch in the order sent and raises it to the USER listeners. */
static int scan(Connection *c, const uint8_t *data, uint32_t length) {
    const TColorbarRecognitionHeaderV2 *rec = (const void *) data;
    const TColorbarHeader *bar = (const void *) (data + sizeof *rec);
    if (length < sizeof *rec + sizeof *bar || length != sizeof *rec + sizeof *bar + bar->numPatches * sizeof(TPatchSerialized))
        return fail(ERROR_CBR_BADCOMMANDFORMAT, SUBCLASS_INVALID_DATA_LENGTH);
    const TPatchSerialized *patches = (const void *) (bar + 1);
    double x = 0;
    for (uint32_t p = 0; p < bar->numPatches; p++) {
        const TPatchSerialized *in = &patches[p];
        TRecognizedPatchV2 out = { p, in->type, in->enabled, in->enabled && in->type <= PATCH_PAPER, x + in->width / 2 };
        x += in->width;
        if (out.valid) {
            for (int w = 0; w < NUM_WAVELENGTHS; w++) out.refls[w] = in->type == PATCH_PAPER ? rec->paperRefls[w] : 100;
            for (int s = 0; s < INKS_PER_PATCH && in->type != PATCH_PAPER; s++) {
                if (in->inkTints[s] == 0) continue;
                if (in->inkIndices[s] >= NUM_INKS || !rec->inks[in->inkIndices[s]].enabled)
                    return instrumentError(c, ITRAX_ERR_COLORBAR_AQUIRE);
                const double *ink = rec->inks[in->inkIndices[s]].refls;
                for (int w = 0; w < NUM_WAVELENGTHS; w++) {
                    double mixed = rec->paperRefls[w] + (ink[w] - rec->paperRefls[w]) * in->inkTints[s] / 100.0;
                    out.refls[w] *= mixed / 100.0;
                }
            }
            out.density.v = density(out.refls, 8, 22);
            out.density.c = density(out.refls, 20, 30);
            out.density.m = density(out.refls, 10, 20);
            out.density.y = density(out.refls, 0, 10);
        }
        raiseEvent(c, XDSEVENT_USER, (XdsEvent){ USER_CBR_PATCH, 0, NULL, &out, sizeof out });
    }
    return 1;
}

int32_t SendAndReceive(int64_t handle, const char *command, const uint8_t *data, uint32_t length,
                       uint8_t *recv, uint32_t recvLength, uint32_t *received, uint32_t timeout) {
    Connection *c = connected(handle);
    if (!c) return 0;
    *received = 0;
    if (strcmp(command, "GetIsOpticsTypeValid") == 0) {
        recv[0] = 1;
        *received = 1;
    } else if (strcmp(command, "GetBootErrors") == 0) {
        recv[0] = recv[1] = 0;
        *received = 2;
    } else if (strcmp(command, "QueryWavelengths") == 0) {
        for (int w = 0; w < NUM_WAVELENGTHS; w++) {
            recv[2 * w] = (uint8_t) ((400 + 10 * w) & 0xff);
            recv[2 * w + 1] = (uint8_t) ((400 + 10 * w) >> 8);
        }
        *received = 2 * NUM_WAVELENGTHS;
    } else if (strcmp(command, "StartCal") == 0) {
        if (length < sizeof(uint32_t)) return fail(ERROR_CBR_BADCOMMANDFORMAT, SUBCLASS_INVALID_DATA_LENGTH);
        memcpy(&c->lastCalibrationTime, data, sizeof(uint32_t));
    } else if (strcmp(command, "CBR") == 0 || strcmp(command, "CBM") == 0) {
        return scan(c, data, length);
    } else if (strcmp(command, "StartVacuumPump") != 0 && strcmp(command, "StopVacuumPump") != 0 && strcmp(command, "LEDReset") != 0) {
        return fail(ERROR_COMMAND_NOT_SUPPORTED_BY_DEVICE, SUBCLASS_NOT_SUPPORTED_IN_ADDIN);
    }
    return 1;
}
