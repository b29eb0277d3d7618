/*
 * Runs a bonus button with a fill bar that charges while the level plays. Awake hides the button
 * if the level's config restricts its bonus; otherwise the bar starts empty and the button
 * disabled. Update adds frame time only while the button is disabled and the level is started and
 * not paused, and it enables the button once the bar is full. Activate applies the bonus, empties
 * the bar, plays a sound and sends the events.
 */
using System.Linq;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Utils.Singleton;
using Level.Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Level.Bonuses
{
    public enum BonusButtonEventType
    {
        Activated,
        Ready
    }

    /// <summary>
    /// A bonus button was used, or has cooled down and can be used again.
    /// </summary>
    public class BonusButtonEvent : BaseEvent<BonusButtonEventType, BonusButton>
    {
        public BonusButtonEvent(BonusButtonEventType subtype, BonusButton target)
        {
            EventSubtype = subtype;
            Target = target;
        }
    }

    /// <summary>
    /// A bonus button of the level: a click applies its bonus to the level, then the button cools down, while the level runs,
    /// before it can be used again. A bonus the level restricts has no button.
    /// </summary>
    public class BonusButton : MonoBehaviour
    {
        [SerializeField] private Bonus _bonus;
        [SerializeField] private float _cooldown;
        [SerializeField] private Button _button;
        [SerializeField] private Image _barImage;
        [SerializeField] private AudioData _activateSound;

        private float _currentCooldown;

        public bool BonusActive => SceneSingleton<Belmera.Game.Level.Level>.Instance.GetBonuses<Bonus>().Contains(_bonus);

        private void Awake()
        {
            // The cast needs the level's config to be a LostArtifactsLevelConfig; any other config
            // throws here.
            if (((LostArtifactsLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig).RestrictedBonuses.Contains(_bonus))
            {
                gameObject.SetActive(false);
                return;
            }
            _barImage.fillAmount = 0f;
            _button.interactable = false;
        }

        public void Activate()
        {
            // The button's interactable flag is also its ready state, so a call while it cools
            // down does nothing.
            if (!_button.interactable)
            {
                return;
            }
            SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialBonusActivatedEvent(TutorialBonusActivatedEventType.AVAILABLE, gameObject));
            _bonus.Activate();
            _barImage.fillAmount = 0f;
            _button.interactable = false;
            SceneSingleton<AudioManager>.Instance.PlaySound(null, _activateSound);
            SceneSingleton<EventManager>.Instance.DispatchEvent(new BonusButtonEvent(BonusButtonEventType.Activated, this));
        }

        private void Update()
        {
            var level = SceneSingleton<Belmera.Game.Level.Level>.Instance;
            if (_button.interactable || level.Paused || !level.Started)
            {
                return;
            }
            _currentCooldown += Time.deltaTime;
            // With a cooldown of 10 and 60 frames a second, each frame adds about 0.017 s, so the
            // bar fills after 10 s of running time; Unity clamps fillAmount to 0..1, so any
            // overshoot reads as 1.
            _barImage.fillAmount = _currentCooldown / _cooldown;
            if (_barImage.fillAmount < 1f)
            {
                return;
            }
            _button.interactable = true;
            // The counter is reset only here, not in Activate, so each cooldown starts from 0.
            _currentCooldown = 0f;
            SceneSingleton<EventManager>.Instance.DispatchEvent(new BonusButtonEvent(BonusButtonEventType.Ready, this));
        }

        public void ReduceCooldown()
        {
            // The next running frame pushes the fill to 1 and the button becomes ready. Called
            // while the button is already ready, the value waits, so after the next use the button
            // becomes ready again on the first running frame.
            _currentCooldown = _cooldown;
        }
    }
}
