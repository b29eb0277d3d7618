/*
 * Shows a tutorial panel when one of the level's tutorial conditions completes, with arrows
 * pointing at level objects or fixed UI spots, and hides it once the player has dealt with every
 * pointed-at object, a close trigger fires, or HideTutorial is called. Init subscribes to
 * level-condition, level-object, task-queue and trigger events, copies the level config's tutorial
 * list and starts each tutorial listening; OnDestroy undoes the same steps. ShowTutorial fills
 * _arrowsByObjects, and the event handlers remove entries from it and call HideTutorial when it
 * empties. Show and Hide are announced as TutorialEvents carrying the tutorial's index in
 * _tutorials.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Level.Bonuses;
using Profile;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.State;
using Belmera.Game.TaskManagement;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using TMPro;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Level.Tutorial
{
	public class TutorialUI : SceneSingleton<TutorialUI>
	{
		[SerializeField]
		private RectTransform _window;
		[SerializeField]
		private List<UnityEngine.UI.Image> _images;
		[SerializeField]
		private List<TextMeshProUGUI> _speakerTitles;
		[SerializeField]
		private List<TextMeshProUGUI> _texts;
		[SerializeField]
		private RectTransform[] _arrows;
		[SerializeField]
		private GameObject _arrowResources;
		[SerializeField]
		private GameObject _arrowGoals;
		[SerializeField]
		private GameObject _arrowTimer;

		[SerializeField]
		private GameObject _arrowBonus1;
		[SerializeField] 
		private GameObject _arrowBonus2;
		[SerializeField] 
		private GameObject _arrowBonus3;
		[SerializeField]
		private GameObject _closeButton;
		[SerializeField]
		private AudioData _sound;

		/// <summary>
		/// Tutorial currently on screen, or null when none is; HideTutorial does nothing while it
		/// is null.
		/// </summary>
		private Tutorial? _currentTutorial;
		private List<LevelObject>? _levelObjects;
		/// <summary>
		/// Copied from the shown tutorial and reset to null by HideContent; a non-empty array hides
		/// the close button and makes "Gizborn"-tagged object events remove arrows.
		/// </summary>
		public Task[]? RestrictedTasks => _restrictedTasks;
		private Task[]? _restrictedTasks;
		
		/// <summary>
		/// Each tutorial is added before the profile check in ShowTutorial, so a tutorial is
		/// offered at most once, even if the profile suppressed it.
		/// </summary>
		private List<Tutorial> _showedTutorials;
		/// <summary>
		/// Maps each object an arrow points at to its index in _arrows; removing the last entry
		/// hides the tutorial.
		/// </summary>
		private Dictionary<LevelObject, int> _arrowsByObjects;
		
		/// <summary>
		/// Handler of the shown tutorial's CloseTrigger; it is stopped and nulled before a new
		/// tutorial is shown and on hide.
		/// </summary>
		private ITriggerHandler? _triggerHandler;
		private List<Belmera.Game.Level.LevelCondition> _tutorials;
		public bool IsOn;

		/// <summary>
		/// HideContent runs first so the UI starts hidden. IsOn is true for any positive "tutorial"
		/// resource count. The cast in the loop requires every config entry to be a Tutorial,
		/// otherwise it throws InvalidCastException.
		/// </summary>
		protected override void Init()
		{
			_showedTutorials = new List<Tutorial>();
			_levelObjects = new List<LevelObject>();
			_arrowsByObjects = new Dictionary<LevelObject, int>();
			
			HideContent();
			EventManager.Instance.AddEventListener<Belmera.Game.Level.LevelConditionEvent>(OnLevelConditionEvent);
			EventManager.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
			EventManager.Instance.AddEventListener<TaskInQueueEvent>(OnTaskManagerEvent);
			EventManager.Instance.AddEventListener<TriggerHandlerEvent>(OnTriggerEvent);
			
			Options.TutorialChangeHandler += OnTutorialChange;
			_tutorials = Belmera.Game.Level.Level.Instance.LevelConfig.Tutorials.ToList();
			
			IsOn = ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetPersistentResourceCount("tutorial") > float.Epsilon;
			foreach (var tutorial in _tutorials)
			{
				((Tutorial)tutorial).StartListen();
			}
		}

		/// <summary>
		/// Mirrors the options toggle into IsOn and the GameObject's active state.
		/// </summary>
		private void OnTutorialChange(bool isOn)
		{
			IsOn = isOn;
			if (!isOn )
				gameObject.SetActive(false);
			else
				gameObject.SetActive(true);
		}

		/// <summary>
		/// A finished task whose target object has an arrow hides that arrow; with arrows on two
		/// objects, the first finished task leaves one entry and the second empties the map and
		/// hides the tutorial.
		/// </summary>
		private void OnTaskManagerEvent(TaskInQueueEvent taskInQueueEvent)
		{
			if (taskInQueueEvent.EventSubtype != TaskManagerEventType.Finished || _arrowsByObjects.Count == 0)
				return;

			if (!_arrowsByObjects.ContainsKey(taskInQueueEvent.Target.Target))
				return;

			_arrows[_arrowsByObjects[taskInQueueEvent.Target.Target]].gameObject.SetActive(false);
			
			_arrowsByObjects.Remove(taskInQueueEvent.Target.Target);

			if (_arrowsByObjects.Count > 0)
			{
				return;
			}

			HideTutorial();
		}

		private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
		{
			// While tasks are restricted, any event other than StateFinished on a "Gizborn"-tagged
			// object removes its arrow. When that empties the map, the click check below then sees
			// a count of zero and returns.
			if (levelObjectEvent.Target.TagCollection.Contains("Gizborn".Yield()) &&
			    levelObjectEvent.EventSubtype != LevelObjectEventType.StateFinished &&
			    ((_restrictedTasks?.Length ?? 0) != 0))
			{
				if (!_arrowsByObjects.ContainsKey(levelObjectEvent.Target))
					return;

				_arrows[_arrowsByObjects[levelObjectEvent.Target]].gameObject.SetActive(false);

				_arrowsByObjects.Remove(levelObjectEvent.Target);
				if (_arrowsByObjects.Count > 0)
				{
					return;
				}

				HideTutorial();
			}
			
			// Otherwise only a click on a pointed-at object removes its arrow.
			if (levelObjectEvent.EventSubtype != LevelObjectEventType.Clicked ||
			    _arrowsByObjects.Count == 0)
				return;

			if (!_arrowsByObjects.ContainsKey(levelObjectEvent.Target))
				return;
	
			_arrows[_arrowsByObjects[levelObjectEvent.Target]].gameObject.SetActive(false);
			
			_arrowsByObjects.Remove(levelObjectEvent.Target);

			if (_arrowsByObjects.Count > 0)
			{
				return;
			}
			
			HideTutorial();
		}

		/// <summary>
		/// Shows the event's own tutorial if its remaining count is zero and it was not shown
		/// before.
		/// </summary>
		private void OnLevelConditionEvent(Belmera.Game.Level.LevelConditionEvent levelConditionEvent)
		{
			foreach (var tutorial in this._tutorials)
			{
				if (levelConditionEvent.Target == tutorial &&
					!_showedTutorials.Contains((Tutorial)tutorial) && levelConditionEvent.Target.RemainingCount == 0)
				{
					ShowTutorial((Tutorial)tutorial);
					
					return;
				}
			}
		}

		/// <summary>
		/// Order: clear the UI, stop the close trigger, clear _currentTutorial, then look up its
		/// index for the Hide event and let the level take mouse input again.
		/// </summary>
		public void HideTutorial()
		{
			if (_currentTutorial is null)
				return;
			
			HideContent(true);
			if (_triggerHandler != null)
			{
				_triggerHandler.Stop();
				_triggerHandler = null;
			}
			var tutorial = _currentTutorial;
			_currentTutorial = null;
			var index = -1;
			foreach (var tut in this._tutorials)
			{
				index ++;
				if (tut == tutorial)
				{
					Debug.LogWarning($"Tutorial HIDE indx: {index}");

					break;
				}
			}
	
			EventManager.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Hide, index));
			
			if (SceneSingleton<Belmera.Game.Level.Level>.Instance != null)
			{
				SceneSingleton<Belmera.Game.Level.Level>.Instance.IgnoreMouse = false;
			}
		}

		/// <summary>
		/// Arrow rotations are reset because the Ability1 case turns arrow 0 by 180 degrees.
		/// </summary>
		private void HideContent(bool dispatchEvent = false)
		{
			_restrictedTasks = null;
			_window.gameObject.SetActive(false);
			
			foreach (var image in _arrows)
			{
				image.transform.eulerAngles = Vector3.zero;
				image.gameObject.SetActive(false);
			}
			
			_arrowResources.SetActive(false);
			_arrowTimer.SetActive(false);
			_arrowGoals.SetActive(false);

			_arrowBonus1.SetActive(false);
			_arrowBonus2.SetActive(false);
			_arrowBonus3.SetActive(false);

			isActive = false;
		}

		/// <summary>
		/// True from the end of ShowTutorial until the next HideContent; tells ShowTutorial to tear
		/// down the previous tutorial first.
		/// </summary>
		private bool isActive = false;

		private void ShowTutorial(Tutorial tutorial)
		{
			if (Belmera.Game.Level.Level.Instance == null)
			{
				return;
			}

			// A new tutorial replacing one on screen sends a Hide event for the old index before
			// the old UI and trigger are cleared.
			if (isActive)
			{
				EventManager.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Hide, _tutorials.IndexOf(_currentTutorial)));
				HideContent();
				if (_triggerHandler != null)
				{
					_triggerHandler.Stop();
					_triggerHandler = null;
				}
			}
			
			Tooltip.Instance.Hide();
			_arrowsByObjects.Clear();
			
			_showedTutorials.Add(tutorial);

			// Below epsilon means tutorials are off in the profile: the tutorial stays marked as
			// shown but nothing is displayed.
			if (ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetPersistentResourceCount("tutorial") < float.Epsilon)
				return;
			_currentTutorial = tutorial;
			_window.gameObject.SetActive(true);
			AudioManager.Instance.PlaySound(null, _sound);
			
			_restrictedTasks = _currentTutorial.RestrictedTasks;
			// The close button shows only without restricted tasks; a close trigger hides it in
			// any case, so that tutorial closes through OnTriggerEvent.
			_closeButton.gameObject.SetActive(_restrictedTasks == null || _restrictedTasks.Length == 0);

			if (tutorial.CloseTrigger != null)
			{
				_closeButton.gameObject.SetActive(false);
				_triggerHandler = tutorial.CloseTrigger.GetHandler();
				_triggerHandler.Start();
			}
			
			// Tag branches are tested in order and the first match wins, so a tutorial tagged both
			// "TutorialFire" and "Goals" takes only the fire branch.
			if (tutorial.TagCollection.Contains("TutorialFire".Yield()) )
			{
				// Collects objects in state "Fire" with at least one task; a null Tasks makes the
				// comparison false. Object i gets arrow i, so _arrows must hold at least as many
				// entries as there are such objects.
				_levelObjects.Clear();
				foreach (LevelObject levelObject in Belmera.Game.Level.Level.Instance.LevelObjects)
				{
					if (levelObject.CurrentStateName=="Fire")
					{
						if (levelObject.CurrentState.Tasks?.Count > 0)
						{
							_levelObjects.Add(levelObject);
						}
						
					}
				}

				if (_levelObjects.Count > 0)
				{
					for (int i = 0; i < _levelObjects.Count; i++)
					{
						RectTransform arrow = _arrows[i];

						try
						{
							// Screen point half a unit above the object's position, e.g. an object
							// at (3, 0, 5) projects (3, 0.5, 5).
							arrow.position = Camera.main.WorldToScreenPoint(_levelObjects[i].transform.position + Vector3.up / 2);
						}
						catch (Exception e)
						{
							arrow.position = Camera.main.WorldToScreenPoint(_levelObjects[i].transform.position + Vector3.up / 2);
						}

						arrow.gameObject.SetActive(true);
						
						_arrowsByObjects.Add(_levelObjects[i], i);
					}
				}
			}
			else if(tutorial.TagCollection.Contains("Ability1".Yield()))
			{
				// Arrow 0 is placed 100 units below the "Quick" bonus button and flipped; without
				// such a button it stays at (0, -100). It is not added to _arrowsByObjects, so
				// only the close button or trigger hides it.
				var buttons = FindObjectsOfType<BonusButton>();
				var fireButtonPos = Vector3.zero;
				foreach (var button in buttons)
				{
					if (button.name == "Quick")
					{
						fireButtonPos = button.gameObject.transform.position;
						break;
					}
				}
				
				var arrow = _arrows[0];

				arrow.position = fireButtonPos - new Vector3(0, 100);
				arrow.eulerAngles = new Vector3(0, 0, 180);
				arrow.gameObject.SetActive(true);
			}
			else if(tutorial.TagCollection.Contains("ResourcePanel".Yield()))
			{
				var fireButton = FindObjectOfType<LevelGoalsContainer>();
				Vector3 goal = Vector3.zero;
				Vector3 fireButtonPos = fireButton.gameObject.transform.position;
				
				// Fixed UI arrows in this and the following tag branches are never added to
				// _arrowsByObjects.
				_arrowResources.SetActive(true);
			}
			else if(tutorial.TagCollection.Contains("Goals".Yield()))
			{
				var fireButton = FindObjectOfType<LevelGoalsContainer>();
				Vector3 goal = Vector3.zero;
				Vector3 fireButtonPos = fireButton.gameObject.transform.position;
				
				_arrowGoals.SetActive(true);
			}
			else if(tutorial.TagCollection.Contains("Timer".Yield()))
			{
				var fireButton = FindObjectOfType<LevelGoalsContainer>();
				Vector3 goal = Vector3.zero;
				Vector3 fireButtonPos = fireButton.gameObject.transform.position;
				
				_arrowTimer.SetActive(true);
			}
			else if(tutorial.TagCollection.Contains("Bonus1".Yield()))
			{
				_arrowBonus1.SetActive(true);
			}
			else if(tutorial.TagCollection.Contains("Bonus2".Yield()))
			{
				_arrowBonus2.SetActive(true);
			}
			else if(tutorial.TagCollection.Contains("Bonus3".Yield()))
			{
				_arrowBonus3.SetActive(true);
			}
			else
			{
				// Default case: fills _levelObjects with objects matching the tutorial's tags and
				// points one arrow at each, as in the fire case.
				Belmera.Game.Level.Level.Instance.GetLevelObjectsByTags(tutorial.TagCollection, ref _levelObjects);

				if (_levelObjects.Count > 0)
				{
					for (int i = 0; i < _levelObjects.Count; i++)
					{
						RectTransform arrow = _arrows[i];

						try
						{
							arrow.position = Camera.main.WorldToScreenPoint(_levelObjects[i].transform.position +
						                                                 Vector3.up / 2);
						}
						catch (Exception e)
						{
							arrow.position = Camera.main.WorldToScreenPoint(_levelObjects[i].transform.position +
						                                                 Vector3.up / 2);
						}
						
						arrow.gameObject.SetActive(true);
						
						_arrowsByObjects.Add(_levelObjects[i], i);

						
						// For the tutorial at index 4 in scene "Level 9", an arrow in the left
						// third of the screen (below 640 at width 1920) moves the panel to
						// Position.Right, before the panel is chosen below.
						if (_tutorials.IndexOf(tutorial) == 4)
						{
							if (SceneManager.GetActiveScene().name == "Level 9")
							{
								if (arrow.transform.position.x < Screen.width / 3f)
								{
									tutorial.Position = Position.Right;
								}
							}
						}
					}
				}
			}
			
			
			// _images, _speakerTitles and _texts are parallel lists indexed by the Position value;
			// only that panel is shown and filled with localized texts.
			for (int i = 0; i < _images.Count; i++)
			{
				var image = _images[i];
				if (i == (int) tutorial.Position)
				{
					image.gameObject.SetActive(true);

					if (tutorial.Image != null)
					{
						image.sprite = tutorial.Image;
					}

					_speakerTitles[i].text = LocalizationManager.Instance.GetString(tutorial.SpeakerText);
					_texts[i].text = LocalizationManager.Instance.GetString(tutorial.Text);
				}
				else
				{
					image.gameObject.SetActive(false);
				}
			}
			var index = -1;
			foreach (var tut in this._tutorials)
			{
				index ++;
				if (tut == tutorial)
				{
					Debug.LogError($"Tutorial show indx: {index}");
					break;
				}
			}
			EventManager.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Show, index));
			
			// Set last, after the Show event.
			isActive = true;
		}
		
		/// <summary>
		/// Only an Activated event from this tutorial's own close-trigger handler closes it.
		/// </summary>
		private void OnTriggerEvent(TriggerHandlerEvent triggerHandlerEvent)
		{
			if (_triggerHandler == null)
				return;

			if (_triggerHandler != triggerHandlerEvent.Target)
				return;

			if (triggerHandlerEvent.EventSubtype != TriggerHandlerEventType.Activated)
				return;
			
			HideTutorial();
		}

		/// <summary>
		/// Runs only in the config named "Level 5" and cancels the current task of each
		/// WorkComponent in the scene.
		/// </summary>
		private void ResetAllTasks()
		{
			if (Belmera.Game.Level.Level.Instance.LevelConfig.name != "Level 5")
				return;
			
			var works = FindObjectsOfType<WorkComponent>();
			foreach (var work in works)
			{
				TaskManager.Instance.CancelTask(work.CurrentTask);
			}
		}
		
		/// <summary>
		/// Undoes Init; the null-conditional calls skip removal when EventManager.Instance is null.
		/// </summary>
		private void OnDestroy()
		{
			EventManager.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
			EventManager.Instance?.RemoveEventListener<Belmera.Game.Level.LevelConditionEvent>(OnLevelConditionEvent);
			EventManager.Instance?.RemoveEventListener<TriggerHandlerEvent>(OnTriggerEvent);
			EventManager.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskManagerEvent);
			Options.TutorialChangeHandler -= OnTutorialChange;
			foreach (var tutorial in this._tutorials)
			{
				((Tutorial)tutorial).StopListen();
			}
		}
	}
	
	/// <summary>
	/// Event with a subtype and a GameObject target.
	/// </summary>
	public class TutorialUpgradeSawmillAvailableEvent : BaseEvent<TutorialUpgradeSawmillAvailableEventType, GameObject>
	{
		public TutorialUpgradeSawmillAvailableEvent(TutorialUpgradeSawmillAvailableEventType subtype, GameObject target)
		{
			Target       = target;
			EventSubtype = subtype;
		}
	}

	[CreateAssetMenu(
		menuName = "LostArtifacts/Triggers/TutorialUpgradeSawmillAvailable", fileName = "TutorialUpgradeSawmillAvailableTrigger")]
	public class TutorialUpgradeSawmillAvailableTrigger
		: Trigger<TutorialUpgradeSawmillAvailableEvent, TutorialUpgradeSawmillAvailableEventType, GameObject>
	{
		/// <summary>
		/// Returns true for every event of this type, so none is filtered out.
		/// </summary>
		public override bool EventFitsConditions(
			TutorialUpgradeSawmillAvailableEvent                                                                           triggerEvent,
			TriggerHandler<TutorialUpgradeSawmillAvailableEvent, TutorialUpgradeSawmillAvailableEventType, GameObject> triggerHandler)
		{
			return true;
		}
	}
}
