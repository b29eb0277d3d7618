/*
 * Lever puzzle in which every lever shares one static list of the numbers that reached
 * targetState, in the order they did so. A sequence that breaks 0, 1, 2 and so on resets the other
 * levers.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject;
using UnityEngine;

public class LeversMaze : TriggeredLevelObject
{
    /// <summary>
    /// Because the list is static, all levers read and write it. Destroying any lever sets it to
    /// null, and the next Start creates a new one.
    /// </summary>
    private static List<int> leversNums;
    [SerializeField] private string targetState;
    [SerializeField] private string initialState;
    [SerializeField] private int num;

    public int Num => num;

    protected override void Start()
    {
        base.Start();
        if (leversNums is null)
        {
            leversNums = new List<int>();
        }
    }

    protected override void TriggeredEvent(LevelObjectEvent obj)
    {
        if (obj.Target.CurrentStateName == targetState)
        {
            // The list is checked before this lever's number is added. After 0 and then 2 the list
            // is [0, 2], so pulling 1 finds 2 at index 1. That resets levers 0 and 2 and leaves
            // [1].
            for (int i = 0; i < leversNums.Count; i++)
            {
                if (leversNums[i] != i)
                {
                    ResetAllLevers();
                    break;
                }
            }

            leversNums.Add(Num);
        }
    }

    private void ResetAllLevers()
    {
        foreach (var lever in FindObjectsOfType<LeversMaze>())
        {
            if (lever != this)
            {
                lever.ResetLever();
            }
        }
    }

    protected void ResetLever()
    {
        // Levers not in the list are left in their current state.
        if (!leversNums.Contains(Num))
        {
            return;
        }

        levelObject.CurrentStateName = initialState;
        leversNums.Remove(num);
    }

    protected override void OnDestroy()
    {
        leversNums = null;
    }
}
