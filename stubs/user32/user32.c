/*
 * Stand-in for Windows' user32.dll on X11, built as libuser32.so beside the exe so that Mono's
 * [DllImport("user32.dll")] finds it. It holds only the user32 functions that the program calls
 * on its start and in its jobs, each doing its Windows work on the X server of $DISPLAY:
 * hotkeys are key grabs on the root window, the clipboard listener watches the owner of the
 * CLIPBOARD selection (XFixes), keybd_event goes through XTest. Window messages reach Mono's
 * forms as X ClientMessages of type _SWF_PostMessageAtom, which Mono's X11 driver posts.
 *
 * Two things differ from Windows because X does them later than Windows does:
 * - The program's own clipboard writes (and the clipboard being emptied) are not reported: a
 *   posted notice of its own write would arrive after Paste had returned, so the program could
 *   not tell it from a user's copy.
 * - Windows gives focus back to the window in front as soon as the popup hides; on X, Mono unmaps
 *   the popup only after the handler returns and the window manager moves focus after that, so
 *   keybd_event queues its keys and the event thread types them once the focus has stayed on one
 *   window of another program for SETTLE_FOCUS_MS (or after WAIT_FOCUS_MS): on its way there
 *   the window manager may pass the focus through a window of its own, where keys are lost.
 */
#include <X11/Xlibint.h>
#include <X11/keysym.h>
#include <X11/extensions/XTest.h>
#include <X11/extensions/Xfixes.h>
#include <poll.h>
#include <pthread.h>

#define WM_HOTKEY 0x0312
#define WM_CLIPBOARDUPDATE 0x031D
#define MOD_ALT 0x1
#define MOD_CONTROL 0x2
#define MOD_SHIFT 0x4
#define MOD_WIN 0x8
#define KEYEVENTF_KEYUP 0x2
#define MAX_HOTKEYS 64
#define MAX_LISTENERS 16
#define WAIT_FOCUS_MS 1000
#define SETTLE_FOCUS_MS 100
#define MAX_QUEUED_KEYS 32

typedef struct { int left, top, right, bottom; } WinRect;
typedef struct { Window hwnd; int id; int vk; unsigned int mods; KeyCode code; } HotKey;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Display *dpy;
static Atom post_atom, clipboard_atom;
static int fixes_event_base;
static HotKey hotkeys[MAX_HOTKEYS];
static int hotkey_count;
static Window listeners[MAX_LISTENERS];
static int listener_count;
static struct { KeyCode code; Bool press; } queued_keys[MAX_QUEUED_KEYS];
static int queued_count;
static int queued_wait_ms;
static Window settle_focus;
static int settle_ms;
static int trapped_error;
static XErrorHandler previous_handler;

/* NumLock and CapsLock must not stop a hotkey, so every grab is made with each of them too. */
static const unsigned int lock_masks[] = { 0, LockMask, Mod2Mask, LockMask | Mod2Mask };

static int trap_handler(Display *d, XErrorEvent *e) {
    if (d != dpy) {
        return previous_handler ? previous_handler(d, e) : 0;
    }
    trapped_error = e->error_code;
    return 0;
}

/* Errors of this connection are caught here and read by untrap_errors; Mono's go to its handler. */
static void trap_errors(void) {
    trapped_error = 0;
}

static int untrap_errors(void) {
    XSync(dpy, False);
    return trapped_error;
}

/* True when w was made by the client that made the program's registered windows. */
static int own_window(Window w) {
    XID mask = dpy->resource_mask;
    for (int i = 0; i < listener_count; i++) {
        if ((listeners[i] & ~mask) == (w & ~mask)) return 1;
    }
    for (int i = 0; i < hotkey_count; i++) {
        if ((hotkeys[i].hwnd & ~mask) == (w & ~mask)) return 1;
    }
    return 0;
}

static void post_message(Window hwnd, long msg, long wparam, long lparam) {
    XEvent ev = { 0 };
    ev.xclient.type = ClientMessage;
    ev.xclient.window = hwnd;
    ev.xclient.message_type = post_atom;
    ev.xclient.format = 32;
    ev.xclient.data.l[0] = (long)hwnd;
    ev.xclient.data.l[1] = msg;
    ev.xclient.data.l[2] = wparam;
    ev.xclient.data.l[3] = lparam;
    /* A window that is gone gives BadWindow, which the handler swallows. */
    XSendEvent(dpy, hwnd, False, NoEventMask, &ev);
    XFlush(dpy);
}

