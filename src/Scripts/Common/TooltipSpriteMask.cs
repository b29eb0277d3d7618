/*
 * Polls each frame so that a sprite mask is enabled exactly while a tooltip object's own active
 * flag is set.
 */
using UnityEngine;

namespace Common
{
    public class TooltipSpriteMask : MonoBehaviour
    {
        [SerializeField] private GameObject tooltip;
        [SerializeField] private SpriteMask spriteMask;
        /// <summary>
        /// Holds the last state applied, so the mask's enabled flag is written only when the
        /// tooltip's activeSelf changes, not every frame.
        /// </summary>
        private bool isActive = false;
        // Update is called once per frame
        void Update()
        {
            bool tooltipIsActive = tooltip.activeSelf;
            if (tooltipIsActive && !isActive)
            {
                spriteMask.enabled = true;
                isActive = true;
            }

            if (!tooltipIsActive && isActive)
            {
                spriteMask.enabled = false;
                isActive = false;
            }
        }
    }
}
