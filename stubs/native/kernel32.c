/* Stand-in for the Win32 entry points of kernel32.dll that the collector programs call, built
   into libwin32.so and bound to those names by the <dllmap> in each assembly's .config (see
   Directory.Build.targets).
   SetEnvironmentVariable on "Path" (any case): the value is the Windows search list the caller
   built from PATH, ';'-separated with '\' folders. Its folders are turned into Linux ones and PATH
   is set from them, ':'-separated, keeping every folder PATH had; drive-letter folders (C:\...)
   are dropped. */
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>
#include <sys/statvfs.h>
#include "i3root.h"

static void add_folder(char *list, size_t size, const char *folder)
{
    char dir[4096], padded[8192], have[8192];
    i3_path(dir, sizeof(dir), folder);
    if (!dir[0] || (dir[1] == ':' && (dir[2] == '/' || !dir[2])))
        return;
    snprintf(padded, sizeof(padded), ":%s:", dir);
    snprintf(have, sizeof(have), ":%s:", list);
    if (strstr(have, padded))
        return;
    if (list[0])
        strncat(list, ":", size - strlen(list) - 1);
    strncat(list, dir, size - strlen(list) - 1);
}

/* Adds each folder of a ';'-list whose pieces may themselves be ':'-lists (the PATH read back). */
static void add_list(char *list, size_t size, const char *value)
{
    char *copy = strdup(value ? value : ""), *save = NULL, *inner = NULL;
    for (char *piece = strtok_r(copy, ";", &save); piece; piece = strtok_r(NULL, ";", &save)) {
        if (((piece[0] | 0x20) >= 'a' && (piece[0] | 0x20) <= 'z') && piece[1] == ':') {
            add_folder(list, size, piece);
            continue;
        }
        for (char *dir = strtok_r(piece, ":", &inner); dir; dir = strtok_r(NULL, ":", &inner))
            add_folder(list, size, dir);
    }
    free(copy);
}

int SetEnvironmentVariable(const char *name, const char *value)
{
    char list[32768] = "";
    if (!name)
        return 0;
    if (strcasecmp(name, "PATH") == 0) {
        add_list(list, sizeof(list), value);
        add_list(list, sizeof(list), getenv("PATH"));
        return setenv("PATH", list, 1) == 0;
    }
    return (value ? setenv(name, value, 1) : unsetenv(name)) == 0;
}

int SetEnvironmentVariableA(const char *name, const char *value) { return SetEnvironmentVariable(name, value); }

int64_t GetDiskFreeSpaceEx(const char *directory, int64_t *freeToCaller, int64_t *total, int64_t *totalFree)
{
    char dir[4096];
    struct statvfs st;
    i3_path(dir, sizeof(dir), directory && *directory ? directory : ".");
    if (statvfs(dir, &st) != 0)
        return 0;
    if (freeToCaller)
        *freeToCaller = (int64_t)st.f_bavail * st.f_frsize;
    if (total)
        *total = (int64_t)st.f_blocks * st.f_frsize;
    if (totalFree)
        *totalFree = (int64_t)st.f_bfree * st.f_frsize;
    return 1;
}

/* A loaded module by its Windows name: "name.dll" is the stand-in libname.so. */
void *GetModuleHandle(const char *name)
{
    char lib[1024];
    size_t n;
    void *handle;
    if (!name)
        return dlopen(NULL, RTLD_LAZY);
    n = strlen(name);
    if (n > 4 && strcasecmp(name + n - 4, ".dll") == 0)
        n -= 4;
    snprintf(lib, sizeof(lib), "lib%.*s.so", (int)n, name);
    if ((handle = dlopen(lib, RTLD_LAZY | RTLD_NOLOAD)))
        dlclose(handle);
    return handle;
}

void *GetProcAddress(void *module, const char *name) { return module && name ? dlsym(module, name) : NULL; }

int QueryPerformanceFrequency(int64_t *frequency)
{
    *frequency = 1000000000;
    return 1;
}

int QueryPerformanceCounter(int64_t *count)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    *count = (int64_t)ts.tv_sec * 1000000000 + ts.tv_nsec;
    return 1;
}

/* The 32-bit system folder of a 64-bit Windows (WOW64): this machine has none, so the answer is 0, what
   Windows gives where there is no WOW64. */
unsigned int GetSystemWow64Directory(char *buffer, unsigned int size)
{
    (void)size;
    if (buffer)
        buffer[0] = 0;
    return 0;
}
