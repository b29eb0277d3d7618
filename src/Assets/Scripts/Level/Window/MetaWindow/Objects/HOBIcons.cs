/*
 * Exposes the serialized levelsObj transform to other scripts, read-only.
 */
using UnityEngine;

public class HOBIcons : MonoBehaviour
{
    [SerializeField] private Transform levelsObj;
    public Transform LevelsObj => levelsObj;
}
