/*
 * Walks a pawn level object through a list of waypoints one at a time. On enable it queues every
 * waypoint, hides all but the first, and listens for state changes on its own level object. Each
 * time the pawn enters "RunFinished", the reached waypoint is taken off the queue. A waypoint with
 * a PawnsTarget sends the pawn to "Attack"; otherwise the waypoint is destroyed, the next one is
 * shown and the pawn returns to "Idle". After the last waypoint the pawn becomes "Ready" and the
 * optional target object switches to targetState.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChessPawn : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> waypoints;
    [Header("Activate object in the end of move:")]
    [SerializeField, Space]
    private LevelObject targetObject;
    [SerializeField]
    private string targetState;

    /// <summary>
    /// The front element is the waypoint the pawn is heading for.
    /// </summary>
    private Queue<GameObject> waypointsQueue;
    private LevelObject levelObject;

    private void OnEnable()
    {
        waypointsQueue = new Queue<GameObject>();
        levelObject = GetComponent<LevelObject>();
        if(waypoints != null)
        {
            foreach (var waypoint in waypoints)        
            {
                waypointsQueue.Enqueue(waypoint);
                // All waypoints are hidden here, and only the first is shown afterwards.
                waypoint.SetActive(false);
            }
            waypoints[0].SetActive(true);
        }
        EventManager.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    private void OnLevelObjectEvent(LevelObjectEvent obj)
    {
        if (obj.Target == levelObject && obj.EventSubtype == LevelObjectEventType.StateChange)
        {
            if (levelObject.CurrentStateName == "RunFinished")
            {
                var waypoint = waypointsQueue.Dequeue();
                if (waypoint.GetComponent<PawnsTarget>() != null)
                {
                    levelObject.CurrentStateName = "Attack";
                    return;
                }
                Destroy(waypoint);
                if (waypointsQueue.Count > 0)
                {
                    waypointsQueue.Peek().SetActive(true);
                    levelObject.CurrentStateName = "Idle";
                }
                else
                {
                    levelObject.CurrentStateName = "Ready";
                    if(targetObject != null)
                    {
                        targetObject.CurrentStateName = targetState;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Paired with the subscription in OnEnable, so enable and disable cycles add and remove the
    /// listener together.
    /// </summary>
    private void OnDisable()
    {
        EventManager.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
