/*
 * Hides hobLabel when the current level's LevelNum contains "b"; on other levels the label is left
 * as it is.
 */
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;

public class HOBInfoDetector : MonoBehaviour
{
    [SerializeField] private GameObject hobLabel;

    void Start()
    {
        if ((SceneSingleton<Belmera.Game.Level.Level>.Instance?.LevelConfig as Level.LostArtifactsLevelConfig).LevelNum.Contains("b"))
        {
            hobLabel.SetActive(false);
            return;
        }
    }
}
