/*
 * Bubble lifts units: Fall moves the body and shadow sprites of every HolableUnit, or only those
 * whose ID equals targetID, under myTransform. It turns off their SimpleYSorter and puts the
 * sprites on one named sorting layer. Drop destroys the sprites recorded by the last Fall.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Bubble : MonoBehaviour
{
    [SerializeField]
    private Transform myTransform;
    [SerializeField]
    private bool useOnlyTargerID;
    [SerializeField]
    private int targetID;

    private List<Transform> childrenTransforms;

    [SerializeField]
    private string childrensLayerName;

    public void Fall()
    {      
        var units =  FindObjectsOfType<HolableUnit>().ToList();
        childrenTransforms = new List<Transform>();

        if (useOnlyTargerID)
        {
            // The filter runs before the loop, so sorting orders follow positions in the filtered
            // list.
            units.RemoveAll(u => u.ID != targetID);
        }

        foreach (var unit in units)
        {
            childrenTransforms.Add(unit.BodySprite);
            childrenTransforms.Add(unit.ShadowSprite);
            unit.GetComponent<Belmera.Game.Sorting.SimpleYSorter>().enabled = false;

            unit.BodySprite.parent = myTransform;
            unit.BodySprite.GetComponent<SpriteRenderer>().sortingLayerName = childrensLayerName;
            // Each body sits one order above its own shadow; for index 2 the shadow is 12 and the
            // body 13.
            unit.BodySprite.GetComponent<SpriteRenderer>().sortingOrder = 11 + units.IndexOf(unit);
            unit.ShadowSprite.parent = myTransform;
            unit.ShadowSprite.GetComponent<SpriteRenderer>().sortingLayerName = childrensLayerName;
            unit.ShadowSprite.GetComponent<SpriteRenderer>().sortingOrder = 10 + units.IndexOf(unit);
        }
    }

    public void Drop()
    {
        // Walks backward over every transform recorded by Fall and destroys its game object.
        for (int i = childrenTransforms.Count - 1; i >= 0; i--)
        { 
            var childrenTransform = childrenTransforms[i];
            Destroy(childrenTransform.gameObject);
        }
    }
}