static void handle_event(XEvent *ev) {
    if (ev->type == KeyPress) {
        unsigned int state = ev->xkey.state & (ShiftMask | ControlMask | Mod1Mask | Mod4Mask);
        for (int i = 0; i < hotkey_count; i++) {
            if (hotkeys[i].code == ev->xkey.keycode && hotkeys[i].mods == state) {
                post_message(hotkeys[i].hwnd, WM_HOTKEY, hotkeys[i].id, (long)hotkeys[i].vk << 16);
            }
        }
    } else if (ev->type == fixes_event_base + XFixesSelectionNotify) {
        Window owner = ((XFixesSelectionNotifyEvent *)ev)->owner;
        if (owner == None || own_window(owner)) {
            return;
        }
        for (int i = 0; i < listener_count; i++) {
            post_message(listeners[i], WM_CLIPBOARDUPDATE, 0, 0);
        }
    }
}

/* Types the queued keys once the focus has settled on a window of another program, or on time-out. */
static void type_queued_keys(void) {
    Window focus;
    int revert;
    XGetInputFocus(dpy, &focus, &revert);
    settle_ms = focus == settle_focus ? settle_ms + 10 : 0;
    settle_focus = focus;
    if (focus == None || focus == PointerRoot || focus == DefaultRootWindow(dpy) || own_window(focus)
        || settle_ms < SETTLE_FOCUS_MS) {
        queued_wait_ms += 10;
        if (queued_wait_ms < WAIT_FOCUS_MS) {
            return;
        }
    }
    for (int i = 0; i < queued_count; i++) {
        XTestFakeKeyEvent(dpy, queued_keys[i].code, queued_keys[i].press, CurrentTime);
    }
    XFlush(dpy);
    queued_count = 0;
    queued_wait_ms = 0;
    settle_focus = None;
}

static void *event_loop(void *arg) {
    struct pollfd fd = { ConnectionNumber(dpy), POLLIN, 0 };
    (void)arg;
    for (;;) {
        poll(&fd, 1, queued_count ? 10 : 100);
        pthread_mutex_lock(&lock);
        while (XPending(dpy)) {
            XEvent ev;
            XNextEvent(dpy, &ev);
            handle_event(&ev);
        }
        if (queued_count) {
            type_queued_keys();
        }
        pthread_mutex_unlock(&lock);
    }
    return NULL;
}

/* Opens this library's own connection and its event thread on first use; call under lock. */
static int ensure_display(void) {
    int error_base;
    pthread_t thread;
    if (dpy) {
        return 1;
    }
    dpy = XOpenDisplay(NULL);
    if (!dpy) {
        return 0;
    }
    previous_handler = XSetErrorHandler(trap_handler);
    post_atom = XInternAtom(dpy, "_SWF_PostMessageAtom", False);
    clipboard_atom = XInternAtom(dpy, "CLIPBOARD", False);
    XFixesQueryExtension(dpy, &fixes_event_base, &error_base);
    pthread_create(&thread, NULL, event_loop, NULL);
    pthread_detach(thread);
    return 1;
}

/* Windows virtual-key code to X keysym; 0 where the key has none here. */
static KeySym vk_to_keysym(int vk) {
    if (vk >= 'A' && vk <= 'Z') return XK_a + (vk - 'A');
    if (vk >= '0' && vk <= '9') return XK_0 + (vk - '0');
    if (vk >= 0x70 && vk <= 0x87) return XK_F1 + (vk - 0x70);
    if (vk >= 0x60 && vk <= 0x69) return XK_KP_0 + (vk - 0x60);
    switch (vk) {
    case 0x08: return XK_BackSpace;
    case 0x09: return XK_Tab;
    case 0x0D: return XK_Return;
    case 0x10: return XK_Shift_L;
    case 0x11: return XK_Control_L;
    case 0x12: return XK_Alt_L;
    case 0x13: return XK_Pause;
    case 0x1B: return XK_Escape;
    case 0x20: return XK_space;
    case 0x21: return XK_Prior;
    case 0x22: return XK_Next;
    case 0x23: return XK_End;
    case 0x24: return XK_Home;
    case 0x25: return XK_Left;
    case 0x26: return XK_Up;
    case 0x27: return XK_Right;
    case 0x28: return XK_Down;
    case 0x2C: return XK_Print;
    case 0x2D: return XK_Insert;
    case 0x2E: return XK_Delete;
    case 0x91: return XK_Scroll_Lock;
    default: return 0;
    }
}

static KeyCode vk_to_keycode(int vk) {
    KeySym sym = vk_to_keysym(vk);
    return sym ? XKeysymToKeycode(dpy, sym) : 0;
}

