/*
 * Fills one briefing row with a goal's localized description and optional progress, then activates
 * it. The condition is cast to Level.LevelGoal to get the description key, so other condition
 * types would fail the cast.
 */
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;

using UnityEngine;
using UnityEngine.UI;

public class BriefingGoal : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private TMPro.TextMeshProUGUI text;
    
    public void Show(LevelCondition levelCondition)
    {
        string str;

        // Progress is shown when more than one is needed. For example, needed 3 and current 1
        // gives "Desc (1 / 3)", with non-breaking spaces around the slash.
        if (levelCondition.NeededCount > 1)
        {
            str = string.Format("{0} ({1}\u00A0/\u00A0{2})", SceneSingleton<Belmera.Common.Localization.LocalizationManager>.Instance.GetString(((Level.LevelGoal)levelCondition).GoalDescription), levelCondition.CurrentCount, levelCondition.NeededCount);
        }
        else
        {
            // Otherwise, a resource trigger needing more than one unit shows zero progress against
            // its ResourceCount, using ordinary spaces. Any other case shows the description
            // alone.
            ResourceValueTrigger resourceValueTrigger = levelCondition.Trigger as ResourceValueTrigger;
            if (resourceValueTrigger != null && resourceValueTrigger.ResourceCount > 1)
            {
                
                str = string.Format("{0} (0 / {1})", SceneSingleton<Belmera.Common.Localization.LocalizationManager>.Instance.GetString(((Level.LevelGoal)levelCondition).GoalDescription), resourceValueTrigger.ResourceCount);
            }
            else
            {
                str = SceneSingleton<Belmera.Common.Localization.LocalizationManager>.Instance.GetString(((Level.LevelGoal)levelCondition).GoalDescription);
            }
        }

        text.SetText(str);
        gameObject.SetActive(true);
    }
}
