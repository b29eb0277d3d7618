/*
 * Drives one progress bar for either a WorkComponent's work or an ObjectProducerComponent's
 * production, and destroys itself when that work ends. Each Show overload stores its target and
 * hides at once if there is nothing to show. Otherwise it subscribes to the EventManager. The
 * handlers filter by target, copy progress into _bar.fillAmount, and call Hide for any ending or
 * unexpected subtype. For producers the two icons also show whether a path runs from the Main Base
 * navigation point to the producer's output. Hide removes the bar from progressDrawer and destroys
 * the GameObject, whose OnDestroy drops all three listeners.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Utils.Singleton;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorkProgress : MonoBehaviour
{
    [SerializeField]
    private Image _bar;
    [SerializeField]
    private Image _image1;
    [SerializeField]
    private Image _image2;
    private bool _noPath;

    private WorkComponent _workComponent;
    private WorkComponent _workComponentProducer;
    private NavGraphPoint _basePoint;

    public ProgressDrawer progressDrawer;

    private ObjectProducerComponent _objProducerComponent;

    Belmera.Game.LevelObject.LevelObject levelObject;
    #region 

    public void Show(WorkComponent workComponent)
    {
        _workComponent = workComponent;

        // Work shorter than one second gets no bar, and the object is destroyed right away.
        if (workComponent.WorkTime < 1f)
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<ObjectProducerEvent>(OnProducerComponentEvent);
            Hide();
            return;
        }

        // State-change listening is added here only for objects without a producer; producers
        // register it later in WaitAFrame.
        if (workComponent.gameObject.GetComponent<ObjectProducerComponent>() == null)
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }
        SceneSingleton<EventManager>.Instance.AddEventListener<WorkComponentEvent>(OnWorkComponentEvent);

        levelObject = workComponent.LevelObject;
        _bar.fillAmount = workComponent.WorkProgress;
    }


    private void OnLevelObjectEvent(LevelObjectEvent obj)
    {
        // Matches by instance ID against levelObject, which Show sets for work and WaitAFrame sets
        // for producers.
        if (obj.Target.GetInstanceID() != levelObject.GetInstanceID())
        {
            return;
        }
        if (obj.EventSubtype != Belmera.Game.LevelObject.LevelObjectEventType.StateChanged)
        {
            return;
        }
        // Only a change into IncreaseProducerSpeed keeps the bar; any other new state removes it.
        if (obj.Target.CurrentStateName == "IncreaseProducerSpeed")
        {
            Log.s = "state name is correct!";
        }
        else
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<ObjectProducerEvent>(OnProducerComponentEvent);
            Hide();
        }
    }

    public void Show(ObjectProducerComponent objProducerComponent)
    {
        _objProducerComponent = objProducerComponent;
        _workComponentProducer = objProducerComponent.GetComponent<WorkComponent>();
        // CheckPath measures paths starting from this base point's edges.
        _basePoint = GameObject.FindGameObjectWithTag("Main Base").GetComponent<NavGraphPoint>();

        // A producer already at full progress (1) gets no bar.
        if (objProducerComponent.Progress >= 1f)
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<ObjectProducerEvent>(OnProducerComponentEvent);
            Hide();
            return;
        }
        _image1.enabled = false;
        _image2.enabled = false;
        // The icons stay hidden for one frame; the path check and the subscriptions run in
        // WaitAFrame.
        StartCoroutine(WaitAFrame());
    }

    IEnumerator WaitAFrame()
    {
        yield return null;
        _image1.enabled = true;
        _image2.enabled = true;
        // With no path, both icons are switched back off and _noPath is set, so later progress
        // events recheck the path.
        if (!CheckPath())
        {
            ObjectProducerNoPath(true);
        }
        levelObject = _objProducerComponent.LevelObject;
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        SceneSingleton<EventManager>.Instance.AddEventListener<ObjectProducerEvent>(OnProducerComponentEvent);
        _bar.fillAmount = _objProducerComponent.Progress;
    }

    bool CheckPath()
    {
        // If the producer has no WorkComponent, the path is not checked and counts as present.
        if (_workComponentProducer != null)
        {
            Tuple<IReadOnlyDictionary<int, float[]>, float> nearest = PathFromProdPoint(_basePoint.AffectedEdges);
            if (nearest == null)
            {
                return false;
            }
        }
        return true;
    }

    private void ObjectProducerNoPath(bool state)
    {
        _noPath = state;
        _image1.enabled = !state;
        _image2.enabled = !state;
    }

    void OnProducerComponentEvent(ObjectProducerEvent obj)
    {
        if (obj.Target != _objProducerComponent)
        {
            return;
        }
        switch (obj.EventSubtype)
        {
            case ObjectProducerEventType.ProgressChanged:
                // The path is rechecked only while flagged unreachable; once a path is found, the
                // icons come back.
                if (_noPath && CheckPath())
                {
                    ObjectProducerNoPath(false);
                }
                _bar.fillAmount = obj.Target.Progress;
                break;

            // Any producer event other than ProgressChanged ends the bar.
            default:
                SceneSingleton<EventManager>.Instance?.RemoveEventListener<ObjectProducerEvent>(OnProducerComponentEvent);
                Hide();
                break;
        }
    }

    void OnWorkComponentEvent(Belmera.Game.LevelObject.Components.Work.WorkComponentEvent workComponentEvent)
    {
        if (workComponentEvent.Target != _workComponent)
        {
            return;
        }
        // Finished and every subtype other than WorkProgressChanged remove the bar; progress
        // changes only refresh the fill.
        if (workComponentEvent.EventSubtype == Belmera.Game.LevelObject.Components.Work.WorkComponentEventType.WorkComponentFinished)
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<WorkComponentEvent>(OnWorkComponentEvent);
            Hide();
        }
        else if (workComponentEvent.EventSubtype == Belmera.Game.LevelObject.Components.Work.WorkComponentEventType.WorkProgressChanged)
        {
            _bar.fillAmount = workComponentEvent.Target.WorkProgress;
        }
        else
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<WorkComponentEvent>(OnWorkComponentEvent);
            Hide();
        }
    }

    private void Hide()
    {
        // Both targets are cleared before Destroy. Destroy is deferred until after the current
        // Update loop, and OnDestroy then unsubscribes.
        if (_workComponent)
        {
            progressDrawer.RemoveBar(_workComponent.LevelObject);
            _workComponent = null;
        }
        if (_objProducerComponent)
        {
            progressDrawer.RemoveBar(_objProducerComponent.LevelObject);
            _objProducerComponent = null;
        }
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<WorkComponentEvent>(OnWorkComponentEvent);
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<ObjectProducerEvent>(OnProducerComponentEvent);
    }

    #endregion

    /// <summary>
    /// Asks the NavGraph for a path distance from the given edges to the producer's OutPosition
    /// edges. A distance of float.MaxValue or more is treated as no path and returns null;
    /// otherwise it returns the target edges with the distance.
    /// </summary>
    Tuple<IReadOnlyDictionary<int, float[]>, float> PathFromProdPoint(IReadOnlyDictionary<int, float[]> fromEdges)
    {
        var nearestDistance = float.MaxValue;
        var toEdges = _objProducerComponent.OutPosition;
        var distance = SceneSingleton<NavGraph>.Instance.GetPath(fromEdges, toEdges.AffectedEdges, null, false);
        if (distance >= nearestDistance)
        {
            return null;
        }
        return new Tuple<IReadOnlyDictionary<int, float[]>, float>(toEdges.AffectedEdges, distance);
    }
}
