/*
 * Drives a cooldown button for a MomentaryBonus. The button starts locked, fills barImage over
 * cooldown seconds of running level time, then unlocks. Activate fires the bonus, announces it to
 * the tutorial and locks the button again. A bonus listed in the level config's
 * RestrictedMomentaryBonuses hides the button entirely.
 */
using System.Linq;
using Level.Tutorial;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class BonusButtonMomentary : MonoBehaviour
{
    [SerializeField] MomentaryBonus bonus;
    [SerializeField] private float  cooldown;

    [SerializeField] private Button button;
    [SerializeField] private Image  barImage;

    [SerializeField] private AudioData activateSound;
    [SerializeField] private AudioData readySound;

    /// <summary>
    /// Seconds of cooldown accumulated since the button was last locked.
    /// </summary>
    private float currentCooldown;

    private void Awake()
    {
        if (((Level.LostArtifactsLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig).RestrictedMomentaryBonuses.Contains(bonus))
        {
            gameObject.SetActive(false);
        }
        else
        {
            SetStateForCooldown();
        }
    }

    void SetStateForCooldown()
    {
        barImage.fillAmount = 0;
        button.interactable = false;
    }

    public void Activate()
    {
        // Clicks during cooldown are ignored.
        if (!button.interactable) return;
        SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialBonusActivatedEvent(TutorialBonusActivatedEventType.AVAILABLE, gameObject));
        bonus.Activate();
        SetStateForActive();

        try
        {
            SceneSingleton<AudioManager>.Instance.PlaySound(null, activateSound);
        }
        catch
        {
            Debug.LogError("Sound is null" + gameObject.name, gameObject);
        }
    }

    private bool firstFrame = true;

    private void Update()
    {
        // The cooldown only advances while the button is locked and the level exists, has started
        // and is not paused.
        if (SceneSingleton<Belmera.Game.Level.Level>.Instance == null || button.interactable || SceneSingleton<Belmera.Game.Level.Level>.Instance.Paused || !SceneSingleton<Belmera.Game.Level.Level>.Instance.Started) return;
        if (firstFrame)
        {
            // On the first running frame the bar and button are reset to the locked look.
            SetStateForCooldown();
            firstFrame = false;
        }
        // Multiplying by timeScale makes the cooldown follow game speed: at timeScale 0 it
        // freezes, at 2 it runs twice as fast.
        currentCooldown += Time.unscaledDeltaTime * Time.timeScale;
        // Example: a cooldown of 8 with 2 seconds elapsed gives a fill of 0.25.
        barImage.fillAmount = currentCooldown / cooldown;

        if (barImage.fillAmount < 1) return;

        button.interactable = true;
        // The counter restarts here so the next lock after Activate begins from zero.
        currentCooldown = 0;
        try
        {
            SceneSingleton<AudioManager>.Instance.PlaySound(null, readySound);
        }
        catch
        {
            Debug.LogError("Sound is null" + gameObject.name, gameObject);
        }
    }

    void SetStateForActive()
    {
        barImage.fillAmount = 0;
        button.interactable = false;
    }

    public void ReduceCooldown()
    {
        // Setting the counter to the full cooldown makes the next running Update push the fill to
        // at least 1 and unlock the button.
        currentCooldown = cooldown;
    }
}
