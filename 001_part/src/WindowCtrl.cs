using System;
using System.Runtime.InteropServices;

/// <summary>
/// 窗口系统菜单的 user32 调用
/// </summary>
public class WindowCtrl
{
    [DllImport("user32.dll")]
    public static extern IntPtr GetSystemMenu(IntPtr hWnd, int bRevert);

    [DllImport("user32.dll")]
    public static extern int GetMenuItemCount(IntPtr hMenu);

    /// <summary>
    /// Items after a removed one shift down. When removing by position, go from GetMenuItemCount -
    /// 1 backward.
    /// </summary>
    [DllImport("user32.dll")]
    public static extern int RemoveMenu(IntPtr hMenu, int nPosition, int wFlags);
}
