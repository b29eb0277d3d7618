/*
 * Setting IsLocked to true shows the lock panel, and setting it to false hides the panel.
 */
using UnityEngine;

namespace Level.Tutorial
{
    public class BonusButtonLock : MonoBehaviour
    {
        [SerializeField] private GameObject panel;

        public bool IsLocked
        {
            set => panel.SetActive(value);
        }
    }
}
