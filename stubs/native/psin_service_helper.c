/* Stand-in for psin_service_helper_vc6.dll (built as libpsin_service_helper_vc6.so), for
   InfraWrappers.I3ServiceHelperWrapper: the installation name and the service account come from
   the settings of the I3 root (see i3root.h): I3_INSTALLATION_NAME, and I3_SERVICE_USER with
   I3_SERVICE_PASSWORD (no user means the services run as the local system account). */
#include "i3root.h"

static char root[4096];

int psin_sh_set_root_folder(const char *folder)
{
    i3_path(root, sizeof(root), folder);
    return 0;
}

int psin_sh_get_installation_name(char *name)
{
    char buf[200];
    const char *value = i3_setting(root, "I3_INSTALLATION_NAME", buf, sizeof(buf));
    i3_copy(name, 200, value);
    return value ? 0 : -1;
}

int psin_sh_get_service_authentication(int *useLocalSystem, char *user, char *password)
{
    char buf[200];
    const char *value = i3_setting(root, "I3_SERVICE_USER", buf, sizeof(buf));
    *useLocalSystem = value == 0;
    i3_copy(user, 200, value);
    value = i3_setting(root, "I3_SERVICE_PASSWORD", buf, sizeof(buf));
    i3_copy(password, 200, value);
    return 0;
}
