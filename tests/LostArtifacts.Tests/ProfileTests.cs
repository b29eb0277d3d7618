/*
 * Checks player profiles through the main menu's profile windows and the profile files on disk.
 * One test creates, switches and deletes players and then starts again over the same data to show
 * that the result was kept. The other two check that a damaged profile file brings up an error
 * window and stays untouched, and that the new-player window only lets Ok through for a name that
 * is new and not blank.
 */
using System.IO;
using System.Linq;
using Belmera.Common.Profiles;
using Main;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProfileTests : GameTest
{
    /// <summary>
    /// The greeting text on the main menu, which names the active player.
    /// </summary>
    private static string Hello => Object.FindObjectOfType<PlayerName>().GetComponent<TextMeshProUGUI>().text;

    private static Toggle PlayerToggle(string name)
    {
        // Single throws unless exactly one toggle in the list carries that label, so the name must
        // be unique.
        return GameObject.Find("Profiles").GetComponentsInChildren<Toggle>().Single(t => t.GetComponentInChildren<TextMeshProUGUI>().text == name);
    }

    [Fact]
    public void PlayersAreCreatedSwitchedDeletedAndKeptAcrossARestart()
    {
        StartToMainMenu();
        Assert.True(Shown("NewPlayer"));
        Assert.Equal("Player", Find<TMP_InputField>("NewPlayer", "Name").text);
        // With no profile yet, Cancel is disabled, so the first player has to be created.
        Assert.False(Find<Button>("NewPlayer", "Cancel").interactable);
        CreatePlayer("Anna");
        Assert.Equal("Hello, Anna! Not you? Click here.", Hello);
        Assert.True(Shown("Difficulty"));
        // Creating the first player writes its profile file and the active-profile file; the names
        // are sorted ordinally so the order of the listing does not matter.
        Assert.Equal(new[] { "Anna.profile", "active_profile.txt" }, Directory.GetFiles(ProfilesFolder).Select(Path.GetFileName).OrderBy(f => f, System.StringComparer.Ordinal));
        Click("Difficulty", "Apply");

        Click("Main", "PlayerName");
        Click("Profiles", "Add");
        // A player added from the profiles window starts with an empty name, unlike the first
        // player's default "Player".
        Assert.Equal("", Find<TMP_InputField>("NewPlayer", "Name").text);
        CreatePlayer("Bob");
        Assert.Equal("Bob", ProfileManager.Instance.ActiveProfileName);
        Click("Difficulty", "Apply");
        // After Bob's difficulty is applied, the profiles window is shown again, since it was
        // opened from there.
        Assert.True(Shown("Profiles"));
        Click("Profiles", "Close");

        Click("Main", "PlayerName");
        Assert.True(PlayerToggle("Bob").isOn);
        Assert.True(Find<Button>("Profiles", "Delete").interactable);
        Host.Click(PlayerToggle("Anna").gameObject);
        Click("Profiles", "Select");
        Assert.Equal("Hello, Anna! Not you? Click here.", Hello);

        Click("Main", "PlayerName");
        Host.Click(PlayerToggle("Bob").gameObject);
        Click("Profiles", "Delete");
        Assert.Equal(new[] { "Anna" }, ProfileManager.Instance.GetProfileNames());
        // Delete turns disabled once Anna is the only player left.
        Assert.False(Find<Button>("Profiles", "Delete").interactable);

        Scenes.Setup(Path.Combine(Root, "data"), true);
        StartToMainMenu();
        // After the restart, the active player is found, so the new-player window stays hidden.
        Assert.False(Shown("NewPlayer"));
        Assert.Equal("Hello, Anna! Not you? Click here.", Hello);
        Assert.Equal(new[] { "Anna" }, ProfileManager.Instance.GetProfileNames());
    }

    [Fact]
    public void ACorruptedProfileFileShowsTheErrorWindow()
    {
        Directory.CreateDirectory(ProfilesFolder);
        File.WriteAllText(Path.Combine(ProfilesFolder, "Anna.profile"), "not a profile");
        File.WriteAllText(Path.Combine(ProfilesFolder, "active_profile.txt"), "Anna");
        StartToMainMenu();
        Assert.True(Shown("ProfileError"));
        Assert.False(Shown("NewPlayer"));
        Assert.Equal("The profile of Anna is damaged and cannot be loaded.", Find<TextMeshProUGUI>("ProfileError", "Text").text);
        // The damaged profile does not become active, and the last assert shows its file is left
        // as written.
        Assert.Equal("", ProfileManager.Instance.ActiveProfileName);
        Assert.Equal("not a profile", File.ReadAllText(Path.Combine(ProfilesFolder, "Anna.profile")));
    }

    [Fact]
    public void OkNeedsANewNonEmptyName()
    {
        StartToMainMenu();
        CreatePlayer("Anna");
        Click("Main", "PlayerName");
        Click("Profiles", "Add");
        var name = Find<TMP_InputField>("NewPlayer", "Name");
        name.text = "  ";
        Assert.False(Find<Button>("NewPlayer", "Ok").interactable);
        // A name that differs from "Anna" only in case counts as taken.
        name.text = "anna";
        Assert.False(Find<Button>("NewPlayer", "Ok").interactable);
        // Clicking the disabled Ok adds no profile.
        Host.Click(Find("NewPlayer", "Ok"));
        Assert.Equal(new[] { "Anna" }, ProfileManager.Instance.GetProfileNames());
        name.text = "Annabel";
        Assert.True(Find<Button>("NewPlayer", "Ok").interactable);
    }
}
