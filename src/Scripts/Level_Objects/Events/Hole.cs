/*
 * Fall moves every HolableUnit's body and shadow sprites under myTransform, puts them on the
 * hole's own sorting layer at order 10, and makes them visible only outside sprite masks. Each
 * unit's SimpleYSorter is switched off.
 */
using Belmera.Game.Sorting;
using UnityEngine;

public class Hole : MonoBehaviour
{
    [SerializeField]
    Transform myTransform;

    public void Fall()
    {
        // The layer comes from the SpriteRenderer on myTransform, which must have one.
        string sortingLayerName = myTransform.GetComponent<SpriteRenderer>().sortingLayerName;;
        var holeFallers = FindObjectsOfType<HolableUnit>();
        foreach (var faller in holeFallers)
        {
            faller.GetComponent<SimpleYSorter>().enabled = false;
            
            faller.BodySprite.parent = myTransform;
            faller.BodySprite.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
            faller.BodySprite.GetComponent<SpriteRenderer>().sortingOrder = 10;
            faller.BodySprite.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
            faller.ShadowSprite.parent = myTransform;
            faller.ShadowSprite.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
            faller.ShadowSprite.GetComponent<SpriteRenderer>().sortingOrder = 10;
            faller.ShadowSprite.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
        }
    }
}
