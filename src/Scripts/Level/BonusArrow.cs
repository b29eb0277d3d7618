/*
 * Empty MonoBehaviour that only marks a GameObject as carrying a BonusArrow component.
 */
using UnityEngine;

namespace Level.Tutorial
{
    public class BonusArrow : MonoBehaviour
    {
    }
}
