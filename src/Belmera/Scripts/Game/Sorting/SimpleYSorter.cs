using UnityEngine;

namespace Belmera.Game.Sorting
{
    /// <summary>
    /// Draws the lower objects in front: the sprites' sorting order follows the object's height on the screen.
    /// </summary>
    public class SimpleYSorter : MonoBehaviour
    {
        private void LateUpdate()
        {
            foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
            {
                spriteRenderer.sortingOrder = -Mathf.RoundToInt(transform.position.y * 100f);
            }
        }
    }
}
