/*
 * Shows the star-rating countdown for a level: a progress bar that empties as CurrentLevelTime
 * approaches OneStarTime, star markers at the thresholds, and a warning sound. Init reads the star
 * times from the config, places three cached star instances on the bar, queues their animators and
 * subscribes to level and tutorial events. Each Update removes the front star once time passes the
 * threshold matching the queue size (3 → ThreeStarsTime, 2 → TwoStarsTime, 1 → OneStarTime). While
 * a tutorial is open, Update skips all bar and star work, and the time spent is later paid back as
 * bonuses. LevelMenu calls Mute and UnMute around pausing.
 */
using System.Collections.Generic;
using DG.Tweening;
using Level.Tutorial;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Game.Level;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Belmera.Game.Bonuses;

namespace Level
{
    public class LevelTimer : SceneSingleton<LevelTimer>
    {
        [SerializeField] private Image _progressBar;
        [SerializeField] private RectTransform _particles;
        [SerializeField] private GameObject _starPrefab;
        [SerializeField] private AudioData _timeIsUpSound;
        [SerializeField] private AudioData _starOffSound;


        /// <summary>
        /// Warning sound returned by AudioManager.PlaySound. It is null when no warning is playing,
        /// which lets Update start it only once per star.
        /// </summary>
        private AudioSource _soundSource;

        private float _parentHeight;

        private float _threeStarsNormalized;
        private float _twoStarsNormalized;

        /// <summary>
        /// Star animators in the order three, two, one. Count doubles as the number of stars still
        /// reachable, and Update compares it with 3, 2 and 1.
        /// </summary>
        private Queue<Animator> _levelStars;

        /// <summary>
        /// Seconds spent with a tutorial open since the last Hide event.
        /// </summary>
        private float _tutorialTime;
        [SerializeField] private LevelTimeBonus _levelTimeBonus;

        /// <summary>
        /// Update treats a tutorial as open while shows outnumber hides.
        /// </summary>
        private int _timesTutorialShowed;
        private int _timesTutorialHide;

