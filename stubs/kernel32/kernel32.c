/* Stand-in for the three Windows console calls that Launcher makes (kernel32.dll is part of the
   Windows host, not of this program). Under Mono the process already has the terminal's streams,
   so each call only reports success; ContentEditor.exe.config maps kernel32.dll to this library. */

int AttachConsole(int processId)
{
	return 1;
}

int AllocConsole(void)
{
	return 1;
}

int FreeConsole(void)
{
	return 1;
}
