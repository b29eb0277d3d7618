/*
 * Inspector data only: an ID plus a unit's body and shadow sprite transforms.
 */
using Belmera.Game.LevelObject;
using UnityEngine;

public class HolableUnit : MonoBehaviour
{
	public int ID;
	public Transform BodySprite;
    public Transform ShadowSprite;
}
