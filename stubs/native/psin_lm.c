/* Stand-in for the licence library psin_lm_vc6.dll (built as libpsin_lm_vc6.so), for
   InfraWrappers.I3LmWrapper. There is no licence server here: every check is refused. */
#include <stdio.h>

int psin_lc_set_i3_root_folder(const char *folder)
{
    (void)folder;
    return 0;
}

int psin_lc(const char *product, const char *installation, const char *feature, const char *server,
            const char *uniqueKey, int *isValid, char *errorMessage)
{
    (void)installation; (void)server; (void)uniqueKey;
    *isValid = 0;
    snprintf(errorMessage, 2048, "No licence for product %s feature %s: the licence check is refused",
             product ? product : "", feature ? feature : "");
    return -1;
}
