/* Stand-in for kernel32.dll (Windows): only CloseHandle, which the clients call on the token and
 * process handles that the advapi32 stand-in hands out. Those handles own nothing, so closing
 * one always succeeds. */
#include <stdint.h>

int CloseHandle(intptr_t handle)
{
    (void)handle;
    return 1;
}
