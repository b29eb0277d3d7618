using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Level.ContextMenu
{
    /// <summary>
    /// The base the workers of a kind start from, by the tag of its nav graph point.
    /// </summary>
    [Serializable]
    public class UnitBase
    {
        public string baseTag;
        public Resource workerResource;
    }

    /// <summary>
    /// The look of the context menu's button for some tasks.
    /// </summary>
    [Serializable]
    public class ContextMenuButton
    {
        public Sprite hover;
        public Sprite normal;
        public Sprite pressed;
        public List<Task> tasks = new List<Task>();
    }

    public enum ContextMenuEventType
    {
        Show,
        NO_RESOURCE
    }

    /// <summary>
    /// The context menu opened, or refused a task for want of a resource.
    /// </summary>
    public class ContextMenuEvent : BaseEvent<ContextMenuEventType, GameObject>
    {
        public ContextMenuEvent(ContextMenuEventType subtype, GameObject target)
        {
            EventSubtype = subtype;
            Target = target;
        }
    }

    public enum NoPathEventType
    {
        NO_PATH
    }

    /// <summary>
    /// A task was refused: no worker can reach the object.
    /// </summary>
    public class NoPathEvent : BaseEvent<NoPathEventType, GameObject>
    {
        public NoPathEvent(NoPathEventType subtype, GameObject target)
        {
            EventSubtype = subtype;
            Target = target;
        }
    }

    /// <summary>
    /// A button of the context menu for one task of a level object: a click orders the task when the level can pay it.
    /// </summary>
    public class ContextMenuItem : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        private LevelObject _levelObject;
        private Task _task;

        public void Show(LevelObject levelObject, Task task)
        {
            _levelObject = levelObject;
            _task = task;
            List<Sprite> sprites = SceneSingleton<ContextMenu>.Instance.GetSpriteForTask(task);
            if (sprites != null)
            {
                GetComponent<Image>().sprite = sprites[1];
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (_task.IsTaskAvailable(_levelObject))
            {
                SceneSingleton<TaskManager>.Instance.AddTask(_levelObject, _task, null);
                SceneSingleton<ContextMenu>.Instance.Clear();
                return;
            }
            SceneSingleton<AudioManager>.Instance.PlaySound(null, SceneSingleton<ContextMenu>.Instance.TaskUnavailableSound);
            foreach (TaskCost cost in _task.GetCurrentCosts(_levelObject).Where(c => !c.IsAvailable()))
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(new NoResourceEvent(NoResourceEventType.NO_RESOURCE, cost.Resource));
            }
            SceneSingleton<Tooltip>.Instance.Show(_levelObject, _task, true, transform);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            SceneSingleton<Tooltip>.Instance.Show(_levelObject, _task, transform);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            SceneSingleton<Tooltip>.Instance.Hide();
        }
    }
}
