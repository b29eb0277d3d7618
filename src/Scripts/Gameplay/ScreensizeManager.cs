/*
 * Application-wide singleton that sizes the game window from the monitor resolution and the
 * profile's fullscreen setting, and lets only one copy of the game run. Init takes an exclusive
 * lock on a temp file in the profiles folder, quitting if it cannot. It then starts
 * DoCheckScreenSize with next set, so the ScreenCheck scene moves on to Splash. DoCheckScreenSize
 * clamps the monitor aspect ratio to between 4:3 and 16:9, sets the resolution and waits briefly.
 * In windowed mode it then centres the window through user32 calls that find the window by the
 * title held in windowName.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using Profile;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

public class ScreensizeManager : ApplicationSingleton<ScreensizeManager>
{
    /// <summary>
    /// These Win32 user32 functions move and rename the game window, which is found by its title.
    /// </summary>
    [DllImport("user32.dll")] static extern bool SetWindowPos(IntPtr hwnd, int hWndInsertAfter, int x, int Y, int cx, int cy, int wFlags);
    [DllImport("user32.dll")] public static extern IntPtr FindWindow(System.String className, System.String windowName);
    [DllImport("user32.dll", CharSet = CharSet.Unicode)] public static extern bool SetWindowText(IntPtr hwnd, String lpString);

    /// <summary>
    /// In fullscreen, FactAspectRatio keeps the monitor's real ratio while TargetAspectRatio holds
    /// the clamped one; in windowed mode both end up clamped.
    /// </summary>
    public static float FactAspectRatio = 4f / 3;
    public static float TargetAspectRatio = 4f / 3;
    
    /// <summary>
    /// Set only in windowed mode and read when centring the window.
    /// </summary>
    private static int windowWidth;
    private static int windowHeight;
    private static string windowName;

    /// <summary>
    /// Held open for the whole run, so the exclusive lock on unique.tmp lasts until OnDestroy
    /// closes it.
    /// </summary>
    private static Stream _stream;
	
    public void CheckScreenSize()
    {
        Debug.LogError("CheckScreenSize");
        StartCoroutine(DoCheckScreenSize());
    }
    
    public static void SetPosition(int x, int y, int resX = 0, int resY = 0)
    {
        IntPtr nAllow = FindWindow(null, windowName);
        // Flag 1 is SWP_NOSIZE, so when either size is 0 only the position changes;
        // hWndInsertAfter 0 is HWND_TOP.
        SetWindowPos(nAllow, 0, x, y, resX, resY, resX*resY == 0 ? 1 : 0);
    }

    public static void SetWindowTitle(String title)
    {
        // Renames the window through its old title first, then stores the new one so later
        // FindWindow lookups still find it.
        SetWindowText(FindWindow(null, windowName), title);
        windowName = title;
    }    

    private IEnumerator DoCheckScreenSize(bool next = false)
    {
        var waiter = new WaitForSecondsRealtime(0.1f);

        if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().Fullscreen)
        {
            Screen.fullScreen = true;
            Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
            FactAspectRatio = (float) Screen.currentResolution.width / Screen.currentResolution.height;
            // For example, a 1280x1024 monitor gives 1.25, which is clamped to 4:3, so the
            // fullscreen resolution is 1365x1024 (1024 * 1.3333, truncated).
            TargetAspectRatio = Mathf.Clamp(FactAspectRatio, 4f / 3f, 16f / 9f); 
            Screen.SetResolution((int)(Screen.currentResolution.height * TargetAspectRatio), (int)(Screen.currentResolution.height), FullScreenMode.FullScreenWindow);
        }
        else
        {            
            Screen.fullScreen = false;
            Screen.fullScreenMode = FullScreenMode.Windowed;
            // The window is at most 768 high and leaves 200 pixels of the monitor's height free.
            // On a 1920x1080 monitor it is 768 high, and 768 * 16/9 gives a width of 1365 after
            // truncation.
            windowHeight = Mathf.Min(768, Screen.currentResolution.height - 200);

            FactAspectRatio = (float) Screen.currentResolution.width / Screen.currentResolution.height;
            TargetAspectRatio = Mathf.Clamp(FactAspectRatio, 4f / 3f, 16f / 9f);

            FactAspectRatio = TargetAspectRatio;
            windowWidth = (int) (windowHeight * TargetAspectRatio);
            
            //https://answers.unity.com/questions/1279715/how-to-reposition-borderless-fullscreen-game-to-se.html
            Screen.SetResolution(windowWidth, windowHeight, FullScreenMode.Windowed);
        }
        // This short real-time wait gives the resolution change time to apply before the window is
        // positioned; real time keeps it working when timeScale is 0.
        yield return waiter;
        if (!SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().Fullscreen)
        {
            // Centres the window, e.g. (1920 - 1365) / 2 = 277 and (1080 - 768) / 2 = 156. The
            // sizes are left at 0, so only the position changes.
            SetPosition((Screen.currentResolution.width - windowWidth) / 2, (Screen.currentResolution.height - windowHeight) / 2);
        }
        
        string currentSceneName = SceneManager.GetActiveScene().name;
        // Only the call from Init passes next, so later CheckScreenSize calls never change the
        // scene.
        if (next && currentSceneName == "ScreenCheck")
        {
            SceneSingleton<SceneSwitcher>.Instance.SwitchScene("Splash");
        }
    }


    protected override void Init()
    {
        string tempFile = Path.Combine(ProfileManager.ProfilesPath, "unique.tmp");
        try
        {
            // FileShare.None makes the open fail while another running copy holds the file, and
            // the catch then quits.
            _stream = File.Open(tempFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            if (!_stream.CanWrite)
            {
                Application.Quit();
            }
        }
        catch (Exception)
        {
            Application.Quit();
        }

        LostArtifactsPlayerProfile.Initialize();
        
        windowName = Application.productName;
        
        StartCoroutine(DoCheckScreenSize(true));
    }

    protected override void OnDestroy()
    {
        // Releases the lock so the next launch can open the file.
        _stream?.Close();
    }
}
