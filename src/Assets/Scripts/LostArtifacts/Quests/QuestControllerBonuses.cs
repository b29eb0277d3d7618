/*
 * Adds one to a quest's progress whenever a bonus event of subtype BonusesUsed names one of the
 * listed bonuses. Listening starts in Start and ends in OnDestroy.
 */
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Utils.Singleton;
using System.Collections.Generic;
using UnityEngine;

public class QuestControllerBonuses : MonoBehaviour
{
    [SerializeField]
    private QuestTable quest;
    [SerializeField]
    private List<Bonus> acacceptableBonuses;

    private void Start()
    {
        EventManager.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
    }

    private void OnBonusEvent(BonusEvent obj)
    {
        if(obj.EventSubtype == BonusEventType.BonusesUsed)
        {
            // Matching is by membership in the serialized list, so a bonus listed twice still
            // counts once per event.
            if (acacceptableBonuses.Contains(obj.Target)) 
            {
                quest.AddCount();
            }
        }
    }

    private void OnDestroy()
    {
        EventManager.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
    }
}
