// Starts the game as the player does: the first scene, then frames until the main menu is up; prints what the player would see.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        Scenes.Setup(Path.Combine(appData, "unity3d", "TaldaRex", Scenes.ProductName), false);
        bool up = Scenes.StartToMainMenu();
        foreach (string line in Host.Log)
        {
            Console.WriteLine("log: " + line);
        }
        Console.WriteLine($"window: {Scenes.WindowTitle()}");
        Console.WriteLine($"scene: {SceneManager.GetActiveScene().name} after {Time.time:F1} s");
        foreach (string text in Host.VisibleTexts())
        {
            Console.WriteLine("text: " + text);
        }
        return up ? 0 : 1;
    }
}
