/*
 * Stand-in for the user32.dll entries that JalroTor.Win32API's live paths call, for Mono on Linux (X11).
 * Part of libjalrotor-native.so; JalroTor.exe.config maps "User32.dll" here (Mono's own user32 map,
 * libMonoSupportW.so, has only SendMessageA, FindWindowExW, GetWindowLongA and SetWindowPos).
 * Window handles are X window ids, as Mono's X11 driver uses them; the desktop window is the root window
 * of $DISPLAY. Without a display the calls answer as Windows does on failure (0).
 *   GetSystemMetrics (SkinForm.InitializeSystemMetrics): the largest window is the screen; the other sizes are
 *     the ones Mono's Windows Forms draws its own frames, menus and scroll bars with (SystemInformation on X11).
 *   GetKeyState (IsLeftMouseButtonDown): the mouse buttons, from the pointer's state.
 *   GetDesktopWindow, RedrawWindow (RedrawDesktop after a theme change): exposes the window and, with
 *     RDW_ALLCHILDREN, all windows in it, so that each repaints.
 *   SendMessage (SetRedraw, the only message sent: WM_SETREDRAW): Mono's windows take their messages in its
 *     managed driver, which cannot be reached from here; Mono paints on its own, so there is nothing to hold
 *     back. Answers 0, as a window that handled WM_SETREDRAW does.
 */
#include <stdint.h>
#include <X11/Xlib.h>

#define SM_CYHSCROLL 3
#define SM_CYCAPTION 4
#define SM_CYFIXEDFRAME 8
#define SM_CYMENU 15
#define SM_CYVSCROLL 20
#define SM_CYSIZEFRAME 33
#define SM_CXMINIMIZED 57
#define SM_CYMINIMIZED 58
#define SM_CXMAXTRACK 59
#define SM_CYMAXTRACK 60

#define VK_LBUTTON 0x01
#define VK_RBUTTON 0x02
#define VK_MBUTTON 0x04

#define RDW_INVALIDATE 0x0001
#define RDW_ALLCHILDREN 0x0080

static Display *display(void)
{
    static Display *connection = NULL;
    if (connection == NULL)
        connection = XOpenDisplay(NULL);
    return connection;
}

int GetSystemMetrics(int index)
{
    Display *dpy = display();

    switch (index)
    {
    case SM_CXMAXTRACK:
        return dpy != NULL ? DisplayWidth(dpy, DefaultScreen(dpy)) : 0;
    case SM_CYMAXTRACK:
        return dpy != NULL ? DisplayHeight(dpy, DefaultScreen(dpy)) : 0;
    case SM_CXMINIMIZED:
        return 160;
    case SM_CYMINIMIZED:
        return 24;
    case SM_CYCAPTION:
    case SM_CYMENU:
        return 19;
    case SM_CYFIXEDFRAME:
        return 3;
    case SM_CYSIZEFRAME:
        return 4;
    case SM_CYVSCROLL:
    case SM_CYHSCROLL:
        return 16;
    default:
        return 0;
    }
}

int16_t GetKeyState(int virtualKey)
{
    Display *dpy = display();
    Window root, child;
    int rootX, rootY, x, y;
    unsigned int mask, button;

    switch (virtualKey)
    {
    case VK_LBUTTON: button = Button1Mask; break;
    case VK_MBUTTON: button = Button2Mask; break;
    case VK_RBUTTON: button = Button3Mask; break;
    default: return 0;
    }
    if (dpy == NULL || !XQueryPointer(dpy, DefaultRootWindow(dpy), &root, &child, &rootX, &rootY, &x, &y, &mask))
        return 0;
    return (mask & button) != 0 ? (int16_t)0x8000 : 0; /* the high bit: down */
}

void *GetDesktopWindow(void)
{
    Display *dpy = display();
    return dpy != NULL ? (void *)(uintptr_t)DefaultRootWindow(dpy) : NULL;
}

static int ignore_error(Display *dpy, XErrorEvent *error)
{
    (void)dpy;
    (void)error;
    return 0;
}

/* Exposes a window and, if asked, all windows in it. */
static void expose(Display *dpy, Window window, int allChildren)
{
    XWindowAttributes attributes;
    Window root, parent, *children = NULL;
    unsigned int count, i;

    if (!XGetWindowAttributes(dpy, window, &attributes))
        return;
    if (attributes.class == InputOutput)
        XClearArea(dpy, window, 0, 0, 0, 0, True);
    if (allChildren && XQueryTree(dpy, window, &root, &parent, &children, &count))
    {
        for (i = 0; i < count; i++)
            expose(dpy, children[i], allChildren);
        if (children != NULL)
            XFree(children);
    }
}

int RedrawWindow(void *window, void *updateRectangle, void *updateRegion, unsigned int flags)
{
    Display *dpy = display();
    int (*previous)(Display *, XErrorEvent *);
    Window target;

    (void)updateRectangle; /* the callers redraw whole windows */
    (void)updateRegion;
    if (dpy == NULL)
        return 0;
    target = window != NULL ? (Window)(uintptr_t)window : DefaultRootWindow(dpy);
    if (flags & RDW_INVALIDATE)
    {
        /* windows may go away while they are walked: their errors are no failure */
        previous = XSetErrorHandler(ignore_error);
        expose(dpy, target, (flags & RDW_ALLCHILDREN) != 0);
        XSync(dpy, False);
        XSetErrorHandler(previous);
    }
    return 1;
}

int SendMessage(void *window, unsigned int message, void *wParam, void *lParam)
{
    (void)window;
    (void)message;
    (void)wParam;
    (void)lParam;
    return 0;
}
