/* Stand-in for welsadex_c_utils.dll (built as libwelsadex_c_utils.so), for CollectorLib, the stats
   collectors, the tracker, the guard and the control program: process data from /proc. Under Mono
   a program runs as "mono prog.exe", so its name and full name are those of the .exe it runs.
   getI4np64PathFromRegistry reads the default value of the i4np class registration,
   HKCR\CLSID\{9AB84088-18E8-42F0-8F8D-E022AE3C4517}\InprocServer32, from the registry store that
   Mono's Microsoft.Win32.Registry keeps ($MONO_REGISTRY_PATH, else /etc/mono/registry). */
#include <ctype.h>
#include <dirent.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>
#include <sys/sysinfo.h>
#include "i3root.h"

typedef struct { int64_t processMemory, processCPUMsec; int pid; } processData2_t;
typedef struct { int pid, processMemory, processCPUPct; } processData_t;

/* The program file of a process: the .exe a mono process runs, else its executable. */
static int image_path(int pid, char *out, size_t size)
{
    char path[64], cmd[4096], cwd[2048];
    const char *arg = NULL, *base;
    size_t len;
    FILE *f;

    snprintf(path, sizeof(path), "/proc/%d/cmdline", pid);
    if (!(f = fopen(path, "r")))
        return 0;
    len = fread(cmd, 1, sizeof(cmd) - 1, f);
    fclose(f);
    cmd[len] = 0;
    base = strrchr(cmd, '/') ? strrchr(cmd, '/') + 1 : cmd;
    if (strncmp(base, "mono", 4) == 0)
        for (const char *a = cmd + strlen(cmd) + 1; a < cmd + len; a += strlen(a) + 1)
            if (a[0] != '-') {
                arg = a;
                break;
            }
    if (!arg) {
        snprintf(path, sizeof(path), "/proc/%d/exe", pid);
        len = readlink(path, cwd, sizeof(cwd) - 1);
        if ((ssize_t)len <= 0)
            return 0;
        cwd[len] = 0;
        i3_copy(out, size, cwd);
        return 1;
    }
    if (arg[0] == '/') {
        i3_copy(out, size, arg);
        return 1;
    }
    snprintf(path, sizeof(path), "/proc/%d/cwd", pid);
    len = readlink(path, cwd, sizeof(cwd) - 1);
    cwd[(ssize_t)len > 0 ? len : 0] = 0;
    snprintf(out, size, "%s/%s", cwd, arg);
    return 1;
}

static int name_matches(int pid, const char *name)
{
    char image[4096];
    const char *base;
    size_t n = strlen(name);
    if (!image_path(pid, image, sizeof(image)))
        return 0;
    base = strrchr(image, '/') ? strrchr(image, '/') + 1 : image;
    if (strcasecmp(base, name) == 0)
        return 1;
    return strncasecmp(base, name, n) == 0 && strcasecmp(base + n, ".exe") == 0;
}

static int find_pid(const char *name)
{
    DIR *d;
    struct dirent *e;
    int pid = 0;
    if (!name || !(d = opendir("/proc")))
        return 0;
    while (!pid && (e = readdir(d)))
        if (isdigit((unsigned char)e->d_name[0]) && atoi(e->d_name) != getpid() && name_matches(atoi(e->d_name), name))
            pid = atoi(e->d_name);
    closedir(d);
    return pid;
}

/* CPU time (user + system) of a process in milliseconds, -1 when it is gone. */
static int64_t cpu_msec(int pid)
{
    char path[64], buf[1024], *p;
    unsigned long utime, stime;
    FILE *f;
    size_t len;
    snprintf(path, sizeof(path), "/proc/%d/stat", pid);
    if (!(f = fopen(path, "r")))
        return -1;
    len = fread(buf, 1, sizeof(buf) - 1, f);
    fclose(f);
    buf[len] = 0;
    /* fields after the command name: state ppid pgrp session tty tpgid flags minflt cminflt majflt cmajflt utime stime */
    if (!(p = strrchr(buf, ')')) || sscanf(p + 2, "%*c %*d %*d %*d %*d %*d %*u %*u %*u %*u %*u %lu %lu", &utime, &stime) != 2)
        return -1;
    return (int64_t)(utime + stime) * 1000 / sysconf(_SC_CLK_TCK);
}

/* Resident memory of a process in bytes, -1 when it is gone. */
static int64_t memory_bytes(int pid)
{
    char path[64];
    long size, resident;
    FILE *f;
    int ok;
    snprintf(path, sizeof(path), "/proc/%d/statm", pid);
    if (!(f = fopen(path, "r")))
        return -1;
    ok = fscanf(f, "%ld %ld", &size, &resident) == 2;
    fclose(f);
    return ok ? (int64_t)resident * sysconf(_SC_PAGESIZE) : -1;
}

int getNumOfCPUs(void) { return (int)sysconf(_SC_NPROCESSORS_ONLN); }

int getTotalMmeory(void)
{
    struct sysinfo si;
    return sysinfo(&si) == 0 ? (int)((uint64_t)si.totalram * si.mem_unit / (1024 * 1024)) : -1;
}

int getProcessFullName(int pid, char *name) { return image_path(pid, name, 200); }

int getProcessSnapShot(const char *name, int pid, processData2_t *data)
{
    if (pid <= 0)
        pid = find_pid(name);
    if (pid <= 0 || (data->processCPUMsec = cpu_msec(pid)) < 0)
        return 0;
    data->processMemory = memory_bytes(pid);
    data->pid = pid;
    return 1;
}

double getProcessCPUTicksInSecs(int pid) { return cpu_msec(pid) / 1000.0; }

/* Memory in MB and the CPU use in percent over samplesCount samples one second apart, divided
   by the number of CPUs when normalizeCPU is set. */
int getProcessInfo(const char *name, int samplesCount, int normalizeCPU, processData_t *data)
{
    int pid = find_pid(name);
    int64_t first, last;
    int seconds = samplesCount > 2 ? samplesCount - 1 : 1;
    if (pid <= 0 || (first = cpu_msec(pid)) < 0)
        return 0;
    sleep(seconds);
    if ((last = cpu_msec(pid)) < 0)
        return 0;
    data->processCPUPct = (int)((last - first) / (10 * seconds) / (normalizeCPU ? getNumOfCPUs() : 1));
    data->processMemory = (int)(memory_bytes(pid) / (1024 * 1024));
    data->pid = pid;
    return 1;
}

int killProcess(int pid) { return kill(pid, SIGKILL) == 0; }

int getI4np64PathFromRegistry(char *path)
{
    char file[4096], text[8192];
    const char *store = getenv("MONO_REGISTRY_PATH");
    char *value, *end;
    size_t len;
    FILE *f;

    snprintf(file, sizeof(file), "%s/ClassesRoot/clsid/{9ab84088-18e8-42f0-8f8d-e022ae3c4517}/inprocserver32/values.xml",
             store && *store ? store : "/etc/mono/registry");
    path[0] = 0;
    if (!(f = fopen(file, "r")))
        return 0;
    len = fread(text, 1, sizeof(text) - 1, f);
    fclose(f);
    text[len] = 0;
    /* <value name="" type="string">path</value> */
    if (!(value = strstr(text, "name=\"\"")) || !(value = strchr(value, '>')) || !(end = strstr(++value, "</value>")))
        return 0;
    *end = 0;
    i3_copy(path, 1024, value);
    return 1;
}
