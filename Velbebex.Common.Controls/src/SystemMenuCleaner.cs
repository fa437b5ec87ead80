/*
 * Walks a menu obtained for the given window from its last entry to its first, and silently
 * ignores any exception.
 */
using System;

internal static class SystemMenuCleaner
{
    public static void ClearSystemMenu(nint windowHandle)
    {
        try
        {
            nint menu = NativeMenu.a(windowHandle, false);
            IntPtr count = NativeMenu.c(menu);
            // Counting down makes position - 1 the zero-based index, so a count of 3 visits 2, 1,
            // 0.
            for (int position = count.ToInt32(); position > 0; position--)
            {
                if (NativeMenu.a(menu, (uint)(position - 1), 1024u) > 0u)
                {
                    NativeMenu.a(menu, (uint)(position - 1), 1026u);
                }
            }
            NativeMenu.d(windowHandle);
        }
        catch (Exception)
        {
        }
    }
}
