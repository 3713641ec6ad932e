/*
 * Stand-in for the Windows DLLs the program P/Invokes for its window frame and keyboard
 * (user32.dll, dwmapi.dll) and for loading the archive library (kernel32.dll). There is no desktop window manager here: the calls answer as a plain
 * desktop at 96 DPI would, without touching any window; the keyboard is read from the X server. Mapped by Desktop.exe.config (<dllmap>).
 */
#include <string.h>

/* user32: messages and mouse capture are left to Mono's own window system. */
int SendMessage(void *hwnd, int msg, int wparam, int lparam) { return 0; }
int ReleaseCapture(void) { return 1; }
void *SetCapture(void *hwnd) { return 0; }
void *GetForegroundWindow(void) { return 0; }

/* No window rectangle is known to this stand-in: the call fails and leaves the rectangle as given. */
int GetWindowRect(void *hwnd, void *rect) { return 0; }

unsigned int GetDpiForWindow(void *hwnd) { return 96; }

/* Keys are read from the X server the window runs on (libX11, loaded at first use); with no X display no key is
 * down and no name is known. */
#include <ctype.h>
#include <dlfcn.h>
typedef unsigned long KeySym;
static void *display;
static unsigned char (*keysymToKeycode)(void *, KeySym);
static int (*queryKeymap)(void *, char *);
static KeySym (*keycodeToKeysym)(void *, unsigned char, int, int);
static char *(*keysymToString)(KeySym);

static void *Display(void)
{
    static int opened;
    if (!opened)
    {
        opened = 1;
        void *x11 = dlopen("libX11.so.6", RTLD_NOW | RTLD_LOCAL);
        void *(*openDisplay)(const char *) = x11 ? dlsym(x11, "XOpenDisplay") : 0;
        keysymToKeycode = x11 ? dlsym(x11, "XKeysymToKeycode") : 0;
        queryKeymap = x11 ? dlsym(x11, "XQueryKeymap") : 0;
        keycodeToKeysym = x11 ? dlsym(x11, "XkbKeycodeToKeysym") : 0;
        keysymToString = x11 ? dlsym(x11, "XKeysymToString") : 0;
        display = openDisplay ? openDisplay(0) : 0;
    }
    return display;
}

/* The X keysym of a virtual key: letters, the arrows and the left/right Shift, Control and Alt keys. */
static KeySym VirtualKeyToKeysym(int virtualKey)
{
    if (virtualKey >= 'A' && virtualKey <= 'Z') return virtualKey - 'A' + 'a';
    switch (virtualKey)
    {
        case 0x25: return 0xff51; /* VK_LEFT: XK_Left */
        case 0x26: return 0xff52; /* VK_UP */
        case 0x27: return 0xff53; /* VK_RIGHT */
        case 0x28: return 0xff54; /* VK_DOWN */
        case 0xA0: return 0xffe1; /* VK_LSHIFT: XK_Shift_L */
        case 0xA1: return 0xffe2; /* VK_RSHIFT */
        case 0xA2: return 0xffe3; /* VK_LCONTROL: XK_Control_L */
        case 0xA3: return 0xffe4; /* VK_RCONTROL */
        case 0xA4: return 0xffe9; /* VK_LMENU: XK_Alt_L */
        case 0xA5: return 0xffea; /* VK_RMENU */
    }
    return 0;
}

/* The high bit is set while the key is held, as Windows answers. */
short GetKeyState(int virtualKey)
{
    char keys[32];
    KeySym keysym = VirtualKeyToKeysym(virtualKey);
    unsigned char keycode = keysym && Display() ? keysymToKeycode(display, keysym) : 0;
    if (!keycode || !queryKeymap(display, keys)) return 0;
    return (keys[keycode / 8] & (1 << (keycode % 8))) ? (short)0x8000 : 0;
}

/* The name of the scan code in bits 16-23 of lParam, from the X keyboard map (keycode = scan code + 8 on evdev);
 * a letter is named in capitals, as Windows names it. The buffer is the marshalled ANSI (UTF-8) string. */
int GetKeyNameText(int lparam, char *buffer, int size)
{
    KeySym keysym = Display() ? keycodeToKeysym(display, ((lparam >> 16) & 0xFF) + 8, 0, 0) : 0;
    const char *name = keysym ? keysymToString(keysym) : 0;
    int length = 0;
    if (!buffer || size <= 0) return 0;
    for (; name && name[length] && length < size - 1; length++)
        buffer[length] = name[1] ? name[length] : toupper((unsigned char)name[length]);
    buffer[length] = 0;
    return length;
}

/* dwmapi: no composition; the frame margins are accepted and the default window procedure is used. */
int DwmExtendFrameIntoClientArea(void *hwnd, void *margins) { return 0; }
int DwmDefWindowProc(void *hwnd, int msg, void *wparam, void *lparam, void **result) { return 0; }

/* kernel32: loading a native library (the archive library ArchiveLoader2 opens) through the dynamic loader. */
void *LoadLibrary(const char *path) { return dlopen(path, RTLD_NOW | RTLD_LOCAL); }
void *GetProcAddress(void *module, const char *name) { return dlsym(module, name); }
int FreeLibrary(void *module) { return dlclose(module) == 0; }
