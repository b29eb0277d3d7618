/*
 * Shows the current level's LevelNum string in the number label once at Start, read from the level
 * singleton's config.
 */
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

namespace Level
{
    public class LevelNumberText : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _prefix;
        [SerializeField] private TextMeshProUGUI _number;

        private void Start()
        {
            _number.text = ((LostArtifactsLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig).LevelNum;
        }
    }
}
