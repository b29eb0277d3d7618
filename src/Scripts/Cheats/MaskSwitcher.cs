/*
 * On start, reads the current level's number from the level config and makes this sprite render
 * only outside sprite masks when that number is in the list, otherwise ignoring masks entirely.
 */
using System;
using System.Collections.Generic;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class MaskSwitcher : MonoBehaviour
{
    

    [Header("Номера уровней, на которых используеься маска")]
    [SerializeField]
    private List<int> nums;
    private void Start()
    {
        int levelNum = int.Parse((SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig as Level.LostArtifactsLevelConfig).LevelNum);
        GetComponent<SpriteRenderer>().maskInteraction = nums.Contains(levelNum) ? SpriteMaskInteraction.VisibleOutsideMask : SpriteMaskInteraction.None;
    }

    
}
