/*
 * Makes a level object catchable by a Beholder and handles the result. IsTarget decides
 * eligibility from the current state. Catch either blocks the hit with a shield, or moves the
 * object into its caught state, cancels the work its worker is doing and slows it down. DoStone
 * replaces the object with a stone prefab. Shield state comes from bonus events and from a
 * persistent profile resource read in Start.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Utils.Singleton;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.TaskManagement;
using UnityEngine;

public class BeholderTarget : MonoBehaviour
{
	public static System.Action TargetCaugthHandler;

	[Header("Герой не должен подвергаться обстрелу")]
	[SerializeField]
	private bool isNotTarget;

	private bool isWorker;

	[SerializeField]
	private List<string> states;

	[SerializeField]
	private string catchedState = "Caught";

	[SerializeField]
	private Bonus shieldBonus;

	[SerializeField]
	private CircleCollider2D circleCollider;

	[SerializeField]
	private int LUCKY_CHANCE = 10;

	[SerializeField]
	private GameObject stonePrefab;
	
	private const string LUCKY_SHIELD = "LuckyShield";
	
	private LevelObject levelObject;
	
	private bool isLuckyShield;
	private bool isShield;

	private void OnEnable()
	{
		levelObject = GetComponent<LevelObject>();
		if (GetComponent<RunnerComponent>())
		{
			isWorker = true;
		}
		SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
		SceneSingleton<EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
	}

	private void Start()
	{
		// The lucky shield is on only when the profile's count for that resource is exactly 1.
		isLuckyShield = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<Profile.LostArtifactsPlayerProfile>()
			.GetPersistentResourceCount(LUCKY_SHIELD) == 1;
	}

	private void OnLevelObjectEvent(LevelObjectEvent obj)
	{

	}

	

	public void DoStone()
	{
		circleCollider.enabled = false;
		TargetCaugthHandler?.Invoke();
		Instantiate(stonePrefab, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}

	public bool IsTarget()
	{
		return states.Contains(levelObject.CurrentStateName) && !isNotTarget;
	}

	public bool IsWorker()
	{
		return isWorker;
	}

	private void OnBonusEvent(BonusEvent bonusEvent)
	{
		if (bonusEvent.Target != shieldBonus)
		{
			return;
		}

		// Any other event subtype for the same bonus turns the shield off.
		isShield = bonusEvent.EventSubtype == BonusEventType.BonusApplied;
	}

	public void Catch()
	{
		// && binds tighter than ||, so an active shield always blocks. The lucky shield blocks
		// when Random.Range(0, 100), which yields 0 to 99, is below LUCKY_CHANCE; with 10 that is
		// 10 chances in 100.
		if (isShield || isLuckyShield && Random.Range(0, 100) < LUCKY_CHANCE)
		{
			Debug.LogError("SHIELD!");
			return;
		}

		levelObject.CurrentStateName = catchedState;
		
		var workerComponent = gameObject.GetComponent<WorkerComponent>();
		if (workerComponent != null)
		{
			if (levelObject)
			{
				TaskInQueue taskInQueue = workerComponent.CurrentTask;
				
				foreach (WorkComponent workComponent in FindObjectsOfType<WorkComponent>())
				{
					// Cancels each work whose current task is the worker's task or whose worker
					// list includes this worker.
					if (workComponent.CurrentTask == taskInQueue || workComponent.CurrentTask != null && workComponent.CurrentTask.Workers.Contains(workerComponent))
					{
						SceneSingleton<TaskManager>.Instance.CancelTask(workComponent.CurrentTask);
					}
				}
			}
		}
		// Requires a NavGraphAgent on the same object.
		GetComponent<NavGraphAgent>().Speed = .009f;
	}

	private void OnDestroy()
	{
		SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
		SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
	}
}
