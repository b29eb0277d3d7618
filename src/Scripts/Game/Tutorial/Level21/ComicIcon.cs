/*
 * Comic button: ShowComic opens the set comic in the comic window, and Start disables the button
 * until the linked level is complete.
 */
using UnityEngine;
using Belmera.Utils.Singleton;
using UnityEngine.UI;
using Belmera.Common.Profiles;
using Profile;

public class ComicIcon : MonoBehaviour
{
    [SerializeField] private ComicsWindowLA comicWindow;
    [SerializeField] private int comicNumber;
    [SerializeField] private int levelNumber;

    private void Start()
    {
        // A levelNumber of 0 skips the check and leaves the button usable; otherwise 21, for
        // example, looks up "Level 21".
        if (levelNumber == 0)
        {
            return;
        }
        if (!SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetLevelResult($"Level {levelNumber}").Complete)
        {
            GetComponent<Button>().interactable = false;
        }
    }

    public void ShowComic()
    {
        comicWindow.ShowComic(comicNumber);
    }
}
