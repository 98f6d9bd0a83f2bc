/* Stand-in for kernel32.dll of Windows, for Launch under Mono on other systems:
   the one function that AppHelper calls. */
#include <stdio.h>

/* 1 when a tracer (a debugger) is attached to this process, else 0. */
int IsDebuggerPresent(void)
{
	int tracerPid = 0;
	char line[256];
	FILE *status = fopen("/proc/self/status", "r");
	if (status == NULL)
	{
		return 0;
	}
	while (fgets(line, sizeof line, status) != NULL)
	{
		if (sscanf(line, "TracerPid: %d", &tracerPid) == 1)
		{
			break;
		}
	}
	fclose(status);
	return tracerPid != 0;
}
