/*
 * Makes an idle object cast at random. When its LevelObject finishes a use in the Idle state, a
 * coroutine waits idleTime and switches the object to Cast1, Cast2 or Cast3. After startCastTime
 * it activates the matching bonus.
 */
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Level;

public class Autolycus : MonoBehaviour
{
    [SerializeField] private float idleTime;
    [SerializeField] private float startCastTime;
    [SerializeField] private List<Bonus> bonuses;

    LevelObject levelObject;
    // Start is called before the first frame update
    void Start()
    {
        levelObject = GetComponent<LevelObject>();
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        if (levelObjectEvent.EventSubtype == LevelObjectEventType.UseEnded && levelObjectEvent.Target == levelObject)
        {

            if (levelObject.CurrentStateName == "Idle")
            {
                // Each such event starts its own coroutine, so several may be waiting at once.
                StartCoroutine(Idling());
            }

        }
            
    }

    IEnumerator Idling()
    {
        yield return new WaitForSeconds(idleTime);
        // Integer Random.Range excludes the upper bound and gives 1 to 3, so bonuses needs at
        // least three entries.
        int state = Random.Range(1, 4);
        // If the state changed during the wait, nothing is cast.
        if (levelObject.CurrentStateName == "Idle")
        {
            levelObject.CurrentStateName = "Cast" + state.ToString();
        }
        else
        {
            yield break;
        }

        yield return new WaitForSeconds(startCastTime);
        bonuses[state - 1].Activate();
        
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
