using UnityEngine;

namespace MegaraComics
{
    /// <summary>
    /// A comic on the screen: its steps (pages) shown one at a time. Each step on moves the comics window's caption on
    /// with it; a step past the last closes the window.
    /// </summary>
    public class Comics : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _steps = new GameObject[0];

        private int _step;

        /// <summary>
        /// Only the first step is shown at start.
        /// </summary>
        private void Awake()
        {
            ShowStep();
        }

        public void MoveToNextStep()
        {
            var window = FindObjectOfType<Map.ComicsWindow>();
            // On the last step, or when there are no steps at all, the window is skipped instead
            // of moving on.
            if (_step >= _steps.Length - 1)
            {
                window.Skip();
                return;
            }
            _step++;
            ShowStep();
            window.UpdateText();
        }

        private void ShowStep()
        {
            for (int i = 0; i < _steps.Length; i++)
            {
                _steps[i].SetActive(i == _step);
            }
        }
    }
}
