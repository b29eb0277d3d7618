/*
 * Marker component with no members of its own that tags a game object.
 */
using Belmera.Game.LevelObject;
using UnityEngine;

public class PawnsTarget : MonoBehaviour
{
}
