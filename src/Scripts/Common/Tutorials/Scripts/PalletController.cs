/*
 * Waits until its producer component reports a production point, then caches the producer's output
 * and base nav graph points and starts listening for producer events. For each event aimed at its
 * own producer, it asks the nav graph for a path between those two points. When a resource is
 * produced and such a path exists, it raises the static ResourceProducedHandler with the output
 * point.
 */
using Belmera.Common.Audio;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Game.NavGraph;
using Belmera.Utils.Singleton;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Belmera.Common.Localization;
using TMPro;

public class PalletController : MonoBehaviour
{
    private ObjectProducerComponent objectProducer;
    private Animator palletAnimator;
    private NavGraphPoint palletPoint;
    private NavGraphPoint basePoint;

    private bool isUnlocked;

    /// <summary>
    /// Static, so subscribers receive calls from every pallet in the scene and tell them apart only
    /// by the point passed in.
    /// </summary>
    public static Action<NavGraphPoint> ResourceProducedHandler;

    IEnumerator Start()
    {
        objectProducer = GetComponent<ObjectProducerComponent>();
        // Polls once per frame end, and the event subscription below waits on this loop, so
        // producer events fired before the point exists are not received.
        do
        {
            yield return new WaitForEndOfFrame();
        } while (objectProducer.GetProducrionPoint() == null);


        palletPoint = objectProducer.OutPosition;
        basePoint = objectProducer.BasePosition;

        SceneSingleton<Belmera.Common.Events.EventManager>.Instance.AddEventListener<ObjectProducerEvent>(OnProducerComponentEvent);
    }

    private void OnProducerComponentEvent(ObjectProducerEvent obj)
    {
        if (obj.Target != objectProducer)
            return;

        // A result below float.MaxValue is treated as a reachable route. The flag is recomputed on
        // every event, so changes to the graph between events are picked up.
        isUnlocked = SceneSingleton<NavGraph>.Instance.GetPath(palletPoint.AffectedEdges, basePoint.AffectedEdges) < float.MaxValue;

        switch (obj.EventSubtype)
        {
            case ObjectProducerEventType.ResourceProduced:
                if (!isUnlocked)
                    return;
                ResourceProducedHandler?.Invoke(palletPoint);
                
                break;
            case ObjectProducerEventType.ResourceMadeUnavailable:
                break;
        }
    }
    private void OnDestroy()
    {
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<ObjectProducerEvent>(OnProducerComponentEvent);
    }
}
