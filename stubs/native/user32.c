/* Stand-in for LoadCursorFromFileW of user32.dll (built into libwin32.so, bound by the <dllmap> in the
   assembly's .config), for the installer's animated wait cursor (i3WaitCursor.ani). A cursor belongs to the
   window system that Mono's WinForms driver holds, so none can be made here: the answer is NULL, what Windows
   gives for a file it cannot load, and a control given that cursor keeps its window's own one. */
#include <stdint.h>

void *LoadCursorFromFileW(const uint16_t *fileName)
{
    (void)fileName;
    return 0;
}
