/*
 * Win-screen window. Show(int) picks the star sprite for a result of 0 to 3, swaps the map button
 * for levels numbered above 40, plays the win sound and then calls the parameterless Show. That
 * overload resets the panel scale, plays the Animator's "Show" state and shows the scene's
 * Fireworks. GoToTheMap hands control to the scene's SceneSwitcher.
 */
using Belmera.Common.Audio;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;
using Belmera.Common.SceneManagement;
using Belmera.Game.Level;
using TMPro;

namespace Level
{
    public class WinMenu : Window
    {
        [SerializeField] private Image stars;
        [SerializeField] private Sprite stars3;
        [SerializeField] private Sprite stars2;
        [SerializeField] private Sprite stars1;
        [SerializeField] private Sprite stars0;
        [SerializeField] private TextMeshProUGUI _uTime;
        [SerializeField] private TextMeshProUGUI _hobFoundText;
        [SerializeField] private SceneSwitchingButton toMap;
        [SerializeField] private SceneSwitchingButton toMapCE;
        [SerializeField] private AudioData _winSound;


        public override void Show()
        {
            base.Show();
            _window.transform.localScale = Vector3.one;

            gameObject.GetComponent<Animator>().Play("Show");
            FindObjectOfType<Fireworks>().Show();
        }

        public void Show(int starsCount)
        {
            // LevelNum is parsed as an integer: "41" disables toMap and enables toMapCE, while 40
            // or below leaves both buttons as serialized.
            if (int.Parse((SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig as LostArtifactsLevelConfig).LevelNum) > 40)
            {
                toMap.enabled = false;
                toMapCE.enabled = true;
            }

            // A count outside 0 to 3 matches no case and leaves the current sprite in place.
            switch (starsCount)
            {
                case 3: 
                    stars.sprite = stars3;
                    break;
                case 2:
                    stars.sprite = stars2;
                    break;
                case 1:
                    stars.sprite = stars1;
                    break;
                case 0:
                    stars.sprite = stars0;
                    break;
            }

            // A failure in PlaySound is logged instead of thrown, so the window still opens.
            try
            {
                SceneSingleton<AudioManager>.Instance.PlaySound(null, _winSound);
            }
            catch
            {
                Debug.LogError("Sound is null" + gameObject.name, this.gameObject);
            }
            Show();
        }

        public void GoToTheMap() {
            SwitchScene();
        }

        private void SwitchScene() {
            SceneSingleton<SceneSwitcher>.Instance.SwitchScene();
        }
    }
}