int RegisterHotKey(Window hwnd, int id, unsigned int modifiers, unsigned int vk) {
    int ok = 0;
    pthread_mutex_lock(&lock);
    if (ensure_display() && hotkey_count < MAX_HOTKEYS) {
        KeyCode code = vk_to_keycode((int)vk);
        unsigned int mods = 0;
        if (modifiers & MOD_ALT) mods |= Mod1Mask;
        if (modifiers & MOD_CONTROL) mods |= ControlMask;
        if (modifiers & MOD_SHIFT) mods |= ShiftMask;
        if (modifiers & MOD_WIN) mods |= Mod4Mask;
        if (code) {
            Window root = DefaultRootWindow(dpy);
            trap_errors();
            for (int i = 0; i < 4; i++) {
                XGrabKey(dpy, code, mods | lock_masks[i], root, False, GrabModeAsync, GrabModeAsync);
            }
            if (untrap_errors()) {
                /* BadAccess: another client holds that key. */
                for (int i = 0; i < 4; i++) {
                    XUngrabKey(dpy, code, mods | lock_masks[i], root);
                }
                XFlush(dpy);
            } else {
                HotKey hk = { hwnd, id, (int)vk, mods, code };
                hotkeys[hotkey_count++] = hk;
                ok = 1;
            }
        }
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

int UnregisterHotKey(Window hwnd, int id) {
    int found = 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; dpy && i < hotkey_count; i++) {
        if (hotkeys[i].hwnd == hwnd && hotkeys[i].id == id) {
            int shared = 0;
            for (int j = 0; j < hotkey_count; j++) {
                shared |= j != i && hotkeys[j].code == hotkeys[i].code && hotkeys[j].mods == hotkeys[i].mods;
            }
            for (int k = 0; !shared && k < 4; k++) {
                XUngrabKey(dpy, hotkeys[i].code, hotkeys[i].mods | lock_masks[k], DefaultRootWindow(dpy));
            }
            XFlush(dpy);
            hotkeys[i--] = hotkeys[--hotkey_count];
            found = 1;
        }
    }
    pthread_mutex_unlock(&lock);
    return found;
}

int AddClipboardFormatListener(Window hwnd) {
    int ok = 0;
    pthread_mutex_lock(&lock);
    if (ensure_display() && listener_count < MAX_LISTENERS) {
        if (listener_count == 0) {
            XFixesSelectSelectionInput(dpy, DefaultRootWindow(dpy), clipboard_atom,
                                       XFixesSetSelectionOwnerNotifyMask);
            XFlush(dpy);
        }
        listeners[listener_count++] = hwnd;
        ok = 1;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

int RemoveClipboardFormatListener(Window hwnd) {
    int found = 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < listener_count; i++) {
        if (listeners[i] == hwnd) {
            listeners[i--] = listeners[--listener_count];
            found = 1;
        }
    }
    pthread_mutex_unlock(&lock);
    return found;
}

unsigned int keybd_event(unsigned char vk, unsigned char scan, unsigned int flags, void *extra) {
    (void)scan;
    (void)extra;
    pthread_mutex_lock(&lock);
    if (ensure_display() && queued_count < MAX_QUEUED_KEYS) {
        KeyCode code = vk_to_keycode(vk);
        if (code) {
            queued_keys[queued_count].code = code;
            queued_keys[queued_count].press = (flags & KEYEVENTF_KEYUP) ? False : True;
            queued_count++;
        }
    }
    pthread_mutex_unlock(&lock);
    return 0;
}

Window GetForegroundWindow(void) {
    Window focus = None;
    int revert;
    pthread_mutex_lock(&lock);
    if (ensure_display()) {
        XGetInputFocus(dpy, &focus, &revert);
    }
    pthread_mutex_unlock(&lock);
    /* PointerRoot (1) and None name no window. */
    return focus == PointerRoot ? None : focus;
}

int GetWindowRect(Window hwnd, WinRect *rect) {
    int ok = 0;
    pthread_mutex_lock(&lock);
    if (ensure_display() && hwnd != None) {
        XWindowAttributes attr;
        int x = 0, y = 0;
        Window child;
        trap_errors();
        int got = XGetWindowAttributes(dpy, hwnd, &attr)
                  && XTranslateCoordinates(dpy, hwnd, DefaultRootWindow(dpy), 0, 0, &x, &y, &child);
        if (!untrap_errors() && got) {
            rect->left = x - attr.border_width;
            rect->top = y - attr.border_width;
            rect->right = x + attr.width + attr.border_width;
            rect->bottom = y + attr.height + attr.border_width;
            ok = 1;
        }
    }
    pthread_mutex_unlock(&lock);
    return ok;
}
