/* Stand-in for AD101Device.dll, the vendor's Windows driver of the AD101 USB caller-ID device.
 * No device here: the phone line's events are lines of the file named by AD101_EVENTS (a FIFO),
 * a phone number for a ring that carried that caller ID, "hookoff" for the handset lifted.
 * Each is posted to the window as the driver does, through Mono's X11 post-message event.
 * Build: gcc -shared -fPIC -o libAD101Device.dll.so AD101Device.c -lX11 -lpthread */
#include <X11/Xlib.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define WM_USBLINEMSG (0x0400 + 0xB4)
#define MCU_BACKSTATE 0x08
#define MCU_BACKCID 0x09
#define HKOFFSTATEPRA 0x04

static long window;
static volatile int posting;
static int started;
static char callerID[128];
static int rings;

static void post(Display *display, Atom type, long code, long state)
{
    XEvent event;
    memset(&event, 0, sizeof(event));
    event.xclient.type = ClientMessage;
    event.xclient.window = window;
    event.xclient.message_type = type;
    event.xclient.format = 32;
    event.xclient.data.l[0] = window;
    event.xclient.data.l[1] = WM_USBLINEMSG;
    event.xclient.data.l[2] = code; /* line 0: line * 65536 + code */
    event.xclient.data.l[3] = state;
    XSendEvent(display, window, False, NoEventMask, &event);
    XFlush(display);
}

static void *readEvents(void *path)
{
    Display *display = XOpenDisplay(NULL);
    Atom type = XInternAtom(display, "_SWF_PostMessageAtom", False);
    FILE *events = fopen(path, "r+"); /* a FIFO opened for writing too never ends */
    char line[128];
    while (events && fgets(line, sizeof(line), events)) {
        line[strcspn(line, "\r\n")] = 0;
        if (!posting || !line[0])
            continue;
        if (strcmp(line, "hookoff") == 0) {
            post(display, type, MCU_BACKSTATE, HKOFFSTATEPRA);
        } else {
            strcpy(callerID, line);
            rings++;
            post(display, type, MCU_BACKCID, 0);
        }
    }
    return NULL;
}

int AD101_InitDevice(int hWnd)
{
    pthread_t thread;
    char *path = getenv("AD101_EVENTS");
    if (!path)
        return 0;
    callerID[0] = 0;
    rings = 0;
    window = (unsigned int)hWnd;
    posting = 1;
    if (!started)
        started = pthread_create(&thread, NULL, readEvents, strdup(path)) == 0;
    return 1;
}

int AD101_GetDevice(void) { return 1; }
int AD101_SetDialOutStartTalkingTime(int nSecond) { return 1; }
int AD101_SetRingOffTime(int nSecond) { return 1; }

int AD101_GetCallerID(int nLine, char *szCallerIDBuffer, char *szName, char *szTime)
{
    strcpy(szCallerIDBuffer, callerID);
    szName[0] = 0;
    szTime[0] = 0;
    return strlen(callerID);
}

int AD101_GetRingIndex(int nLine) { return rings; }

void AD101_FreeDevice(void) { posting = 0; }
