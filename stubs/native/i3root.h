/* Shared by the native stand-ins: the I3 root folder and the settings read from it.
   Settings: an environment variable of the same name wins, else a "NAME value" line in
   <I3 root>/infra/etc/i3.settings (lines starting with # are comments). */
#ifndef I3ROOT_H
#define I3ROOT_H
#include <stddef.h>

/* Copies a Windows-style path, turning '\' into '/' and dropping a trailing separator. */
void i3_path(char *dst, size_t size, const char *src);
/* Looks up a setting under the given root; returns buf, or NULL when it is not set. */
const char *i3_setting(const char *root, const char *name, char *buf, size_t size);
/* Copies text into a fixed char buffer of the C# side, cut to fit. */
void i3_copy(char *dst, size_t size, const char *src);
#endif
