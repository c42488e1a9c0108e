/* Stand-in for welsadex_common.dll (built as libwelsadex_common.so), for
   InfraWrappers.Common.WelsadexCommonDecrypt. The product's decryption is not in the repo and no
   decoder is written here: welsadex_common_decrypt hands the given text on unchanged, so a
   password given to the installer in clear text passes through. */
#include <stdint.h>
#include <string.h>
#include "i3root.h"

typedef struct {
    int iDoDebug;
    void *hLogger;
    char szChangeToFolder[2048];
    int iBinaryMode;
} psin_common_parms_type;

void welsadex_common_set_i3_root_folder(const char *folder) { (void)folder; }

void welsadex_common_reset_parms(psin_common_parms_type *parms) { memset(parms, 0, sizeof(*parms)); }

int welsadex_common_decrypt(psin_common_parms_type *parms, const char *text, char *clearText, char *errorMessage)
{
    (void)parms;
    i3_copy(clearText, 200, text);
    errorMessage[0] = 0;
    return 0;
}
