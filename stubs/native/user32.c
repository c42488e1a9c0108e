/* Stand-in for LoadCursorFromFileW and SetWindowPos of user32.dll (built into libwin32.so, bound by the <dllmap>
   in the assembly's .config), for the installer's animated wait cursor (i3WaitCursor.ani) and ReflectorLauncher's
   topmost Reflector window. A cursor belongs to the window system that Mono's WinForms driver holds, so none can
   be made here: the answer is NULL, what Windows gives for a file it cannot load, and a control given that cursor
   keeps its window's own one. A window is likewise the driver's, and Mono gives another process's main window
   as 0: no window is named, so SetWindowPos moves none and answers FALSE, as Windows does for a handle that
   names no window, and the window stays where its program put it. */
#include <stdint.h>

void *LoadCursorFromFileW(const uint16_t *fileName)
{
    (void)fileName;
    return 0;
}

int SetWindowPos(void *hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint32_t flags)
{
    (void)hWnd; (void)hWndInsertAfter; (void)x; (void)y; (void)cx; (void)cy; (void)flags;
    return 0;
}
