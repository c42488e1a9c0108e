/* Stand-in for the I3 logging library psin_log_x64.dll (built as libpsin_log_x64.so), for the
   InfraWrappers Logger, LoggerConfig, LogRecord and ProcessSettings.
   Each logger appends one line per record to <I3 root>/logs/<agent file name>.log (the name given
   to ProcessSettings.setProcessAgent, else the logger name); when the config asks for sub folders,
   to logs/<first part of that name>/<yyyy_MM_dd>/<name>.log (a folder a day, under logs/dotnet/
   where the control program's log job looks for them). Records below the logger level are
   dropped; the level starts at setting I3_LOG_LEVEL.<logger name>, else I3_LOG_LEVEL, else CONFIG
   (a level name such as FINE or its number, see i3root.h for where settings are read).
   The printf-style message takes the string and int arguments that follow the record. */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>
#include <pthread.h>
#include <unistd.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <sys/time.h>
#include "i3root.h"

typedef int64_t ptr_field;

typedef struct {
    ptr_field pFilterFunction, pFilterReleaseFunction;
    int iUseSubFolders, iNoServerSubFolder, iUseLocalServerName, iNoKillRefreshMechanism,
        iCachedConfiguration, iNoHandlersLoading, iIsMultiThreaded, iDisableCommonTime,
        iNeverCommunication, iFilesAlwaysOpenOnDebug, iFilesAlwaysOpenOnDebugFromLevel;
    char szLoggerName[1024], szProductCode[3], szInstallationCode[6], szTechnologyCode[3],
        szInstanceName[1024], szServerName[1024], szAlternativeName[1024];
} psin_log_logger_conf_type;

typedef struct {
    char szLoggerName[1024], szProductCode[3], szInstallationCode[6], szTechnologyCode[3],
        szInstanceName[1024];
} psin_log_agent_properies_type;

typedef struct {
    void *pszExtractedResourceMessageText, *pszUnExtractedResourceMessageText;
    const char *pszSourceFile, *pszText, *pszReportedProductCode, *pszReportedInstallationCode,
        *pszReportedTechCode, *pszReportedInstanceName, *pszReportedServerName, *pszTraceData;
    ptr_field ppResourceParameters, phResourceParameters;
    int iTimeGMTSeconds, iTimeGMTMilliseconds, iTimeI3CommonSeconds, iTimeI3CommonMilliseconds,
        iSourceLine, iResourceId, iSystemError;
    int16_t iSecondTimeAppearance, iResourceParametersAmount, iDisableFilter, iFilterByResourceId;
    int iLevel, iSystemErrorType;
} psin_log_record_type;

typedef struct {
    char name[1024];
    int level, subFolders;
} logger_t;

static const char *level_names[] = {"ALL", "FINEST", "FINER", "FINE", "CONFIG", "INFO", "WARNING", "SEVERE"};
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static char root[4096];
static psin_log_agent_properies_type agent;

static int parse_level(const char *text, int dflt)
{
    if (!text)
        return dflt;
    for (int i = 0; i < 8; i++)
        if (strcasecmp(text, level_names[i]) == 0)
            return (i + 1) * 10;
    return atoi(text) ? atoi(text) : dflt;
}

static const char *level_name(int level)
{
    return level >= 10 && level <= 80 && level % 10 == 0 ? level_names[level / 10 - 1] : "LEVEL";
}

void psin_log_set_root_folder(const char *folder) { i3_path(root, sizeof(root), folder); }
void psin_log_use_semaphores(void) {}

void psin_log_reset_agent_properties(psin_log_agent_properies_type *p) { memset(p, 0, sizeof(*p)); }
void psin_log_set_agent_properties(psin_log_agent_properies_type *p) { agent = *p; }

void psin_log_reset_logger_conf(psin_log_logger_conf_type *c)
{
    memset(c, 0, sizeof(*c));
    c->iFilesAlwaysOpenOnDebugFromLevel = 10;
}

void psin_log_reset_record(psin_log_record_type *r)
{
    struct timeval tv;
    memset(r, 0, sizeof(*r));
    gettimeofday(&tv, NULL);
    r->iTimeGMTSeconds = r->iTimeI3CommonSeconds = (int)tv.tv_sec;
    r->iTimeGMTMilliseconds = r->iTimeI3CommonMilliseconds = (int)(tv.tv_usec / 1000);
    r->iLevel = 60;
}

