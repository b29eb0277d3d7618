/*
 * Shows one shared tooltip panel that either displays localized text or builds a task's
 * description, costs and rewards as TextMeshPro rich text with sprite and color tags. During a
 * started level, hovering a level object shows its single task, other mouse events except clicks
 * hide the panel, and closing the level hides it too. Each Show path stops the pending hide
 * coroutine before it may start its own, and Hide does nothing while a timed hide is pending.
 * Placement next to level objects waits until the end of the frame, so the panel can be clamped
 * inside its parent overlay after its layout reflects the new text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Tooltip;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Level
{
    public class Tooltip : SceneSingleton<Tooltip>
    {
        /// <summary>
        /// Hex values written into rich-text color tags: green for rewards, normal for affordable
        /// costs, red for unmet costs and missing workers.
        /// </summary>
        public const string GREEN_COLOR = "228F22";
        public const string NORMAL_COLOR = "62370E";
        public const string RED_COLOR = "CC392A";
        public const string QUESTION_MARK = "Question";

        private TextMeshProUGUI _text;
        private Image _image;
        private Sprite[] _sprites;
        /// <summary>
        /// Tasks whose rewards appear as ??? in the task tooltip instead of being listed.
        /// </summary>
        [SerializeField] private List<Task> _chestTasks;

        /// <summary>
        /// Non-null while a DelayedHide timer runs; Hide checks it to decide whether to act.
        /// </summary>
        private Coroutine _hideCoroutine;

        /// <summary>
        /// Target of the last task tooltip, cleared by Hide.
        /// </summary>
        private LevelObject _levelObject;
        private Task _task;
        private Transform _targetTransform;
        /// <summary>
        /// Set in Init; on bonus levels, worker sprite names get a B suffix.
        /// </summary>
        private bool isBonus;

        protected override void Init()
        {
            // Starts hidden; the true argument below lets GetComponentInChildren find the text
            // even though the panel is now inactive.
            gameObject.SetActive(false);
            _text = GetComponentInChildren<TextMeshProUGUI>(true);
            _image = GetComponent<Image>();
            
            SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResourceValueEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelEvent>(OnLevelEvent);

            if (Belmera.Game.Level.Level.Instance)
            {
                // Read only when a Level instance exists; otherwise isBonus stays false.
                isBonus = (Belmera.Game.Level.Level.Instance.LevelConfig as LostArtifactsLevelConfig).IsBonus;
            }

        }

        private void OnLevelEvent(LevelEvent levelEvent)
        {
            if (levelEvent.EventSubtype == LevelEventType.LevelClosed)
            {
                Hide();
            }
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceValueEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelEvent>(OnLevelEvent);
        }
        /// <summary>
        /// Returns the first space-separated token that starts with a digit, parsed as an int, or 0
        /// if there is none; e.g. "Forest 12" gives 12.
        /// </summary>
        public int GetSceneNumber(string lvlName)
        {
            string[] nameSpl = lvlName.Split(' ');

            foreach (string item in nameSpl)
            {
                if (Char.IsDigit(item[0]))
                {
                    return Int32.Parse(item);
                }
            }

            return 0;
        }
        /// <summary>
        /// Shows a localized string one unit above obj's position, with no camera projection, and
        /// hides it after 10 seconds.
        /// </summary>
        public void Show(string localizationKey, GameObject obj)
        {
            if (_hideCoroutine != null)
            {
                StopCoroutine(_hideCoroutine);
                _hideCoroutine = null;
            }

            _text.text = SceneSingleton<LocalizationManager>.Instance.GetString(localizationKey);

            string[] separatingStrings = { "\n" };
            int countLines = _text.text.Split(separatingStrings, System.StringSplitOptions.RemoveEmptyEntries).Length;
            gameObject.transform.position = obj.transform.position + Vector3.up;

            gameObject.SetActive(true);
            _hideCoroutine = StartCoroutine(DelayedHide(10f));
        }
        /// <summary>
        /// Works like the key overload, but localizes the achievement's enum name and hides after 1
        /// second.
        /// </summary>
        public void Show(Achievements achievement, GameObject obj)
        {
            if (_hideCoroutine != null)
            {
                StopCoroutine(_hideCoroutine);
                _hideCoroutine = null;
            }

            _text.text = SceneSingleton<LocalizationManager>.Instance.GetString(achievement.ToString());

            string[] separatingStrings = { "\n" };
            int countLines = _text.text.Split(separatingStrings, System.StringSplitOptions.RemoveEmptyEntries).Length;
            gameObject.transform.position = obj.transform.position + Vector3.up;

            gameObject.SetActive(true);
            _hideCoroutine = StartCoroutine(DelayedHide(1f));
        }

        public void Show(string description,string lvlName, GameObject obj)
        {
            if (_hideCoroutine != null)
            {
                StopCoroutine(_hideCoroutine);
                _hideCoroutine = null;
            }

            // Appends the scene number taken from lvlName; e.g. "Level 3" adds " 3" after the
            // localized text.
            _text.text = SceneSingleton<LocalizationManager>.Instance.GetString(description) + " " + GetSceneNumber(lvlName);

            string[] separatingStrings = { "\n" };
            int countLines = _text.text.Split(separatingStrings, System.StringSplitOptions.RemoveEmptyEntries).Length;
            gameObject.transform.position = obj.transform.position + Vector3.up;

            gameObject.SetActive(true);
            _hideCoroutine = StartCoroutine(DelayedHide(10f));
        }

        /// <summary>
        /// Places the panel at the mouse pointer's screen position, 5 units higher, and hides it
        /// after 1 second.
        /// </summary>
        public void Show(string description)
        {
            if (_hideCoroutine != null)
            {
                StopCoroutine(_hideCoroutine);
                _hideCoroutine = null;
            }
            
            _text.text = SceneSingleton<LocalizationManager>.Instance.GetString(description);

            string[] separatingStrings = { "\n" };
            int countLines = _text.text.Split(separatingStrings, System.StringSplitOptions.RemoveEmptyEntries).Length;
            gameObject.transform.position = Input.mousePosition + Vector3.up * 5;

            gameObject.SetActive(true);
            _hideCoroutine = StartCoroutine(DelayedHide(1f));
        }

        /// <summary>
        /// Handles hover only for states with exactly one task: an unrestricted task gets the full
        /// cost tooltip, a restricted one gets only the TooltipComponent's localized text, and any
        /// other state shows nothing.
        /// </summary>
        private void Show(LevelObject levelObject)
        {
            if (levelObject.CurrentState == null)
            {
                return;
            }
            if (levelObject.CurrentState.Tasks != null &&
                levelObject.CurrentState.Tasks.Count == 1 &&
                !Belmera.Game.Level.Level.Instance.LevelConfig.RestrictedTasks.Contains(levelObject.CurrentState.Tasks[0]))
            {
                Show(levelObject, levelObject.CurrentState.Tasks[0]);
            }
            else if (levelObject.CurrentState.Tasks != null &&
                     levelObject.CurrentState.Tasks.Count == 1)
            {
                TooltipComponent tooltipComponent = levelObject.GetComponent<TooltipComponent>();
                string tooltipString = "";
                tooltipString += tooltipComponent == null || tooltipComponent.GetCurrentState() == null
                    ? ""
                    : SceneSingleton<LocalizationManager>.Instance.GetString(tooltipComponent.GetCurrentState().TooltipText);
                // A restricted task with no tooltip text shows nothing.
                if (string.IsNullOrEmpty(tooltipString))
                {
                    return;
                }
                // Localized strings may contain a backslash followed by n; these become real line
                // breaks.
                tooltipString = tooltipString.Replace("\\n","\n");
                Show(levelObject, tooltipString);
            }
        }

        private void OnLevelMouseEvent(LevelMouseEvent levelMouseEvent)
        {
            // Mouse events are ignored until the level has started.
            if (!SceneSingleton<Belmera.Game.Level.Level>.Instance.Started)
            {
                return;
            }
            
            var levelObject = levelMouseEvent.Target as LevelObject;
            if (levelObject == null)
            {
                return;
            }
            
            // Entering shows the tooltip, clicking leaves it as it is, and every other mouse
            // subtype hides it.
            if (levelMouseEvent.EventSubtype == LevelMouseEventType.LevelObjectEntered && levelObject != null)
            {
                Show(levelObject);
            }
            else if (levelMouseEvent.EventSubtype != LevelMouseEventType.LevelObjectClicked || levelObject == null)
            {
                Hide();
            }
        }

        private void OnResourceValueEvent(ResourceValueEvent resourceValueEvent)
        {
        }

        /// <summary>
        /// The task overloads end here. With refreshOnly set, the text changes but the panel is
        /// neither activated nor moved. A delay above zero schedules a hide; the default -1 keeps
        /// the panel up until Hide is called.
        /// </summary>
        public void Show(LevelObject levelObject, string text, Transform targetTransform = null, float delay = -1f, bool refreshOnly = false)
        {
            if (_hideCoroutine != null)
            {
                StopCoroutine(_hideCoroutine);
                _hideCoroutine = null;
            }

            string[] separatingStrings = { "\n" };
            int countLines = text.Split(separatingStrings, System.StringSplitOptions.RemoveEmptyEntries).Length;
            _text.text = text;
            
            if (!refreshOnly)
            {
                gameObject.SetActive(true);
                // Moves the panel to the screen projection of a point 1000 units up until
                // DelayedShow places it after the frame's layout.
                gameObject.transform.position = Camera.main.WorldToScreenPoint(Vector3.up * 1000);

                // Not stored in _hideCoroutine, so a later Show does not stop an earlier pending
                // placement.
                StartCoroutine(DelayedShow(levelObject, targetTransform));
            }
            if (delay > 0f)
            {
                _hideCoroutine = StartCoroutine(DelayedHide(delay));
            }
        }

        private IEnumerator DelayedShow(LevelObject levelObject, Transform targetTransform = null)
        {
            // Waiting until the end of the frame lets the rect size reflect the new text before
            // the clamp.
            yield return new WaitForEndOfFrame();
            if (targetTransform == null)
            {
                gameObject.transform.position = Camera.main.WorldToScreenPoint(levelObject.transform.position + Vector3.up);
            }
            else
            {
                // A RectTransform target is already in UI space and only gets an offset; any other
                // target is projected through the main camera.
                gameObject.transform.position = targetTransform is RectTransform
                    ? targetTransform.position + Vector3.up
                    : Camera.main.WorldToScreenPoint(targetTransform.position + Vector3.up);
            }

            RectTransform tooltip = transform as RectTransform;
            tooltip.ForceUpdateRectTransforms();

            RectTransform overlay = transform.parent.transform as RectTransform;

            Vector3 tooltipPosition = tooltip.localPosition;
            // Bounds that keep the panel's rect inside the overlay rect; e.g. an overlay min x of
            // -960 and a tooltip min x of -150 give -810, and the 100 margin raises the lower
            // clamp to -710.
            var tooltipMin = (Vector3) (overlay.rect.min - tooltip.rect.min);
            var tooltipMax = (Vector3) (overlay.rect.max - tooltip.rect.max);

            tooltipPosition.x = Mathf.Clamp(tooltip.localPosition.x, tooltipMin.x + 100, tooltipMax.x - 100);
            tooltipPosition.y = Mathf.Clamp(tooltip.localPosition.y, tooltipMin.y + 100, tooltipMax.y - 100);

            tooltip.localPosition = tooltipPosition;
        }

        private IEnumerator DelayedHide(float delay)
        {
            // Uses a realtime wait, so the timer still runs when the time scale is zero.
            yield return new WaitForSecondsRealtime(delay);
            // Cleared before calling Hide, because Hide does nothing while this field is set.
            _hideCoroutine = null;
            Hide();
        }

        /// <summary>
        /// Builds the task tooltip in this order: description, worker costs, other costs, rewards.
        /// It then shows the tooltip with no timed hide.
        /// </summary>
        public void Show(LevelObject levelObject, Task task, Transform targetTransform = null, bool refreshOnly = false)
        {
            // Unity's object check, so a null or destroyed task shows nothing.
            if (!task)
            {
                return;
            }

            _levelObject = levelObject;
            _task = task;
            _targetTransform = targetTransform;

            string costString = "";
            // Without a task description, the TooltipComponent's current text is used, or the task
            // asset's name when there is no component or state.
            if (string.IsNullOrEmpty(task.TaskDescription))
            {
                TooltipComponent tooltipComponent = levelObject.GetComponent<TooltipComponent>();
                costString += tooltipComponent == null || tooltipComponent.GetCurrentState() == null
                    ? (task.name ?? "")
                    : SceneSingleton<LocalizationManager>.Instance.GetString(tooltipComponent.GetCurrentState().TooltipText);
            }
            else
            {
                costString += SceneSingleton<LocalizationManager>.Instance.GetString(task.TaskDescription);
            }

            costString = costString.Replace("\\n","\n");

            // For a worker cost above 1, a new line is added with the sprite and its colored
            // count; a single worker adds just the sprite after a space. Bonus levels use the
            // sprite name with a B appended.
            costString = task.GetCurrentCosts(levelObject).Aggregate(costString,
                (current, cost) => current + (cost.Resource is WorkerResource
                    ? (cost.ResourceCount > 1 ? $"\n<sprite=\"{(isBonus ? cost.Resource.name+"B" : cost.Resource.name)}\" index=0><color=#{GetCostColor(cost)}>{cost.ResourceCount}</color>" : " <sprite=\""+(isBonus ? cost.Resource.name+"B" : cost.Resource.name)+"\" index=0>")
                    : ""));
            
            costString += "\n";
            
            // Non-worker costs follow on their own line, each shown as a sprite and a count
            // colored by GetCostColor.
            costString = task.GetCurrentCosts(levelObject).Aggregate(costString,
                (current, cost) => current + (!(cost.Resource is WorkerResource)
                    ? $"<sprite=\"{cost.Resource.name}\" index=0><color=#{GetCostColor(cost)}>{cost.ResourceCount}</color>"
                    : ""));

            // Trim drops the separating newline when no cost was added on one side.
            costString = costString.Trim();

            if (task != null)
            {
                var workComponent = levelObject.GetComponent<WorkComponent>();
                if (workComponent != null)
                {
                    // Rewards come from the state the object reaches after this task. They are
                    // listed in green after a plus, or replaced by ??? for chest tasks.
                    var resources = workComponent.GetResourcesForWorker(levelObject.GetStateNameAfterTask(null, task));
                    if (resources != null && resources.Count() > 0)
                    {
                        if (!_chestTasks.Contains(task))
                        {
                            costString += "\n+";
                            costString = resources.Aggregate(costString, (current, resource) => current + $"<sprite=\"{resource.Resource.name}\" index=0><color=#{GREEN_COLOR}>{resource.Count}</color>");
                        }
                        else
                        {
                            costString += "\n???";
                        }
                    }
                }
            }
            
            costString = costString.Trim();
            // refreshOnly is passed by name because the delay parameter comes before it and keeps
            // its default of -1.
            Show(levelObject, costString, targetTransform, refreshOnly: refreshOnly);
        }

        /// <summary>
        /// Shortage tooltip: a no_resources header when any non-worker resource is short, a red
        /// line for each worker type the market lacks, then each short resource with its missing
        /// amount. It hides after 1 second.
        /// </summary>
        public void Show(LevelObject levelObject, Task task, bool isNoResources, Transform targetTransform = null, bool refreshOnly = false)
        {
            _levelObject = levelObject;
            _task = task;
            _targetTransform = targetTransform;
            
            string costString = "";
            
            string strCost = "";
            // Adds one character per short non-worker cost, so a non-empty result means there is
            // at least one shortage.
            strCost = task.GetCurrentCosts(levelObject).Aggregate(strCost,
                (current, cost) => current + (!(cost.Resource is WorkerResource) && (Belmera.Game.Level.Level.Instance.GetResourceCount(cost.Resource) - cost.ResourceCount) < 0f ? "1" : ""));
            
            costString += strCost.Length > 0 ? SceneSingleton<LocalizationManager>.Instance.GetString("no_resources") : "";

            costString = costString.Replace("\\n","\n");
            
            // The key is no_ plus the resource name without "Resource", lowercased; e.g.
            // FooResource gives no_foo. A count above 1 is added in parentheses.
            costString = task.GetCurrentCosts(levelObject).Aggregate(costString,
                (current, cost) => current + ((cost.Resource is WorkerResource) ?
                    (ResourceMarket.GetResourceInGame(cost.Resource) < cost.ResourceCount ? (cost.ResourceCount > 1 ? $"\n<color=#{RED_COLOR}>{SceneSingleton<LocalizationManager>.Instance.GetString("no_"+cost.Resource.name.Replace("Resource", "").ToLower())} ({cost.ResourceCount})"
                    : $"\n<color=#{RED_COLOR}>{SceneSingleton<LocalizationManager>.Instance.GetString("no_"+cost.Resource.name.Replace("Resource", "").ToLower())}") : "") : ""));

            costString += "\n";
            
            costString = task.GetCurrentCosts(levelObject).Aggregate(costString,
                (current, cost) => current + (!(cost.Resource is WorkerResource) && (Belmera.Game.Level.Level.Instance.GetResourceCount(cost.Resource) - cost.ResourceCount) < 0f
                    ? $"<sprite=\"{cost.Resource.name}\" index=0><color=#{GetCostColor(cost)}>{(Belmera.Game.Level.Level.Instance.GetResourceCount(cost.Resource) - cost.ResourceCount) * (-1)}</color>"
                    : ""));

            costString = costString.Trim();
            
            // A delay of 1f makes this tooltip hide itself after one realtime second.
            Show(levelObject, costString, targetTransform, 1f, refreshOnly);
        }

        /// <summary>
        /// Does nothing while a timed hide is pending; DelayedHide clears the field first so that
        /// its own call goes through.
        /// </summary>
        public void Hide()
        {
            if (_hideCoroutine != null)
            {
                return;
            }

            _levelObject = null;
            _task = null;
            _targetTransform = null;

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Deactivates at once without the pending-timer check, and leaves the stored target fields
        /// as they are.
        /// </summary>
        public void ForceHide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Red when the cost cannot currently be met, otherwise the normal text color.
        /// </summary>
        private string GetCostColor(TaskCost taskCost)
        {
            if (!taskCost.IsAvailable())
            {
                return RED_COLOR;
            }
            
            return NORMAL_COLOR;
        }
    }
}
