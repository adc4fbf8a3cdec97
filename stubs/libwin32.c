/*
 * Stand-in for the Windows host (user32.dll and kernel32's LoadLibrary) under Mono.
 * Windows is not rebuilt here: each call answers as Windows does when the call succeeds,
 * so the program's own code runs. Nothing is drawn and no hotkey is really registered.
 * App.config maps user32.dll and kernel32's LoadLibrary to this library (libwin32.so).
 */
#include <stdint.h>

#define WM_USER 0x0400
#define EM_FORMATRANGE (WM_USER + 57)

typedef struct { int left, top, right, bottom; } RECT;
typedef struct { int cpMin, cpMax; } CHARRANGE;
typedef struct { void *hdc; void *hdcTarget; RECT rc; RECT rcPage; CHARRANGE chrg; } FORMATRANGE;

/* EM_FORMATRANGE answers the end of its range, as if the page held all of the text. */
intptr_t SendMessage(void *hwnd, unsigned int msg, intptr_t wparam, intptr_t lparam)
{
    if (msg == EM_FORMATRANGE && lparam != 0)
        return ((FORMATRANGE *)lparam)->chrg.cpMax;
    return 0;
}

int RegisterHotKey(void *hwnd, int id, unsigned int modifiers, unsigned int vk) { return 1; }

int UnregisterHotKey(void *hwnd, int id) { return 1; }

void *GetForegroundWindow(void) { return 0; }

unsigned int GetWindowThreadProcessId(void *hwnd, int *processId)
{
    if (processId) *processId = 0;
    return 0;
}

/* Any handle of 32 or more means the library loaded. */
void *LoadLibrary(const char *name) { return (void *)(intptr_t)32; }
