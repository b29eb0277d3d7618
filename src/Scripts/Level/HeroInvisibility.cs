/*
 * When this object's trigger touches a collider tagged Hide or Show, it disables or enables all of
 * its child sprite renderers.
 */
using UnityEngine;

namespace Level
{
    public class HeroInvisibility : MonoBehaviour
    {
        private SpriteRenderer[] _renderers;
        void Awake()
        {
            // Collected once, so renderers added later are not toggled.
            _renderers = GetComponentsInChildren<SpriteRenderer>();
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Hide"))
            {
                foreach (var render in _renderers)
                {
                    render.enabled = false;
                }
            }

            if (other.CompareTag("Show"))
            {
                foreach (var render in _renderers)
                {
                    render.enabled = true;
                }
            }
        }
    }
}
