/* Shared by the native stand-ins: see i3root.h. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>
#include "i3root.h"

void i3_copy(char *dst, size_t size, const char *src)
{
    snprintf(dst, size, "%s", src ? src : "");
}

void i3_path(char *dst, size_t size, const char *src)
{
    size_t n;
    i3_copy(dst, size, src);
    for (char *p = dst; *p; p++)
        if (*p == '\\')
            *p = '/';
    n = strlen(dst);
    while (n > 1 && dst[n - 1] == '/')
        dst[--n] = 0;
}

const char *i3_setting(const char *root, const char *name, char *buf, size_t size)
{
    char path[4096], line[4096];
    const char *env = getenv(name);
    FILE *f;
    const char *found = NULL;

    if (env && *env) {
        i3_copy(buf, size, env);
        return buf;
    }
    i3_path(path, sizeof(path) - 32, root && *root ? root : ".");
    strcat(path, "/infra/etc/i3.settings");
    if (!(f = fopen(path, "r")))
        return NULL;
    while (!found && fgets(line, sizeof(line), f)) {
        size_t len = strlen(name);
        char *value = line + len, *end;
        if (line[0] == '#' || strncmp(line, name, len) != 0 || !isspace((unsigned char)*value))
            continue;
        while (isspace((unsigned char)*value))
            value++;
        end = value + strlen(value);
        while (end > value && isspace((unsigned char)end[-1]))
            *--end = 0;
        i3_copy(buf, size, value);
        found = buf;
    }
    fclose(f);
    return found;
}
