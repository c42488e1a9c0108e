/* Stand-in for LogonUser of advapi32.dll (built into libwin32.so, bound by the <dllmap> in the
   assembly's .config), for the instrumentation driver's impersonation. A Windows account logon is
   a sign-in that cannot happen here: every logon is refused (errno EPERM as the last error). */
#include <errno.h>
#include <stdint.h>

int LogonUser(const char *user, const char *domain, const char *password, int logonType, int provider, intptr_t *token)
{
    (void)user; (void)domain; (void)password; (void)logonType; (void)provider;
    *token = 0;
    errno = EPERM;
    return 0;
}

int CloseHandle(intptr_t handle)
{
    (void)handle;
    return 1;
}
