// Starts the game as the player does: the first scene, then frames until the main menu is up; prints what the player would see.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    [DllImport("user32.dll")]
    private static extern int GetWindowTextA(IntPtr hwnd, StringBuilder text, int size);

    public static int Main()
    {
        string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        Scenes.Setup(Path.Combine(appData, "unity3d", "TaldaRex", Scenes.ProductName), false);
        Host.Start("ScreenCheck");
        bool up = Host.TickUntil(() => SceneManager.GetActiveScene().name == "Main" && !Preloader.Instance.gameObject.activeSelf);
        Host.Tick(60);
        foreach (string line in Host.Log)
        {
            Console.WriteLine("log: " + line);
        }
        var title = new StringBuilder(256);
        GetWindowTextA((IntPtr)1, title, title.Capacity);
        Console.WriteLine($"window: {title}");
        Console.WriteLine($"scene: {SceneManager.GetActiveScene().name} after {Time.time:F1} s");
        foreach (string text in Host.VisibleTexts())
        {
            Console.WriteLine("text: " + text);
        }
        return up ? 0 : 1;
    }
}
