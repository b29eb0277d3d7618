/*
 * While its own level object is in the "Fire" state, catches eligible BeholderTarget objects that
 * come within radius. Reaching Fire on StateReady takes a snapshot of targets, and a coroutine
 * checks their distances every fixed step until the state changes.
 */
using System;
using System.Collections;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Utils.Singleton;
using UnityEngine;

public class Beholder : MonoBehaviour
{
	[Range(1, 10)]
	[SerializeField]
	private float radius;

	private LevelObject levelObject;

	private BeholderTarget[] targets;

	private void Start()
	{
		levelObject = GetComponent<LevelObject>();
		SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
		targets = new BeholderTarget[0];
	}

	private void OnDestroy()
	{
		SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
	}

	private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
	{
		if (levelObjectEvent.Target.GetInstanceID() != levelObject.GetInstanceID())
		{
			return;
		}
		
		if (levelObjectEvent.EventSubtype != LevelObjectEventType.StateReady)
		{
			return;
		}
		
		switch (levelObject.CurrentStateName)
		{
			case "Fire":
				FindTargets();
				StartCoroutine(Fire());
				break;
		}
	}

	private IEnumerator Fire()
	{
		while (levelObject.CurrentStateName == "Fire")
		{		
			// Eligibility is decided once in FindTargets, so a target that later leaves its listed
			// states is still checked; destroyed targets compare equal to null and are skipped.
			foreach (BeholderTarget beholderTarget in targets)
			{
				if (beholderTarget == null)
				{
					continue;
				}
				// Vector2.Distance drops z, so the check is made in the XY plane; the gizmo draws
				// the same radius in the scene view.
				if (Vector2.Distance(transform.position, beholderTarget.transform.position) <= radius)
				{
					beholderTarget.Catch();
				}
			}
			yield return new WaitForFixedUpdate();
		}
	}

	private void FindTargets()
    {
		targets = FindObjectsOfType<BeholderTarget>()
			.Where(go => go.IsTarget()).ToArray();
    }

    private void Update()
	{

	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(transform.position, radius);

	}

}
