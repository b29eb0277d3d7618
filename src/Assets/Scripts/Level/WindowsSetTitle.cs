/*
 * Renames the game's desktop window through user32: FindWindow finds the window titled
 * Application.productName, and SetWindowTextW gives that handle the new title.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class WindowsSetTitle
{
    [DllImport("user32.dll", CharSet = CharSet.Unicode)]

    public static extern bool SetWindowTextW(System.IntPtr hwnd, string lpString);
    [DllImport("user32.dll")]
    public static extern System.IntPtr FindWindow(System.String className, System.String windowName);


    public static void SetWindowTitle(string title)
    {
        var handle = FindWindow(null, Application.productName);
        SetWindowTextW(handle, title);
    }
}
