/* Stand-in for advapi32.dll (Windows): only the logon/impersonation calls the Printer and
 * PDFDocument clients make to launch their helper as another user (LogonUserEx in its ANSI and
 * Unicode forms, ImpersonateLoggedOnUser, CreateProcessAsUser, RevertToSelf). There are no
 * Windows accounts here: a logon yields a token that stands for the current user, impersonation
 * and revert change nothing, and CreateProcessAsUser starts the helper exe under Mono as
 * "mono <lpApplicationName> <arguments of lpCommandLine after its first token>". */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <sys/types.h>
#include <sys/wait.h>

typedef struct
{
    intptr_t hProcess;
    intptr_t hThread;
    int32_t dwProcessId;
    int32_t dwThreadId;
} PROCESS_INFORMATION;

static int logon(intptr_t *phToken)
{
    if (phToken == NULL)
        return 0;
    *phToken = (intptr_t)getuid() + 1;   /* nonzero: a token for the current user */
    return 1;
}

int LogonUserExA(const char *user, const char *domain, const char *password, int type, int provider,
                 intptr_t *phToken, void *sid, void *profile, void *profileLength, void *quota)
{
    return logon(phToken);
}

int LogonUserExW(const uint16_t *user, const uint16_t *domain, const uint16_t *password, int type,
                 int provider, intptr_t *phToken, void *sid, void *profile, void *profileLength, void *quota)
{
    return logon(phToken);
}

int ImpersonateLoggedOnUser(intptr_t hToken)
{
    return hToken != 0;
}

int RevertToSelf(void)
{
    return 1;
}

/* UTF-16 to UTF-8 (the clients' strings are plain ASCII paths and names; other BMP characters
 * are encoded too). */
static char *narrow(const uint16_t *w)
{
    size_t n = 0, i, o = 0;
    char *s;
    if (w == NULL)
        return NULL;
    while (w[n])
        n++;
    s = malloc(n * 3 + 1);
    for (i = 0; i < n; i++)
    {
        uint16_t c = w[i];
        if (c < 0x80)
            s[o++] = (char)c;
        else if (c < 0x800)
        {
            s[o++] = (char)(0xC0 | (c >> 6));
            s[o++] = (char)(0x80 | (c & 0x3F));
        }
        else
        {
            s[o++] = (char)(0xE0 | (c >> 12));
            s[o++] = (char)(0x80 | ((c >> 6) & 0x3F));
            s[o++] = (char)(0x80 | (c & 0x3F));
        }
    }
    s[o] = 0;
    return s;
}

/* Splits a Windows command line into arguments (double quotes group, no escapes needed here). */
static int split(const char *cmd, char **argv, int max)
{
    int argc = 0;
    const char *p = cmd;
    while (*p && argc < max)
    {
        char *arg, *o;
        int quoted = 0;
        while (*p == ' ' || *p == '\t')
            p++;
        if (!*p)
            break;
        arg = o = malloc(strlen(p) + 1);
        while (*p && (quoted || (*p != ' ' && *p != '\t')))
        {
            if (*p == '"')
                quoted = !quoted;
            else
                *o++ = *p;
            p++;
        }
        *o = 0;
        argv[argc++] = arg;
    }
    return argc;
}

static int launch(const char *app, const char *cmd, PROCESS_INFORMATION *pi)
{
    char *argv[64];
    char *cargs[60];
    int argc = 0, cargc, i;
    pid_t child;
    int fds[2];
    pid_t grandchild = 0;

    if (cmd == NULL && app == NULL)
        return 0;
    cargc = split(cmd ? cmd : app, cargs, 60);
    if (app == NULL && cargc == 0)
        return 0;
    argv[argc++] = "mono";
    /* lpApplicationName names the program; the command line's first token is its argv[0]. */
    argv[argc++] = (char *)(app ? app : cargs[0]);
    for (i = 1; i < cargc; i++)
        argv[argc++] = cargs[i];
    argv[argc] = NULL;

    if (pipe(fds) != 0)
        return 0;
    /* Double fork, so the helper is not left as a zombie of the calling process. */
    child = fork();
    if (child < 0)
        return 0;
    if (child == 0)
    {
        pid_t g = fork();
        if (g == 0)
        {
            int fd;
            /* The helper keeps only stdin, stdout and stderr of the caller's descriptors. */
            for (fd = 3; fd < 1024; fd++)
                close(fd);
            setsid();
            execvp("mono", argv);
            _exit(127);
        }
        write(fds[1], &g, sizeof g);
        _exit(g < 0 ? 1 : 0);
    }
    close(fds[1]);
    if (read(fds[0], &grandchild, sizeof grandchild) != sizeof grandchild)
        grandchild = -1;
    close(fds[0]);
    waitpid(child, NULL, 0);
    for (i = 0; i < cargc; i++)
        free(cargs[i]);
    if (grandchild <= 0)
        return 0;
    if (pi != NULL)
    {
        pi->hProcess = (intptr_t)grandchild;
        pi->hThread = (intptr_t)grandchild;
        pi->dwProcessId = grandchild;
        pi->dwThreadId = grandchild;
    }
    return 1;
}

int CreateProcessAsUserW(intptr_t hToken, const uint16_t *lpApplicationName, const uint16_t *lpCommandLine,
                         void *lpProcessAttributes, void *lpThreadAttributes, int bInheritHandles,
                         uint32_t dwCreationFlags, void *lpEnvironment, const uint16_t *lpCurrentDirectory,
                         void *lpStartupInfo, PROCESS_INFORMATION *lpProcessInformation)
{
    char *app = narrow(lpApplicationName);
    char *cmd = narrow(lpCommandLine);
    int ok = hToken != 0 && launch(app, cmd, lpProcessInformation);
    free(app);
    free(cmd);
    return ok;
}

int CreateProcessAsUserA(intptr_t hToken, const char *lpApplicationName, const char *lpCommandLine,
                         void *lpProcessAttributes, void *lpThreadAttributes, int bInheritHandles,
                         uint32_t dwCreationFlags, void *lpEnvironment, const char *lpCurrentDirectory,
                         void *lpStartupInfo, PROCESS_INFORMATION *lpProcessInformation)
{
    return hToken != 0 && launch(lpApplicationName, lpCommandLine, lpProcessInformation);
}
