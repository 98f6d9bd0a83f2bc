/* Stand-in for user32.dll of Windows, for Launch under Mono on other systems:
   a plain stand-in for the window manager. Each call writes one line to standard error and answers success. */
#include <stdint.h>
#include <stdio.h>

int SetForegroundWindow(intptr_t hWnd)
{
	fprintf(stderr, "SetForegroundWindow(%ld)\n", (long)hWnd);
	return 1;
}

int ShowWindow(intptr_t hWnd, int nCmdShow)
{
	fprintf(stderr, "ShowWindow(%ld, %d)\n", (long)hWnd, nCmdShow);
	return 1;
}
