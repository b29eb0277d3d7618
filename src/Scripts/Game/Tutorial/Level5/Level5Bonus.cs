/*
 * Points the tutorial at the Adrenaline bonus one frame after start. Its panel moves up one
 * sibling place, the arrow is placed above it and its cooldown is reduced. Activating Adrenaline
 * moves the panel back and destroys this helper, and OnDestroy drops the listener.
 */
using Level.Bonuses;
using Level.Tutorial;
using UnityEngine;
using Belmera.Utils.Singleton;

public class Level5Bonus : MonoBehaviour
{
    [SerializeField] private Transform arrow;
    private Transform _bonuses;

    private void Start()
    {
        StartCoroutine(DelayedStart());
    }

    private System.Collections.IEnumerator DelayedStart()
    {
        // Waiting for the end of the frame lets the bonus UI finish being built before
        // GameObject.Find, which only sees active objects.
        yield return new WaitForEndOfFrame();
        var go = GameObject.Find("Adrenaline");
        _bonuses = go.transform.parent;
        _bonuses.SetSiblingIndex(_bonuses.GetSiblingIndex() + 1);
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance.AddEventListener<TutorialBonusActivatedEvent>(OnBonus);
        // The button position is used as screen coordinates. Clearing z puts the arrow on the 2D
        // plane, 0.8 units above the button.
        var v3 = Camera.main.ScreenToWorldPoint(go.transform.position);
        v3.z = 0f;
        arrow.position = v3 + 0.8f * Vector3.up;
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance.DispatchEvent(new TutorialArrowPositionChangedEvent(TutorialArrowPositionChangedEventType.CHANGED, gameObject));
        go.GetComponent<BonusButton>().ReduceCooldown();
    }
    
    private void OnBonus(TutorialBonusActivatedEvent obj)
    {
        if (obj.Target.name == "Adrenaline")
        {
            _bonuses.SetSiblingIndex(_bonuses.GetSiblingIndex() - 1);
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<TutorialBonusActivatedEvent>(OnBonus);
    }
}
