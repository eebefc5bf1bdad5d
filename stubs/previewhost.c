/*
 * Stands in for the host that asks a screen saver for a preview (Windows' screen saver settings): opens a
 * window of a preview's size, starts the given command with "/p <that window's id>", closes its window
 * after the given number of seconds (hides it, waits for the command, then destroys it) and ends with the
 * command's exit code.
 * Usage: previewhost SECONDS COMMAND [ARGUMENT...]
 */
#include <X11/Xlib.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/wait.h>
#include <unistd.h>

int main(int argumentCount, char **arguments)
{
	Display *display = XOpenDisplay(NULL);
	Window window = XCreateSimpleWindow(display, DefaultRootWindow(display), 40, 40, 152, 112, 0, 0,
		WhitePixel(display, DefaultScreen(display)));
	char windowId[32];
	char **command = calloc(argumentCount + 1, sizeof(char *));
	int status, i;
	pid_t saver;

	XMapWindow(display, window);
	XSync(display, False);
	snprintf(windowId, sizeof windowId, "%lu", window);
	for (i = 2; i < argumentCount; i++)
		command[i - 2] = arguments[i];
	command[argumentCount - 2] = "/p";
	command[argumentCount - 1] = windowId;
	saver = fork();
	if (saver == 0)
	{
		execvp(command[0], command);
		perror(command[0]);
		_exit(127);
	}
	sleep(atoi(arguments[1]));
	XUnmapWindow(display, window);
	XSync(display, False);
	waitpid(saver, &status, 0);
	XDestroyWindow(display, window);
	XCloseDisplay(display);
	return WIFEXITED(status) ? WEXITSTATUS(status) : 1;
}
