/* Stand-in for Windows' user32.dll: only the function the program calls. */
int SetProcessDPIAware(void)
{
	return 1;
}
