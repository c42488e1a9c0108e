/* Stand-in for the I3 common clock library psin_clock_vc6.dll (built as libpsin_clock_vc6.so),
   for InfraWrappers.I3Clock. The common time is the focal point's clock; the focal point of the
   I3 root runs on this machine, so the common time is this machine's UTC clock and its offset
   from the system time is zero. */
#include <stddef.h>
#include <sys/time.h>

typedef struct { int iSeconds, iMilliseconds; } psin_clock_t;

void psin_clock_set_i3_root_folder(const char *folder) { (void)folder; }

void psinGetCommonTimeOffset(psin_clock_t *t)
{
    t->iSeconds = 0;
    t->iMilliseconds = 0;
}

void psinGetCurrentCommonTime(psin_clock_t *t)
{
    struct timeval tv;
    gettimeofday(&tv, NULL);
    t->iSeconds = (int)tv.tv_sec;
    t->iMilliseconds = (int)(tv.tv_usec / 1000);
}
