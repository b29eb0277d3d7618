/*
 * Counts uses of one bonus. On the use that makes the count equal numInQueue, it spawns particles
 * here and switches this level object to "Finish". Bonus events are heard from Start until
 * OnDestroy.
 */
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Utils.Singleton;
using UnityEngine;

public class BushWorker : MonoBehaviour
{
    [SerializeField]
    private int numInQueue;
    [SerializeField]
    private GameObject particlesPrefab;
    [SerializeField]
    private Bonus antigoneBonus;

    private int bonusUsedCount;

    private void Start()
    {
        EventManager.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
    }

    private void OnDestroy()
    {
        EventManager.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
    }

    private void OnBonusEvent(BonusEvent obj)
    {
        if(obj.EventSubtype == BonusEventType.BonusesUsed)
        {
            if(obj.Target == antigoneBonus)
            {
                bonusUsedCount++;
                // The test is equality, so only that one use fires. With numInQueue 3 it fires on
                // the third use; with numInQueue 0 it never fires, because the count is raised
                // before the test.
                if(bonusUsedCount == numInQueue)
                {
                    Instantiate(particlesPrefab, transform.position, Quaternion.identity);
                    GetComponent<LevelObject>().CurrentStateName = "Finish";
                }
            }
        }
    }
}
