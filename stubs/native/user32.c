/* Stand-in for user32.dll (Windows): only SetProcessDPIAware, which the WinForms programs call
 * at start. There is no DPI virtualisation to switch off here, so it succeeds. */
int SetProcessDPIAware(void)
{
    return 1;
}
