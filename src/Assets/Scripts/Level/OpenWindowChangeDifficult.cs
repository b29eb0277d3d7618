/*
 * Opens the difficulty window on a button click, but only when the active profile's GameMode is
 * NORMAL or later in enum order.
 */
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;
using Profile;

public class OpenWindowChangeDifficult : MonoBehaviour
{
    [SerializeField] private GameObject windowChangeDifficult;

    void Start()
    {
        // Needs a Button on the same GameObject.
        GetComponent<UnityEngine.UI.Button>().onClick.AddListener(TaskOnClick);
    }

    void TaskOnClick()
    {
        if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GameMode >= GameMode.NORMAL)
        {
            windowChangeDifficult.SetActive(true);
        }
        
    }
}
