/*
 * Marker component with no members; Mouse finds its instances as candidate food.
 */
using Belmera.Game.LevelObject;
using UnityEngine;

public class MouseTarget : MonoBehaviour
{
}
