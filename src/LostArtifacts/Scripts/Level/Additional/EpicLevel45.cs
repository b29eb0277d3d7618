/*
 * Runs a repeating cycle for a level. A random active jackal is put into prepareAnubisState for
 * castTime. If it is still active, it returns to idleAnubisState while desertStorm runs from
 * stormStartState to stormStopState for stormTime, and after timeBetweenStorms the next cast
 * starts. Inactive jackals are removed from the list along the way, and the cycle ends once none
 * remain.
 */
using System.Collections;
using System.Collections.Generic;
using Belmera.Game.LevelObject;
using UnityEngine;

public class EpicLevel45 : MonoBehaviour
{
    [SerializeField] private List<LevelObject> jackals;
    [SerializeField] private string            prepareAnubisState;
    [SerializeField] private string            idleAnubisState;

    [Space(2)] [SerializeField] private LevelObject desertStorm;
    [SerializeField] private            string      stormStartState;
    [SerializeField] private            string      stormStopState;
    [SerializeField] private float stormTime;
    [SerializeField] private float castTime;
    [SerializeField] private float timeBetweenStorms;

    private int              nextJackalIndex;
    private LevelObject      currentJackal;
    public  int              NextJackalIndex
    {
        get => nextJackalIndex;
        // The upper bound is Count, not Count - 1; SelectRandomJackal's Range(0, Count) already
        // stays below Count, e.g. 0 to 2 for three jackals.
        set => nextJackalIndex = Mathf.Clamp(value, 0, jackals.Count);
    }

    public void StartEpic()
    {
        StartCoroutine(PrepareCast());
    }

    IEnumerator PrepareCast()
    {
        if (!SelectRandomJackal())
        {
            yield break;
        }

        currentJackal = jackals[NextJackalIndex];

        currentJackal.CurrentStateName = prepareAnubisState;
        yield return new WaitForSeconds(castTime);

        // A jackal deactivated during the cast is dropped, and another cast is tried at once
        // without a storm.
        if (currentJackal.gameObject.activeSelf)
        {
            StartCoroutine(DesertStorm());
            currentJackal.CurrentStateName = idleAnubisState;
        }
        else
        {
            jackals.RemoveAt(NextJackalIndex);
            StartCoroutine(PrepareCast());
        }
    }

    bool SelectRandomJackal()
    {
        if (jackals.Count == 0)
        {
            return false;
        }
        NextJackalIndex = UnityEngine.Random.Range(0, jackals.Count);

        // Removing inactive entries shrinks the list, so each retry draws only from the remaining
        // ones.
        while (!jackals[NextJackalIndex].gameObject.activeSelf)
        {
            jackals.RemoveAt(NextJackalIndex);

            if (jackals.Count == 0)
            {
                return false;
            }

            NextJackalIndex = UnityEngine.Random.Range(0, jackals.Count);
        }

        return true;
    }

    IEnumerator DesertStorm()
    {
        desertStorm.CurrentStateName = stormStartState;
        yield return new WaitForSeconds(stormTime);
        desertStorm.CurrentStateName = stormStopState;
        yield return new WaitForSeconds(timeBetweenStorms);

        StartCoroutine(PrepareCast());
    }
}
