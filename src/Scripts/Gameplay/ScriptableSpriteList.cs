/*
 * Asset type holding a list of sprites, which can be created from the editor's Create menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ScriptableSpriteList", menuName = "ScriptableSpriteList", order = 0)]
public class ScriptableSpriteList : ScriptableObject
{
    [SerializeField]
    public List<Sprite> SpriteList;
}
