/*
 * Stand-in for user32.dll's SetForegroundWindow where there is no Windows (Mono on Linux).
 * The window manager decides which window has the focus there, so it does nothing and
 * reports success. App.config maps USER32.DLL to this library.
 */
int SetForegroundWindow(void *hwnd)
{
	(void)hwnd;
	return 1;
}
