/*
 * Runs a three-wheel lock. Each NumberSwitcher reports its number and the matching wheel is
 * animated. When every wheel matches the combination, one unit of the resource is added to the
 * level and the solved animation plays. ChangeNumberHandler fires after every change.
 */
using System;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class CombinationLock : MonoBehaviour
{
    [SerializeField]
    private int[] combination;

    [SerializeField]
    private Resource resource;

    [SerializeField]
    private List<NumberSwitcher> switchers;

    [SerializeField]
    private Animator animator;

    private string currentCombination;

    private bool[] solved;

    public static event Action ChangeNumberHandler;

    private void OnEnable()
    {
        solved = new bool[3];
    }

    public void ChangeNumber(NumberSwitcher switcher, int num)
    {
        // NumberSwitcher.OnEnable can call this before this component's OnEnable has run, so the
        // array is created here too.
        if (solved == null)
        {
			solved = new bool[3];
        }

        var index = switchers.IndexOf(switcher);
        // The switcher's position in switchers selects both the animation and the combination
        // digit: index 0 with number 4 plays "wheel 1 rotate 4". The switcher must be in the list.
        animator.Play($"wheel {index + 1} rotate {num}");
        solved[index] = combination[index] == num;
        var cnt = 0;

        foreach (var b in solved)
        {
            if (b)
            {
                cnt++;
            }
        }

        if (cnt == 3)
        {
            Solve();
        }
        ChangeNumberHandler?.Invoke();
    }

    private void Solve()
    {
        var resourceValue = new ResourceValue();
        resourceValue.Resource = resource;
        resourceValue.Count = 1;
        SceneSingleton<Belmera.Game.Level.Level>.Instance.ModifyResourceCount(resourceValue);
        animator.Play("riddle done");
        Debug.LogError("SOLVED");
    }
}
