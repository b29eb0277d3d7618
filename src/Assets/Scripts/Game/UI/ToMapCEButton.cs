/*
 * Each time the object is enabled, it waits for the end of the frame and checks the active
 * profile. If "Level 40" is complete, it makes the Button interactable and sets the tooltip key to
 * keyIfEnabled; otherwise both stay as configured.
 */
using System.Collections;
using Profile;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class ToMapCEButton : MonoBehaviour
{
    [SerializeField]
    private string keyIfEnabled;
    
    private void OnEnable()
    {
        StartCoroutine(NextFrame());
    }

    private IEnumerator NextFrame()
    {
        yield return new WaitForEndOfFrame();
        if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetLevelResult("Level 40").Complete)
        {
            GetComponent<Button>().interactable = true;
            GetComponent<MenuItemWithTooltip>().Key = keyIfEnabled;
        }
    }
}
