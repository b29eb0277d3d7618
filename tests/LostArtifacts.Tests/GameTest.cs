using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Belmera.Common;
using Belmera.Common.Profiles;
using Profile;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays in a world of its own: fresh engine, its own config (profiles) and data folders, as in the editor.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own temporary root.
    /// </summary>
    protected readonly string Root = Directory.CreateTempSubdirectory("lostartifacts").FullName;

    protected GameTest()
    {
        Directory.CreateDirectory(Path.Combine(Root, "config"));
        Directory.CreateDirectory(Documents);
        // Under XDG, user-dirs.dirs in the config home names the Documents folder. It is written
        // before the variable points there and before the scenes are set up.
        File.WriteAllText(Path.Combine(Root, "config", "user-dirs.dirs"), $"XDG_DOCUMENTS_DIR=\"{Documents}\"\n");
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
        // The profile class keeps its start-up state in a static field. Clearing it makes the next
        // use start up again against this test's config folder rather than the previous test's.
        typeof(LostArtifactsPlayerProfile).GetField("_initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        // These statics outlive a test. Resetting them keeps one test's profile path, corruption
        // flag or cheats from leaking into the next.
        ProfileManager.ProfilesPath = null;
        ProfileManager.CurrentProfileCorrupted = false;
        Cheats.Enabled = false;
        // The true runs the game as in the editor. The focus test calls this again with false to
        // run as a built player.
        Scenes.Setup(Path.Combine(Root, "data"), true, Game);
    }

    /// <summary>
    /// Passed to the scene setup. Subclasses override it to choose a game.
    /// </summary>
    protected virtual string Game => null;

    // The player's Documents folder, where the extras are saved.
    protected string Documents => Path.Combine(Root, "Documents");

    /// <summary>
    /// Where the profiles land under the XDG config home set above. The test reads saved profile
    /// files here.
    /// </summary>
    protected string ProfilesFolder => Path.Combine(Root, "config", "solroZo", "TaldaRex", "Lost Artifacts 6 Magic Book", "CE");

    protected static string ActiveScene => SceneManager.GetActiveScene().name;

    protected static LostArtifactsPlayerProfile ActiveProfile => ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>();

    [DllImport("user32.dll")]
    private static extern bool GetWindowRect(IntPtr hwnd, int[] rect);

    protected static int[] WindowRect()
    {
        // Four ints, filled in Win32 RECT order: left, top, right, bottom.
        var rect = new int[4];
        GetWindowRect((IntPtr)1, rect);
        return rect;
    }

    protected static void CopyFolder(string from, string to)
    {
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            // File.Copy does not overwrite, so the target folder must not already hold these
            // files.
            File.Copy(file, target);
        }
    }

    protected static void StartToMainMenu() => Assert.True(Scenes.StartToMainMenu());

    // The object of that name in the tree of the active object named first, shown or not.
    protected static GameObject Find(string root, string name)
    {
        // GameObject.Find sees only active objects, so the root must be active. Passing true to
        // GetComponentsInChildren includes inactive descendants. First throws when no descendant
        // has that name.
        return GameObject.Find(root).GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
    }

    protected static void CreatePlayer(string name)
    {
        Find<TMPro.TMP_InputField>("NewPlayer", "Name").text = name;
        Click("NewPlayer", "Ok");
    }

    protected static T Find<T>(string root, string name) => Find(root, name).GetComponent<T>();

    // The state of a level object, and the count of a resource in the level.
    protected static string State(string levelObject) => GameObject.Find(levelObject).GetComponent<Belmera.Game.LevelObject.LevelObject>().CurrentStateName;

    // The player clicks a level object and waits until it is in that state.
    protected static void Order(Vector2 levelObject, string name, string state)
    {
        Host.ClickWorld(levelObject);
        Assert.True(Host.TickUntil(() => State(name) == state));
    }

    protected static float Count(string resource) => Belmera.Game.Level.Level.Instance.GetResourceCount(Levels.Asset<Belmera.Game.Resources.Resource>(resource));

    protected static void Click(string root, string name)
    {
        Host.Click(Find(root, name));
        Host.Tick(30);
    }

    /// <summary>
    /// The window's root stays active so GameObject.Find can reach it. Whether it is shown is
    /// carried by its first child.
    /// </summary>
    protected static bool Shown(string window) => GameObject.Find(window).transform.GetChild(0).gameObject.activeSelf;

    public void Dispose()
    {
        // Exceptions logged during the test are gathered before the host is reset.
        string[] exceptions = Host.Log.Where(l => l.StartsWith("Exception")).ToArray();
        Host.Reset(Root, Path.Combine(Root, "data"), "", "", true);
        Directory.Delete(Root, true);
        // The assertion comes last so the reset and the folder deletion still happen when it
        // fails.
        Assert.Empty(exceptions);
    }
}