        protected override void Init()
        {
            // The timer is hidden in quick-session mode and in any scene whose name contains
            // "Main". _levelStars stays null then, and Update does not run on the inactive object.
            if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<Profile.LostArtifactsPlayerProfile>().GameMode == Profile.GameModeType.QUICK_SESSION)
            {
                gameObject.SetActive(false);
                return;
            }
            if (SceneManager.GetActiveScene().name.Contains("Main"))
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
            _progressBar.fillAmount = 1;
            _parentHeight = (_particles.parent as RectTransform).rect.height;
            // The particle marker starts at the top of its parent, at anchored y equal to half the
            // parent height.
            _particles.anchoredPosition = new Vector2(0, _parentHeight / 2);
            var config = (LostArtifactsLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig;
            // Fraction of OneStarTime still left at each threshold. For example, OneStarTime 120,
            // ThreeStarsTime 60 and TwoStarsTime 90 give 0.5 and 0.25. OneStarTime is the divisor
            // here and in Update, so it must be nonzero.
            _threeStarsNormalized = (config.OneStarTime - config.ThreeStarsTime) / config.OneStarTime;
            _twoStarsNormalized = (config.OneStarTime - config.TwoStarsTime) / config.OneStarTime;
            _levelStars = new Queue<Animator>();
            var starsCachable = _starPrefab.GetComponent<CachablePrefab>();
            // Enqueue order matters. With the example numbers, the three-star marker goes at 0.5
            // of the bar height, the two-star marker at 0.25, then a hidden marker at 0 for the
            // last star.
            InitStarPrefab(starsCachable, _threeStarsNormalized);
            InitStarPrefab(starsCachable, _twoStarsNormalized);
            InitStarPrefab(starsCachable, 0).SetActive(false);

            _threeStarsNormalized = 1 - _threeStarsNormalized;
            _twoStarsNormalized = 1 - _twoStarsNormalized;
            
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelEvent>(OnLevelEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<TutorialEvent>(OnTutorialEvent);
        }

        /// <summary>
        /// Takes an instance from PrefabsCache, queues its animator and parents it to the bar with
        /// local y equal to timeNormalized times the bar height. With the example numbers, the
        /// bar's fill at time 60 is 0.5, the same fraction as the three-star marker.
        /// </summary>
        private GameObject InitStarPrefab(CachablePrefab starsCachable, float timeNormalized)
        {
            var starObject = SceneSingleton<PrefabsCache>.Instance.GetCachedInstanceForPrefab(starsCachable);
            _levelStars.Enqueue(starObject.GetComponent<Animator>());
            starObject.transform.SetParent(_progressBar.transform, false);
            starObject.transform.localPosition = new Vector3(0, timeNormalized * (_progressBar.transform as RectTransform).rect.height, 0);
            return starObject;
        }

        public void Mute()
        {
            if (_soundSource != null)
            {
                _soundSource.mute = true;
            }
        }

        public void UnMute()
        {
            if (_soundSource != null)
            {
                _soundSource.mute = false;
            }
        }

        /// <summary>
        /// A LEVEL_LOADED event runs the same cleanup as destruction: both listeners are removed
        /// and any warning sound is stopped.
        /// </summary>
        private void OnLevelEvent(LevelEvent levelEvent)
        {
            if (levelEvent.EventSubtype != LevelEventType.LEVEL_LOADED)
            {
                return;
            }

            OnDestroy();
        }

        private void OnTutorialEvent(TutorialEvent obj)
        {
            var eventType = obj.EventSubtype;
            switch (eventType)
            {
                case TutorialEventType.Show:
                    _timesTutorialShowed++;
                    Log.s = obj.EventSubtype.ToString();
                    break;
                case TutorialEventType.Hide:
                    _timesTutorialHide++;
                    // Pays back tutorial time as one LevelTimeBonus per started 0.1 s; for
                    // example, 2.35 s gives about 24 bonuses, since float steps can shift the
                    // count by one. The counter is then reset.
                    for (double i = 0; i < _tutorialTime; i += 0.1f) { SceneSingleton<Belmera.Game.Level.Level>.Instance.AddBonus(_levelTimeBonus); }
                    _tutorialTime = 0;
                    Log.s = obj.EventSubtype.ToString();
                    break;
            }
        }



        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelEvent>(OnLevelEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TutorialEvent>(OnTutorialEvent);

            if (_soundSource != null)
            {
                SceneSingleton<AudioManager>.Instance.StopSound(_soundSource);
            }
        }

        private void Update()
        {
            // Bar and stars stay frozen while a tutorial is open; only the elapsed time is
            // collected.
            if(_timesTutorialShowed > _timesTutorialHide)
            {
                _tutorialTime += Time.deltaTime;
                return;
            }
            var levelConfig = (LostArtifactsLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig;
            // Nothing is left to remove once all three stars are dequeued.
            if (_levelStars.Count <= 0)
            {
                return;
            }

            var currentLevelTime = SceneSingleton<Belmera.Game.Level.Level>.Instance.CurrentLevelTime;

            var normalizedTime = 0f;
            // Fraction of OneStarTime elapsed, clamped to 0..1. OneStarTime 120 and time 30 give
            // 0.25, so the bar is 0.75 full and the particles sit at 0.25 × height − half height;
            // past 120 the bar is empty.
            normalizedTime = 1 - Mathf.Clamp((levelConfig.OneStarTime - currentLevelTime), 0, levelConfig.OneStarTime) / levelConfig.OneStarTime;
            _progressBar.fillAmount = 1 - normalizedTime;
            _particles.anchoredPosition = new Vector2(0, _parentHeight * normalizedTime - _parentHeight/2);

            // The warning starts 30 s before the threshold the current star count loses next and
            // plays until that star is removed.
            if (_soundSource == null)
            {

                if (_levelStars.Count == 3 && currentLevelTime > (levelConfig.ThreeStarsTime - 30)
                    || _levelStars.Count == 2 && currentLevelTime > (levelConfig.TwoStarsTime - 30)
                    || _levelStars.Count == 1 && currentLevelTime > (levelConfig.OneStarTime - 30))
                {
                    _soundSource = SceneSingleton<AudioManager>.Instance.PlaySound(null, _timeIsUpSound);
                }
            }

            // The else-if chain removes at most one star per frame. The last, hidden marker is
            // dequeued without the Disappear animation, but the star-off sound still plays.
            if (_levelStars.Count == 3 && currentLevelTime > levelConfig.ThreeStarsTime)
            {
                if (_soundSource != null)
                {
                    SceneSingleton<AudioManager>.Instance.StopSound(_soundSource);
                    _soundSource = null;
                }
                _levelStars.Dequeue().Play("Disappear");
                SceneSingleton<AudioManager>.Instance.PlaySound(null, _starOffSound);
            }
            else if (_levelStars.Count == 2 && currentLevelTime > levelConfig.TwoStarsTime)
            {
                if (_soundSource != null)
                {
                    SceneSingleton<AudioManager>.Instance.StopSound(_soundSource);
                    _soundSource = null;
                }
                _levelStars.Dequeue().Play("Disappear");
                SceneSingleton<AudioManager>.Instance.PlaySound(null, _starOffSound);

            }
            else if (_levelStars.Count == 1 && currentLevelTime > levelConfig.OneStarTime)
            {
                if (_soundSource != null)
                {
                    SceneSingleton<AudioManager>.Instance.StopSound(_soundSource);
                    _soundSource = null;
                }
                _levelStars.Dequeue();
                SceneSingleton<AudioManager>.Instance.PlaySound(null, _starOffSound);
            }
        }

        private float Ease(float t)
        {
            if (t < _threeStarsNormalized)
            {
                return _threeStarsNormalized * NormilizedEase(t / _threeStarsNormalized);
            }
            else if (t < _twoStarsNormalized)
            {

                return (_twoStarsNormalized - _threeStarsNormalized)
                       * NormilizedEase((t - _threeStarsNormalized) / (_twoStarsNormalized - _threeStarsNormalized))
                       + _threeStarsNormalized;
            }
            else
            {

                return (1 - _twoStarsNormalized)
                       * NormilizedEase((t - _twoStarsNormalized) / (1 - _twoStarsNormalized)) + _twoStarsNormalized;
            }
        }

        private float NormilizedEase(float t)
        {
            return t * (2 - t);
        }
    }
}
