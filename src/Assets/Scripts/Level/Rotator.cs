/*
 * Turns a unit's 3D model. While its runner has a next point, the model faces the runner's
 * velocity. When the runner stops after the level object enters a state whose animator name is in
 * states, the model turns once to idleRotation. With randomizeAnimation it also starts the
 * animation at a random point. The event listener is added in Awake and removed in OnDestroy.
 */
using System;
using GameOn.UnityHelpers;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using UnityEngine;
using UnityEngine.Serialization;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Utils.Singleton;

public class Rotator : MonoBehaviour
{
    [SerializeField] private Vector2 idleRotation;
    [FormerlySerializedAs("mask")] [SerializeField, HideInInspector] internal int mask = 1;

    private float defRotationY;

    [FormerlySerializedAs("states")] [SerializeField, HideInInspector] internal string[] states;
    [SerializeField] private bool randomizeAnimation;

    private RunnerComponent runner;
    private Animator animator;
    private LevelObject levelObject;
    /// <summary>
    /// Set on entering a listed state and cleared after one idle turn, so the idle facing is
    /// applied only once per such state.
    /// </summary>
    private bool isLookingAtCam;

    private void Awake()
    {
        SceneSingleton<EventManager>.Instance
            .AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    private void OnLevelObjectEvent(LevelObjectEvent obj)
    {
        if(obj.EventSubtype == LevelObjectEventType.EnterState 
           && obj.Target == levelObject)
        {
            isLookingAtCam = states.Contains(levelObject.CurrentState.AnimatorStateName);
        }
    }

    private void Update()
    {
        if (runner)
        {
            // The 0.01 squared magnitude means a next point shorter than 0.1 counts as stopped.
            if (runner.NextPoint != null && runner.NextPoint.Value.sqrMagnitude > 0.01f)
            {
                // Yaw only: SpeedX and SpeedY map to x and z, with y kept at 0.
                transform.rotation = Quaternion.LookRotation(new Vector3(runner.SpeedX, 0, runner.SpeedY), Vector3.up);
            }
            else if(isLookingAtCam)
            {
                LookAtCamera();
                isLookingAtCam = false;
            }
        }
    }

    private void LookAtCamera()
    {
        transform.rotation = Quaternion.LookRotation(new Vector3(idleRotation.x, 0, idleRotation.y), Vector3.up);
        if (randomizeAnimation)
        {
            // A random start between 0 and 0.7 of the clip keeps identical idle units from playing
            // in lockstep.
            animator.ForceStateNormalizedTime(UnityEngine.Random.Range(0f, 0.7f));
        }
    }

    public void SetRunner(RunnerComponent runner)
    {
        this.runner = runner;
    }

    public void SetLevelObject(LevelObject levelObject)
    {
        this.levelObject = levelObject;

        if (randomizeAnimation)
        {
            if (states.Contains(levelObject.CurrentState.AnimatorStateName))
            {
                // RenderedUnit calls this right after spawning, which can be before Start has
                // cached the animator, so it is fetched here.
                animator = GetComponent<Animator>();
                animator.ForceStateNormalizedTime(UnityEngine.Random.Range(0f,0.8f));
                LookAtCamera();
            }
        }
        

        levelObject.CurrentStateName = levelObject.CurrentStateName;
    }
    
    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
