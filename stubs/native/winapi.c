/*
 * Stand-in for the Windows DLLs the program P/Invokes for its window frame and keyboard
 * (user32.dll, dwmapi.dll) and for loading the archive library (kernel32.dll). There is no desktop window manager here: the calls answer as a plain
 * desktop at 96 DPI would, without touching any window. Mapped by Desktop.exe.config (<dllmap>).
 */
#include <stdint.h>
#include <string.h>

/* user32: messages and mouse capture are left to Mono's own window system. */
int SendMessage(void *hwnd, int msg, int wparam, int lparam) { return 0; }
int ReleaseCapture(void) { return 1; }
void *SetCapture(void *hwnd) { return 0; }
void *GetForegroundWindow(void) { return 0; }

/* No window rectangle is known to this stand-in: the call fails and leaves the rectangle as given. */
int GetWindowRect(void *hwnd, void *rect) { return 0; }

unsigned int GetDpiForWindow(void *hwnd) { return 96; }

/* No key is down; key names are not known here, so none is written. */
short GetKeyState(int virtualKey) { return 0; }
int GetKeyNameText(int lparam, uint16_t *buffer, int size)
{
    if (buffer && size > 0) buffer[0] = 0;
    return 0;
}

/* dwmapi: no composition; the frame margins are accepted and the default window procedure is used. */
int DwmExtendFrameIntoClientArea(void *hwnd, void *margins) { return 0; }
int DwmDefWindowProc(void *hwnd, int msg, void *wparam, void *lparam, void **result) { return 0; }

/* kernel32: loading a native library (the archive library ArchiveLoader2 opens) through the dynamic loader. */
#include <dlfcn.h>
void *LoadLibrary(const char *path) { return dlopen(path, RTLD_NOW | RTLD_LOCAL); }
void *GetProcAddress(void *module, const char *name) { return dlsym(module, name); }
int FreeLibrary(void *module) { return dlclose(module) == 0; }
