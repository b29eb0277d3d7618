/*
 * Shows a resource as a fill bar. Awake caches the Image and subscribes to resource events. Start
 * hides the parent when the level config has no such on-level resource; otherwise it takes the
 * starting count as maxHealth. Each later event for that resource sets the fill to count divided
 * by maxHealth.
 */
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    private Image    image;
    [SerializeField] private Resource resource;

    private int health;
    private int maxHealth;

    private void Awake()
    {
        image = GetComponent<Image>();
        UpdateHealth();
    }
    
    private void Start() 
    {
        var level = SceneSingleton<Belmera.Game.Level.Level>.Instance;
        var dontHave = !level.LevelConfig.OnLevelResources.Any(x => x.Resource == resource);
        if (dontHave)
         {
             transform.parent.gameObject.SetActive(false);
             return;
         }

         transform.parent.gameObject.SetActive(true);
         
         foreach (var r in level.LevelConfig.OnLevelResources)
         {
             if (r.Resource == resource)
             {
                 health = (int) r.Count;
             }
         }

         // maxHealth starts at 0, so it takes the starting count.
         if (health > maxHealth)
         {
             maxHealth = health;
         }
    }

    void UpdateHealth() 
    {
        
        SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(Health);
    }

    private void Health(ResourceValueEvent resValueEvent)
    {
        if (resValueEvent.Target.Resource == resource)
        {
            health = (int) resValueEvent.Target.Count;
            // The float casts avoid integer division; e.g. 5 of 20 gives 0.25 instead of 0.
            image.fillAmount = (float) health / (float) maxHealth;
        }
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(Health);
    }
}
