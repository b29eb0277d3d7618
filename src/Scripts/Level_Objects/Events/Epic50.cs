/*
 * Fall moves HolableUnit body and shadow sprites under myTransform and onto childrensLayerName,
 * optionally only for units with targetID. Release puts them back under their units. Fall records
 * the moved transforms in childrenTransforms, which Release walks, so Fall must run before
 * Release. Each unit's SimpleYSorter stays off between the two calls.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.Sorting;
using UnityEngine;
using UnityEngine.Serialization;

public class Epic50 : MonoBehaviour
{
    [SerializeField]
    Transform myTransform;

    [SerializeField]
    private bool useOnlyTargerID;
    [SerializeField]
    private int targetID;
    [SerializeField] private string childrensLayerName;

    private List<Transform> childrenTransforms;


    public void Fall()
    {
        List<HolableUnit> holeFallers = FindObjectsOfType<HolableUnit>().ToList();
        childrenTransforms = new List<Transform>();
        
        if (useOnlyTargerID)
        {
            // Keeps only units whose ID equals targetID; Release filters the same way so it can
            // find the owners.
            holeFallers.RemoveAll(u => u.ID != targetID);
        }

        foreach (var faller in holeFallers)
        {
            childrenTransforms.Add(faller.BodySprite);
            childrenTransforms.Add(faller.ShadowSprite);
            faller.GetComponent<SimpleYSorter>().enabled = false;
        
        
            faller.BodySprite.parent = myTransform;
            faller.BodySprite.GetComponent<SpriteRenderer>().sortingLayerName = childrensLayerName;
            // Orders grow with list position: unit 0 gets body 8 and shadow 9, and unit 1 gets
            // body 9 and shadow 10.
            faller.BodySprite.GetComponent<SpriteRenderer>().sortingOrder = 8 + holeFallers.IndexOf(faller);
            faller.ShadowSprite.parent = myTransform;
            faller.ShadowSprite.GetComponent<SpriteRenderer>().sortingLayerName = childrensLayerName;
            faller.ShadowSprite.GetComponent<SpriteRenderer>().sortingOrder = 9 + holeFallers.IndexOf(faller);
        }
    }

    public void Release()
    {
        List<HolableUnit> holeFallers = FindObjectsOfType<HolableUnit>().ToList();

        if (useOnlyTargerID)
        {
            holeFallers.RemoveAll(u => u.ID != targetID);
        }
        
        foreach (var childrenTransform in childrenTransforms)
        {
            // Reparents each sprite to the root of the unit that owns it. The layer goes back to
            // LevelObjects, while the sorting order is left as Fall set it.
            childrenTransform.parent = holeFallers.Find(u => u.BodySprite == childrenTransform || u.ShadowSprite == childrenTransform).transform;
            childrenTransform.GetComponent<SpriteRenderer>().sortingLayerName = "LevelObjects";
        }
        
        holeFallers.ForEach(u => u.GetComponent<SimpleYSorter>().enabled = true);
    }
}