void *psin_log_load_logger(psin_log_logger_conf_type *c)
{
    char key[1100], buf[64], global[64];
    logger_t *l = calloc(1, sizeof(*l));
    if (!l)
        return NULL;
    i3_copy(l->name, sizeof(l->name), c->szLoggerName);
    l->subFolders = c->iUseSubFolders;
    snprintf(key, sizeof(key), "I3_LOG_LEVEL.%s", l->name);
    l->level = parse_level(i3_setting(root, key, buf, sizeof(buf)),
                           parse_level(i3_setting(root, "I3_LOG_LEVEL", global, sizeof(global)), 50));
    return l;
}

void psin_log_free_logger(void *h) { free(h); }
void psin_log_set_logger_level(logger_t *l, int level) { if (l) l->level = level; }
int psin_log_get_logger_level(logger_t *l) { return l ? l->level : 60; }

/* A %s argument may be missing when a message names more arguments than the caller passed,
   so a string is read only from mapped memory, and at most 4096 characters of it. */
static int mapped(const void *p)
{
    long page = sysconf(_SC_PAGESIZE);
    return (uintptr_t)p >= (uintptr_t)page &&
           msync((void *)((uintptr_t)p & ~(uintptr_t)(page - 1)), 1, MS_ASYNC) == 0;
}

static void append_str(char *out, size_t size, size_t *n, const char *s)
{
    long page = sysconf(_SC_PAGESIZE);
    if (!mapped(s))
        s = "(null)";
    for (int i = 0; i < 4096 && *n + 1 < size; i++, s++) {
        if (i && ((uintptr_t)s & (uintptr_t)(page - 1)) == 0 && !mapped(s))
            break;
        if (!*s)
            break;
        out[(*n)++] = *s;
    }
    out[*n] = 0;
}

static void format(char *out, size_t size, const char *fmt, va_list ap)
{
    size_t n = 0;
    char num[32];
    out[0] = 0;
    for (const char *f = fmt ? fmt : ""; *f && n + 1 < size; f++) {
        if (*f != '%' || !f[1]) {
            out[n++] = *f;
            out[n] = 0;
            continue;
        }
        switch (*++f) {
        case 's': append_str(out, size, &n, va_arg(ap, const char *)); break;
        case 'd': case 'i': snprintf(num, sizeof(num), "%d", va_arg(ap, int)); append_str(out, size, &n, num); break;
        case 'u': snprintf(num, sizeof(num), "%u", va_arg(ap, unsigned)); append_str(out, size, &n, num); break;
        case 'x': snprintf(num, sizeof(num), "%x", va_arg(ap, unsigned)); append_str(out, size, &n, num); break;
        default: snprintf(num, sizeof(num), "%s%c", *f == '%' ? "" : "%", *f); append_str(out, size, &n, num); break;
        }
    }
}

void psin_log_write_record(logger_t *l, psin_log_record_type *r, ...)
{
    char text[8192], path[8192], stamp[32];
    struct timeval tv;
    struct tm tm;
    va_list ap;
    FILE *f;
    const char *file = agent.szLoggerName[0] ? agent.szLoggerName : (l ? l->name : "");

    if (!l || !r || r->iLevel < l->level)
        return;
    va_start(ap, r);
    format(text, sizeof(text), r->pszText, ap);
    va_end(ap);
    gettimeofday(&tv, NULL);
    localtime_r(&tv.tv_sec, &tm);
    pthread_mutex_lock(&lock);
    snprintf(path, sizeof(path), "%s/logs", root[0] ? root : ".");
    mkdir(path, 0777);
    if (l->subFolders) {
        snprintf(path + strlen(path), sizeof(path) - strlen(path), "/%.*s", (int)strcspn(file, "."), file);
        mkdir(path, 0777);
        strftime(stamp, sizeof(stamp), "/%Y_%m_%d", &tm);
        strcat(path, stamp);
        mkdir(path, 0777);
    }
    snprintf(path + strlen(path), sizeof(path) - strlen(path), "/%s.log", file);
    if ((f = fopen(path, "a"))) {
        strftime(stamp, sizeof(stamp), "%Y-%m-%d %H:%M:%S", &tm);
        fprintf(f, "%s.%03d %s %s %d [%s:%d] %s\n", stamp, (int)(tv.tv_usec / 1000), level_name(r->iLevel),
                l->name, r->iResourceId, r->pszSourceFile ? r->pszSourceFile : "", r->iSourceLine, text);
        fclose(f);
    }
    pthread_mutex_unlock(&lock);
}
