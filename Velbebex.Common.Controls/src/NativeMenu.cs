/*
 * The menu functions are bound under short names through EntryPoint. GetMenuItemCount alone is
 * private and reached through c, which returns the count as an IntPtr. SetParent and ShowWindow
 * keep their user32 names.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The user32 calls on window menus and windows.
/// </summary>
internal static class NativeMenu
{
    [DllImport("user32.dll", EntryPoint = "GetSystemMenu")]
    public static extern nint a(nint hWnd, bool bRevert);

    [DllImport("user32.dll")]
    private static extern int GetMenuItemCount(nint hMenu);

    public static IntPtr c(nint hMenu)
    {
        // The integer count is widened, so 7 items come back as IntPtr 7.
        return (IntPtr)GetMenuItemCount(hMenu);
    }

    [DllImport("user32.dll", EntryPoint = "RemoveMenu")]
    public static extern uint a(nint hMenu, uint uPosition, uint uFlags);

    [DllImport("user32.dll", EntryPoint = "DrawMenuBar")]
    public static extern bool d(nint hWnd);

    [DllImport("user32.dll")]
    public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

    [DllImport("user32.dll")]
    public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
}
