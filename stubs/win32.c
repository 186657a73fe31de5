/* Stand-in for the Windows API entry points the program calls through DllImport (user32, kernel32,
 * gdi32, Winmm), which Mono does not have. The program's App.config maps those DLLs here. Window
 * longs are kept per window and returned, and the caption drag (SendMessage with WM_NCLBUTTONDOWN
 * and HTCAPTION) moves the window with the pointer through Xlib; every other call answers success
 * and does nothing: no drawing, no sound. */
#include <stdint.h>
#include <stddef.h>
#include <unistd.h>
#include <X11/Xlib.h>

#define SLOTS 256
static struct { void *window; int index; int value; } longs[SLOTS];

int GetWindowLong(void *window, int index)
{
	for (int i = 0; i < SLOTS; i++)
		if (longs[i].window == window && longs[i].index == index)
			return longs[i].value;
	return 0;
}

int SetWindowLong(void *window, int index, int value)
{
	int old = GetWindowLong(window, index);
	int free_slot = -1;
	for (int i = 0; i < SLOTS; i++) {
		if (longs[i].window == window && longs[i].index == index) {
			longs[i].value = value;
			return old;
		}
		if (free_slot < 0 && longs[i].window == NULL)
			free_slot = i;
	}
	if (free_slot < 0)
		free_slot = (int)((uintptr_t)window % SLOTS);
	longs[free_slot].window = window;
	longs[free_slot].index = index;
	longs[free_slot].value = value;
	return old;
}

int ReleaseCapture(void) { return 1; }

/* As Windows does for a press on the caption: the window follows the pointer until the left button
 * is released. Under Mono the handle is the client window; its parent is the top-level window. */
static Display *display;
int SendMessage(void *window, int msg, int wparam, int lparam)
{
	Window root, parent, child, *children;
	unsigned int count, mask;
	int left, top, start_x, start_y, x, y, window_x, window_y;
	if (msg != 0xA1 || wparam != 2)
		return 0;
	if (display == NULL && (display = XOpenDisplay(NULL)) == NULL)
		return 0;
	if (!XQueryTree(display, (Window)(uintptr_t)window, &root, &parent, &children, &count))
		return 0;
	if (children != NULL)
		XFree(children);
	XTranslateCoordinates(display, parent, root, 0, 0, &left, &top, &child);
	XQueryPointer(display, root, &root, &child, &start_x, &start_y, &window_x, &window_y, &mask);
	for (x = start_x, y = start_y; mask & Button1Mask; usleep(10000)) {
		XMoveWindow(display, parent, left + x - start_x, top + y - start_y);
		XFlush(display);
		XQueryPointer(display, root, &root, &child, &x, &y, &window_x, &window_y, &mask);
	}
	return 0;
}
int SetProcessWorkingSetSize(void *process, int minimum, int maximum) { return 1; }
unsigned ShowWindow(unsigned window, int command) { return 1; }
unsigned SetForegroundWindow(unsigned window) { return 1; }
unsigned GetWindowPlacement(unsigned window, void *placement) { return 1; }
unsigned FindWindow(const char *class_name, const char *window_name) { return 0; }
int PlaySound(const void *data, void *module, unsigned flags) { return 1; }

/* Device contexts: a distinct non-zero handle each, released without effect. */
static intptr_t next_dc = 0x1000;
void *GetDC(void *window) { return (void *)(next_dc++); }
int ReleaseDC(void *window, void *dc) { return 1; }
void *CreateCompatibleDC(void *dc) { return (void *)(next_dc++); }
void *SelectObject(void *dc, void *object) { return NULL; }
int DeleteObject(void *object) { return 1; }
int DeleteDC(void *dc) { return 1; }
int UpdateLayeredWindow(void *window, void *dst, void *dst_point, void *size, void *src, void *src_point, int key, void *blend, int flags) { return 1; }
