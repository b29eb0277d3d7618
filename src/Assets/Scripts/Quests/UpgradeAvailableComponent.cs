/*
 * Shows an upgrade hint over a level object. The arrow turns yellow, and the circle lights, when a
 * path leads there from the Main Base and the first task of the current state is available;
 * otherwise the arrow is gray and the circle is off. Start hides both and runs Init now or once
 * the level starts. Init skips hard mode and restricted upgrade tasks; otherwise it evaluates the
 * hint and subscribes. Resource changes, state changes of this object and task-queue events each
 * re-run UpdateState, the last one deferred by a frame.
 */
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpgradeAvailableComponent : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer circleSpriteRenderer;

	[SerializeField]
	private Sprite grayIcon;

	[SerializeField]
	private Sprite yellowIcon;

	[SerializeField]
	private SpriteRenderer arrowSpriteRenderer;

	[SerializeField]
	private Belmera.Game.TaskManagement.Task upgradeTask;

	private Belmera.Game.LevelObject.LevelObject levelObject;

	private Belmera.Game.TaskManagement.Task task;

	private int gameMode;

	private bool isInited;

	private void Start()
	{
		circleSpriteRenderer.enabled = false;
		arrowSpriteRenderer.enabled = false;
		levelObject = GetComponent<Belmera.Game.LevelObject.LevelObject>();
		if (SceneSingleton<Belmera.Game.Level.Level>.Instance.Started)
		{
			Init();
		}
		else
		{
			SceneSingleton<EventManager>.Instance.AddEventListener<LevelEvent>(OnLevelEvent);
		}
	}

	private void OnTaskEvent(TaskInQueueEvent obj)
	{
		// Cancels any pending deferred update, so several queue events in one frame lead to a
		// single UpdateState on the next frame.
		StopAllCoroutines();
		try
		{
			StartCoroutine(UpdateStateNextFrame());
		}
		catch
		{
			Debug.LogError("Can not start coroutine UpdateSateNextFrame " + gameObject.name);
		}
	}

	IEnumerator UpdateStateNextFrame()
	{
		yield return null;
		UpdateState();
	}

	private void Init()
	{
		gameMode = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GameMode;
		// In hard mode no hint is shown and no listeners are added; the arrow stays off from
		// Start.
		if (gameMode == GameMode.HARD)
		{
			circleSpriteRenderer.enabled = false;
			return;
		}
		UpdateState();
		// When upgradeTask is restricted on this level, both renderers stay off and the component
		// disables itself instead of subscribing.
		if (SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.RestrictedTasks.Contains(upgradeTask))
		{
			circleSpriteRenderer.enabled = false;
			arrowSpriteRenderer.enabled = false;
			enabled = false;
		}
		else
		{
			SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResourceValueEvent);
			SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
			SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
			// Stops a later LevelStartedEvent from adding the listeners a second time.
			isInited = true;
		}
	}

	private void OnLevelEvent(LevelEvent levelEvent)
	{
		if (levelEvent.EventSubtype == LevelEventType.LevelStartedEvent && !isInited)
		{
			Init();
		}
	}

	private void UpdateState()
	{
		// An object with no current state, or no tasks in it, shows nothing.
		if (levelObject != null && levelObject.CurrentState != null && levelObject.CurrentState.Tasks.Count > 0)
		{
			GameObject mainBase = GameObject.FindGameObjectWithTag("Main Base");
			Belmera.Game.LevelObject.Components.Work.WorkComponent workComponent = levelObject.GetComponent<Belmera.Game.LevelObject.Components.Work.WorkComponent>();
			if (mainBase == null)
			{
				// Without a Main Base, both renderers keep the state they already had.
				return;
			}
			NavGraphPoint basePoint = mainBase.GetComponent<NavGraphPoint>();
			try
			{
				// The arrow is enabled before the checks. If one of them throws, for example when
				// the object has no WorkComponent, the arrow stays on with its previous sprite and
				// the error is logged.
				arrowSpriteRenderer.enabled = true;
				// A non-null first item from the nearest-free-waypoint lookup, starting at the
				// base's edges, counts as reachable.
				if (workComponent.GetNearestFreeWaypointWithDistance(basePoint.AffectedEdges, checkTarget: false).Item1 != null)
				{
					task = levelObject.CurrentState.Tasks[0];
					if (task.IsTaskAvailable(levelObject))
					{
						circleSpriteRenderer.enabled = true;
						arrowSpriteRenderer.sprite = yellowIcon;
					}
					else
					{
						circleSpriteRenderer.enabled = false;
						arrowSpriteRenderer.sprite = grayIcon;
					}
				}
				else
				{
					circleSpriteRenderer.enabled = false;
					arrowSpriteRenderer.sprite = grayIcon;
				}
			}
			catch
			{
				Debug.LogError("Error in CheckTaskAvailable " + gameObject.name, gameObject);
			}
		}
		else
		{
			circleSpriteRenderer.enabled = false;
			arrowSpriteRenderer.enabled = false;
		}
	}

	private void OnLevelObjectEvent(LevelObjectEvent obj)
	{
		if (obj.Target.GetInstanceID() != levelObject.GetInstanceID())
		{
			return;
		}
		// Only state changes of this object trigger a refresh.
		if (obj.EventSubtype != LevelObjectEventType.StateChanged)
		{
			return;
		}
		UpdateState();
	}

	private void OnResourceValueEvent(ResourceValueEvent obj)
	{
		UpdateState();
	}

	private void OnDestroy()
	{
		SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceValueEvent);
		SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelEvent>(OnLevelEvent);
		SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
		SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
	}
}
