/* Stand-in for psin_http_requestor_functions_x64.dll (built as
   libpsin_http_requestor_functions_x64.so), for InfraWrappers.I3HttpRequestorWrapper.I3GetSiteData:
   it answers the focal point address and port and the local host name from the settings of the
   I3 root (see i3root.h): I3_FP_ADDRESS (else this machine's host name, where the focal point
   listener of the I3 root runs), I3_FP_PORT (no default: without it the call reports an error)
   and I3_LOCAL_HOST_NAME (else this machine's host name). */
#include <stdio.h>
#include <stdlib.h>
#include <unistd.h>
#include "i3root.h"

static char root[4096];

int psin_http_set_i3_root_folder(const char *folder)
{
    i3_path(root, sizeof(root), folder);
    return 0;
}

int GetSiteData(char *address, int *port, char *localHostName, char *errorMessage)
{
    char host[200] = "", buf[200];
    const char *value;

    gethostname(host, sizeof(host) - 1);
    value = i3_setting(root, "I3_LOCAL_HOST_NAME", buf, sizeof(buf));
    i3_copy(localHostName, 200, value ? value : host);
    value = i3_setting(root, "I3_FP_ADDRESS", buf, sizeof(buf));
    i3_copy(address, 200, value ? value : host);
    value = i3_setting(root, "I3_FP_PORT", buf, sizeof(buf));
    if (!value || atoi(value) <= 0) {
        snprintf(errorMessage, 2048, "I3_FP_PORT is not set for I3 root %.1900s", root);
        return -1;
    }
    *port = atoi(value);
    errorMessage[0] = 0;
    return 0;
}
