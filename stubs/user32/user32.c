/* Stand-in for the Windows user32.dll calls of ScreensizeManager and WindowsSetTitle:
   one game window whose title and position are kept so that they can be read back. */
#include <stdint.h>
#include <string.h>

typedef struct { int32_t left, top, right, bottom; } RECT;

static char title[1024];
static RECT rect;

static int valid(intptr_t hwnd) { return hwnd == 1; }

intptr_t FindWindow(const char *className, const char *windowName)
{
    (void)className;
    return windowName == NULL || strcmp(windowName, title) == 0 ? 1 : 0;
}

int SetWindowTextW(intptr_t hwnd, const uint16_t *text)
{
    size_t n = 0;
    if (!valid(hwnd)) return 0;
    for (; *text && n + 4 < sizeof title; text++) {
        uint32_t c = *text;
        if (c >= 0xD800 && c < 0xDC00 && text[1] >= 0xDC00 && text[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++text - 0xDC00);
        if (c < 0x80) title[n++] = (char)c;
        else if (c < 0x800) { title[n++] = (char)(0xC0 | c >> 6); title[n++] = (char)(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) { title[n++] = (char)(0xE0 | c >> 12); title[n++] = (char)(0x80 | (c >> 6 & 0x3F)); title[n++] = (char)(0x80 | (c & 0x3F)); }
        else { title[n++] = (char)(0xF0 | c >> 18); title[n++] = (char)(0x80 | (c >> 12 & 0x3F)); title[n++] = (char)(0x80 | (c >> 6 & 0x3F)); title[n++] = (char)(0x80 | (c & 0x3F)); }
    }
    title[n] = 0;
    return 1;
}

int SetWindowText(intptr_t hwnd, const uint16_t *text) { return SetWindowTextW(hwnd, text); }

int GetWindowTextA(intptr_t hwnd, char *buffer, int size)
{
    if (!valid(hwnd) || size <= 0) return 0;
    strncpy(buffer, title, (size_t)size - 1);
    buffer[size - 1] = 0;
    return (int)strlen(buffer);
}

int SetWindowPos(intptr_t hwnd, int insertAfter, int x, int y, int cx, int cy, int flags)
{
    (void)insertAfter;
    if (!valid(hwnd)) return 0;
    if (flags & 1) { cx = rect.right - rect.left; cy = rect.bottom - rect.top; } /* SWP_NOSIZE */
    rect.left = x; rect.top = y; rect.right = x + cx; rect.bottom = y + cy;
    return 1;
}

int GetWindowRect(intptr_t hwnd, RECT *result)
{
    if (!valid(hwnd)) return 0;
    *result = rect;
    return 1;
}
