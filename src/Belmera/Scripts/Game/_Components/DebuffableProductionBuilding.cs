/*
 * Freezes an object producer's progress while a given debuff bonus is active. When the debuff is
 * applied and the producer is in the Produce state, a coroutine captures the current progress. It
 * writes that value back every frame for as long as the level's ResourceValueProducerSpeedBonus
 * list contains the debuff, showing particles meanwhile.
 */
using System.Collections;
using System.Linq;
using Belmera.Game.Bonuses;
using Belmera.Game.Level;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Utils.Singleton;
using UnityEngine;

public class DebuffableProductionBuilding : MonoBehaviour
{
    [SerializeField] private Bonus debuff;
    [SerializeField] private GameObject particles;
    private ObjectProducerComponent objectProducer;

    void Start()
    {
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
        objectProducer = GetComponent<ObjectProducerComponent>();
    }

    void OnBonusEvent(BonusEvent obj)
    {
        if (debuff == obj.Target)
        {
            if (obj.EventSubtype == BonusEventType.Applied)
            {
                // If the producer is not producing when the debuff is applied, nothing happens,
                // even if production starts later.
                if (objectProducer.ProducerState == ObjectProducerEventType.Produce)
                {
                    StartCoroutine(WaitDebuff(objectProducer.Progress));
                    particles.SetActive(true);
                }
            }
        }
    }

    IEnumerator WaitDebuff(float progress)
    {
        // Example: progress 0.4 at application stays 0.4 each frame until the level drops the
        // bonus, then the particles hide.
        while (SceneSingleton<Belmera.Game.Level.Level>.Instance.GetBonuses<ResourceValueProducerSpeedBonus>().Contains(debuff))
        {
            objectProducer.Progress = progress;
            yield return null;
        }
        particles.SetActive(false);
    }
    
    private void OnDestroy()
    {
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
    }
}
