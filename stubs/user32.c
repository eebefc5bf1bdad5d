/*
 * Stands in for user32.dll, Windows' window library, under Mono on X11, where a window's handle is its X
 * window id: just the five calls the screen saver makes. Built into libuser32.so, which Mono loads for
 * "user32.dll" when its folder is on LD_LIBRARY_PATH. X errors (a window that no longer exists) make a
 * call fail instead of ending the program.
 */
#include <X11/Xlib.h>

static Display *display;
static int (*previousErrorHandler)(Display *, XErrorEvent *);
static int failed;

static int noteError(Display *errorDisplay, XErrorEvent *error)
{
	failed = 1;
	return 0;
}

/* Every call runs between begin and end, which hand X errors to noteError meanwhile. */
static void begin(void)
{
	if (!display)
		display = XOpenDisplay(NULL);
	failed = 0;
	previousErrorHandler = XSetErrorHandler(noteError);
}

static int end(void)
{
	XSync(display, False);
	XSetErrorHandler(previousErrorHandler);
	return !failed;
}

static Window parentOf(Window window)
{
	Window root, parent = 0, *children = NULL;
	unsigned int count;
	XQueryTree(display, window, &root, &parent, &children, &count);
	if (children)
		XFree(children);
	return parent;
}

/* Fills left, top, right, bottom from the window's geometry in root coordinates. */
long GetWindowRect(Window window, int *rectangle)
{
	XWindowAttributes attributes;
	Window child;
	begin();
	if (XGetWindowAttributes(display, window, &attributes)
		&& XTranslateCoordinates(display, window, attributes.root, 0, 0, &rectangle[0], &rectangle[1], &child))
	{
		rectangle[2] = rectangle[0] + attributes.width;
		rectangle[3] = rectangle[1] + attributes.height;
	}
	return end();
}

/*
 * Mono gives a form's client window as its handle; the form's frame is that window's parent at the top
 * level. The frame moves with it, so that no empty frame stays on screen. Returns the old parent.
 */
Window SetParent(Window child, Window newParent)
{
	Window root, oldParent;
	begin();
	root = DefaultRootWindow(display);
	oldParent = parentOf(child);
	if (oldParent && oldParent != root && parentOf(oldParent) == root)
	{
		child = oldParent;
		oldParent = root;
	}
	XReparentWindow(display, child, newParent, 0, 0);
	end();
	return oldParent;
}

/* An embedded X window has no frame whose style could be stripped. */
long SetWindowLong(Window window, int index, long newValue)
{
	return 0;
}

/* Moves and sizes the window; SWP_SHOWWINDOW (64) maps it. */
int SetWindowPos(Window window, Window insertAfter, int x, int y, int width, int height, int flags)
{
	begin();
	XMoveResizeWindow(display, window, x, y, width, height);
	if (flags & 64)
		XMapWindow(display, window);
	return end();
}

/* True while the window and all its ancestors are mapped; false for a window that no longer exists. */
int IsWindowVisible(Window window)
{
	XWindowAttributes attributes;
	int viewable;
	begin();
	viewable = XGetWindowAttributes(display, window, &attributes) && attributes.map_state == IsViewable;
	return end() && viewable;
}
