using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Belmera.Common.SceneManagement
{
    /// <summary>
    /// A button that switches to its scene when clicked, while this component is enabled.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class SceneSwitchingButton : MonoBehaviour
    {
        [SerializeField]
        private string _sceneName;

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            if (isActiveAndEnabled)
            {
                SceneSingleton<SceneSwitcher>.Instance.SwitchScene(_sceneName);
            }
        }
    }
}
