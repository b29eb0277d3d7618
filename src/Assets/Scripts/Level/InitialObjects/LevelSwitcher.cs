/*
 * Switches the level back and forth between two bases and the object sets that go with them. A
 * resource count reaching resourceValue1 or resourceValue2 starts the timed EnableSecond or
 * EnableFirst coroutine, each at most once; the level-condition trigger instead picks a transition
 * by the parity of state. A timed transition hides one base list and shows the other, retargets
 * every SwitchBaseComponent, fades the screen, cancels all tasks and speeds units up while they
 * run over, then swaps object lists, increments state and unfades. Upgradables spawned meanwhile
 * are added to whichever list the next transition hides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Level.ContextMenu;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using UnityEngine;

public class LevelSwitcher : MonoBehaviour
{
    /// <summary>
    /// Active only for runToNewBaseTime seconds during a timed transition, while units travel to
    /// the newly shown base.
    /// </summary>
    [SerializeField] private Bonus speedBonus;

    /// <summary>
    /// Shown while state is even; EnableSecond hides them, and EnableFirst and EnableFour show them
    /// again.
    /// </summary>
    [SerializeField] private List<GameObject> bases1;

    [SerializeField] private List<GameObject> bases2;

    [Header("First transition 1->2")]
    [SerializeField] private List<GameObject> objects1;
    /// <summary>
    /// Seconds EnableSecond waits before changing anything; EnableFirst starts at once.
    /// </summary>
    [SerializeField] private float pauseBeforeTransition1;
    private float pause2;
    /// <summary>
    /// Seconds between retargeting units and starting the fade, used by both coroutines.
    /// </summary>
    [SerializeField] private float pauseAfterSwitchingBase;
    [SerializeField] private float runToNewBaseTime;
    /// <summary>
    /// Once a ResourceValueEvent for this resource reaches this count, EnableSecond starts.
    /// </summary>
    [SerializeField] private ResourceValue resourceValue1;
    [SerializeField] private GameObject blocker1_2;
    [SerializeField] private List<GameObject> objects2;


    [Header("Second transition 3->4")]
    [SerializeField] private List<GameObject> objects3;
    [SerializeField] private List<GameObject> objects4;
    [SerializeField] private float pause3;
    [SerializeField] private float pause4;
    [SerializeField] private GameObject blocker2_1;

    [SerializeField] private BaseTrigger trigger;
    /// <summary>
    /// Once a ResourceValueEvent for this resource reaches this count, EnableFirst starts.
    /// </summary>
    [SerializeField] private ResourceValue resourceValue2;

    [SerializeField] private Animator animator;
    /// <summary>
    /// Granted with count 1 at the end of EnableFirst, if assigned.
    /// </summary>
    [SerializeField] private Resource resourceFinal;

    /// <summary>
    /// Number of finished transitions; each transition adds one, so the parity alternates and
    /// decides which lists spawns and the trigger act on.
    /// </summary>
    private int state;
    /// <summary>
    /// Set and checked only by the resource path, so a repeated or higher count does not restart a
    /// coroutine.
    /// </summary>
    private bool secondStarted;
    private bool firstStarted;

    private void Start()
    {
        // Both listeners and the spawn handler are removed in OnDestroy.
        SceneSingleton<EventManager>.Instance
            .AddEventListener<LevelConditionEvent>(OnLevelConditionEvent);
        SceneSingleton<EventManager>.Instance
            .AddEventListener<ResourceValueEvent>(OnResourceValueEvent);
        UpgradableComponent.SpawnHandler += OnUpgradableSpawned;
    }

    /// <summary>
    /// The two checks are independent, so one event can start both coroutines. Example: with
    /// resourceValue1 at count 3, an event with count 3 starts EnableSecond, and a later event with
    /// count 5 does nothing because secondStarted is already true.
    /// </summary>
    private void OnResourceValueEvent(ResourceValueEvent obj)
    {
        if (obj.Target.Resource == resourceValue1.Resource
            && obj.Target.Count >= resourceValue1.Count && !secondStarted)
        {
            secondStarted = true;
            StartCoroutine(EnableSecond());
        }

        if (obj.Target.Resource == resourceValue2.Resource
            && obj.Target.Count >= resourceValue2.Count && !firstStarted)
        {
            firstStarted = true;
            StartCoroutine(EnableFirst());
        }
    }

    /// <summary>
    /// Even state adds to objects1, which EnableSecond hides; odd state adds to objects3, which
    /// EnableFour hides. The Contains checks keep a repeated spawn from adding a duplicate.
    /// </summary>
    private void OnUpgradableSpawned(GameObject obj)
    {
        if (state % 2 == 0)
        {
            if (!objects1.Contains(obj))
            {
                objects1.Add(obj);
            }
        }
        else
        {
            if (!objects3.Contains(obj))
            {
                objects3.Add(obj);
            }
        }
    }

    /// <summary>
    /// Example: at state 0 the trigger runs EnableSecond, which leaves state at 1; the next trigger
    /// then runs EnableFour at once, without waiting.
    /// </summary>
    private void OnLevelConditionEvent(LevelConditionEvent obj)
    {
        if (obj.Target.Trigger == trigger)
        {
            if (state % 2 == 0)
            {
                StartCoroutine(EnableSecond());
            }
            else
            {
                EnableFour();
            }
        }
    }

    private IEnumerator EnableSecond()
    {
        yield return new WaitForSeconds(pauseBeforeTransition1);
        foreach (var b in bases1)
        {
            if (b != null)
            {
                b.SetActive(false);
            }
        }

        foreach (var b in bases2)
        {
            b.SetActive(true);
        }

        // A Unity object tests false when it is unassigned or destroyed, so an empty slot is
        // skipped.
        if (blocker1_2)
        {
            blocker1_2.SetActive(false);
        }
        
        // Runs only after the base lists are swapped, so units retarget while the new bases are
        // already active.
        SwitchBaseForAllUnits();
        
        yield return new WaitForSeconds(pauseAfterSwitchingBase);
        
        animator.Play("FadeScreen");
        
        // Tasks are cancelled under the fade before the speed bonus starts, so units run to the
        // new base rather than finishing old work.
        SceneSingleton<TaskManager>.Instance.CancelAll();
        speedBonus.Activate();

        yield return new WaitForSeconds(runToNewBaseTime);
        
        speedBonus.Deactivate();
        

        // The context menu is told after the run, once units have had runToNewBaseTime to arrive.
        FindObjectOfType<Level.ContextMenu.ContextMenu>().BaseChanged();
        
        foreach (var b in objects1)
        {
            if (b != null)
            {
                b.SetActive(false);
            }
        }

        foreach (var b in objects2)
        {
            b.SetActive(true);
        }

        // state changes before the unfade, so spawns from here on go to the list for the next
        // transition.
        state++;
        
        animator.Play("UnFadeScreen");
    }

    /// <summary>
    /// Reverses EnableSecond without the opening pause: shows bases1 again, swaps objects2 back to
    /// objects1 and finally grants resourceFinal.
    /// </summary>
    private IEnumerator EnableFirst()
    {
        foreach (var b in bases2)
        {
            if (b != null)
            {
                b.SetActive(false);
            }
        }

        foreach (var b in bases1)
        {
            if (b != null)
            {
                b.SetActive(true);
            }
        }

        if (blocker2_1)
        {
            blocker2_1.SetActive(false);
        }
        
        SwitchBaseForAllUnits();

        yield return new WaitForSeconds(pauseAfterSwitchingBase);
        
        animator.Play("FadeScreen");
        SceneSingleton<TaskManager>.Instance.CancelAll();
        speedBonus.Activate();
        
        yield return new WaitForSeconds(runToNewBaseTime);
        
        speedBonus.Deactivate();

        FindObjectOfType<Level.ContextMenu.ContextMenu>().BaseChanged();

        foreach (var b in objects2)
        {
            if (b != null)
            {
                // If SetActive throws for one object, the error is logged as "Err" and the loop
                // goes on with the rest.
                try
                {
                    b.SetActive(false);
                }
                catch
                {
                    Debug.Log("Err");
                }
            }
        }

        foreach (var b in objects1)
        {
            if (b != null)
            {
                b.SetActive(true);
            }
        }

        state++;
        
        animator.Play("UnFadeScreen");
        
        if (resourceFinal)
        {
            ResourceMarket.SaveResource(resourceFinal, 1);
        }
    }

    /// <summary>
    /// Runs at once, with no fade, speed bonus, task cancelling or context-menu notice. It shows
    /// bases1 again and swaps objects3 for objects4.
    /// </summary>
    private void EnableFour()
    {
        foreach (var b in bases2)
        {
            if (b != null)
            {
                b.SetActive(false);
            }
        }

        foreach (var b in bases1)
        {
            b.SetActive(true);
        }

        foreach (var b in FindObjectsOfType<SwitchBaseComponent>())
        {
            b.SwitchBase();
        }

        foreach (var b in objects3)
        {
            if (b != null)
            {
                b.SetActive(false);
            }
        }

        foreach (var b in objects4)
        {
            if (b != null)
            {
                b.SetActive(true);
            }
        }

        state++;
    }

    /// <summary>
    /// FindObjectsOfType returns only active components, so units that are inactive at this moment
    /// keep their old base.
    /// </summary>
    private void SwitchBaseForAllUnits()
    {
        foreach (var component in FindObjectsOfType<SwitchBaseComponent>())
        {
            component.SwitchBase();
        }
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelConditionEvent>(OnLevelConditionEvent);
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceValueEvent);
        UpgradableComponent.SpawnHandler -= OnUpgradableSpawned;
    }
}
