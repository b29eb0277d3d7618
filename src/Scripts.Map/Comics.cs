/*
 * Plays story comics over the map. Each Comics entry is configured in the inspector with frames, a
 * trigger level, a prefab and a sound. On start, and on each LevelUnlockEvent, ComicsWindow picks
 * the first entry whose trigger level is complete (or empty) and whose "comics"+level marker is
 * not yet set in the active profile. When the Preloader raises its close handler, that entry is
 * shown and its marker is saved as 1. Showing a comic hides the map canvas and spawns the prefab.
 * Skip tears it down, may chain straight into the "Comics5" entry, and brings the main theme back
 * after one second.
 */
using System;
using System.Collections;
using System.Linq;
using Profile;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Map
{
    [Serializable]
    public class Comics
    {
        [SerializeField]
        private ComicsFrame[] _comicsFrames;
        /// <summary>
        /// Level whose completion unlocks this comic; an empty value makes it qualify at once. The
        /// value also forms the profile marker key, so "Level 5" gives "comicsLevel 5" and an empty
        /// value gives "comics".
        /// </summary>
        [SerializeField]
        private string _showAfterLevel;
        [SerializeField]
        private GameObject _comicsPrefab;
        [SerializeField]
        private AudioData _sound;

        public ComicsFrame[] ComicsFrames
        {
            get { return _comicsFrames; }
        }

        public GameObject ComicsPrefab
        {
            get { return _comicsPrefab; }
        }

        public AudioData Sound
        {
            get { return _sound; }
        }

        public string ShowAfterLevel
        {
            get { return _showAfterLevel; }
        }
    }

    [Serializable]
    public class ComicsFrame
    {
        [SerializeField]
        private  Sprite _sprite;
        [SerializeField, LocalizationKey]
        private  string _localizationKey;

        public Sprite Sprite
        {
            get { return _sprite; }
        }

        public string LocalizationKey
        {
            get { return _localizationKey; }
        }
    }

    public class ComicsWindow : Window
    {
        [SerializeField]
        private Image _comicsImage;
        [SerializeField]
        private TextMeshProUGUI _text;
        [SerializeField]
        private Comics[] _comicses;
        [SerializeField]
        private AudioClip _mainTheme;
        [SerializeField] 
        private GameObject _mapCanvas;
        
        /// <summary>
        /// Index into the frames of the comic being shown. Show resets it to 0 and UpdateText
        /// advances it.
        /// </summary>
        private int _comicsFrameIndex;
        private ComicsFrame[] _comicsFrames;
        /// <summary>
        /// Instance spawned from ComicsPrefab in Show and destroyed in Skip.
        /// </summary>
        private GameObject _currentComics;

        /// <summary>
        /// Position of the shown comic in _comicses, read by UpdateText, PlaySound and Skip.
        /// </summary>
        private int _currentIndex;
        /// <summary>
        /// Pending comic picked by OnLevelUnlock. It stays null until some entry qualifies.
        /// </summary>
        private Comics currentComics;

        private IEnumerator Start()
        {
            // Subscribing and the first scan both wait until the end of the first frame.
            yield return new WaitForEndOfFrame();
            
            Preloader.PreloaderCloseHandler += OnSceneLoaded;

            SceneSingleton<EventManager>.Instance.AddEventListener<LevelUnlockEvent>(OnLevelUnlock);

            // Called with a null event so that a comic already earned by saved progress is chosen
            // before any new unlock happens.
            OnLevelUnlock(null);
        }

        private void OnSceneLoaded()
        {
            if (currentComics == null)
            {
                return;
            }

            Show(currentComics);
            // The marker is stored as 1. OnLevelUnlock and Skip treat any value above
            // float.Epsilon as already seen, so the comic does not play again.
            SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                .SavePersistentResourceCount("comics" + currentComics.ShowAfterLevel, 1);
        }

        private void OnLevelUnlock(LevelUnlockEvent obj)
        {
            foreach (var comic in _comicses)
            {
                // The first qualifying entry wins and ends the scan. If nothing qualifies,
                // currentComics keeps its previous value. The GetLevelResult call also adds an
                // entry for any trigger level not yet in the profile.
                if ((string.IsNullOrEmpty(comic.ShowAfterLevel) ||
                     SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                         .GetLevelResult(comic.ShowAfterLevel).Complete) &&
                    SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                        .GetPersistentResourceCount("comics" + comic.ShowAfterLevel) <= float.Epsilon)
                {
                    currentComics = comic;
                    return;
                }
            }
        }

        public void Show(int index)
        {
            // The index must be within _comicses.
            Show(_comicses[index]);
        }

        private void Show(Comics comics)
        {
            // Cancels any pending EnableMusic coroutine, so the main theme does not start over the
            // comic.
            StopAllCoroutines();

            _mapCanvas.SetActive(false);
            SceneSingleton<AudioManager>.Instance.PlayMusic(null, MusicSwitchType.Immediate);
            
            // Reference lookup. Both callers pass entries taken from _comicses, so the result is a
            // valid index.
            _currentIndex = _comicses.ToList().IndexOf(comics);
            
            _comicsFrameIndex = 0;
            // Reads frame 0 directly, so every comic needs at least one frame.
            _text.text = SceneSingleton<LocalizationManager>.Instance.GetString(comics.ComicsFrames[_comicsFrameIndex].LocalizationKey);
            _currentComics = Instantiate(comics.ComicsPrefab);

            // _window comes from Window. If it is not assigned, it falls back to the first child.
            if (_window == null)
            {
                _window = transform.GetChild(0).gameObject;
            }
            _window.SetActive(true);
        }
        
        private void ShowCurrentComicsFrame()
        {
            var comicsFrame = _comicsFrames[_comicsFrameIndex];
            _comicsImage.sprite = comicsFrame.Sprite;
            
            if (string.IsNullOrEmpty(comicsFrame.LocalizationKey))
            {
                return;
            }
            
            _text.text = SceneSingleton<LocalizationManager>.Instance.GetString(comicsFrame.LocalizationKey);
            _text.text = _text.text.Replace("\\n", "\n");
        }

        public void UpdateText()
        {
            // Advances only while a later frame exists. With 3 frames the index goes 0→1→2; after
            // that, calls leave the text unchanged.
            if (_comicses[_currentIndex].ComicsFrames.Length - 1 > _comicsFrameIndex)
            {
                _comicsFrameIndex++;
                var key = _comicses[_currentIndex].ComicsFrames[_comicsFrameIndex].LocalizationKey;
                _text.text = SceneSingleton<LocalizationManager>.Instance.GetString(key);
            }
        }
        
        public void UpdateText(string localizationKey)
        {
            _text.text = SceneSingleton<LocalizationManager>.Instance.GetString(localizationKey);
        }

        public void Skip()
        {
            _window.SetActive(false);
            Destroy(_currentComics);
            _mapCanvas.SetActive(true);
            
            SceneSingleton<AudioManager>.Instance.StopAllSounds();
            Debug.Log("StopAllSounds");

            // Chaining is considered only when a comic follows this one in the array. It happens
            // only if that next entry's ShowAfterLevel is "Comics5" and its marker is not yet set;
            // the next comic is then shown and marked right away.
            if (_currentIndex < _comicses.Length - 1)
            {
                var nextComics = _comicses[_currentIndex + 1];
                if (nextComics.ShowAfterLevel == "Comics5" &&
                    SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                    .GetPersistentResourceCount("comics" + nextComics.ShowAfterLevel) <= float.Epsilon)
                {
                    Show(nextComics);
                    SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                        .SavePersistentResourceCount("comics" + nextComics.ShowAfterLevel, 1);
                    return;                    
                }
            }
            
            // When nothing is chained, the music returns through a coroutine.
            StopAllCoroutines();
            StartCoroutine(EnableMusic());
        }

        private IEnumerator EnableMusic()
        {
            // Realtime wait, so the one-second delay is unaffected by Time.timeScale.
            yield return new WaitForSecondsRealtime(1);
            SceneSingleton<AudioManager>.Instance.PlayMusic(_mainTheme, MusicSwitchType.Delayed);
            Debug.Log("PlayMusic mainTheme");
        }
        
        public void PlaySound()
        {
            // Plays the sound configured for the comic currently shown.
            SceneSingleton<AudioManager>.Instance.PlaySound(null, _comicses[_currentIndex].Sound);
        }
        
        public void PauseSound()
        {
            SceneSingleton<AudioManager>.Instance.PauseMusic();
        }

        private void OnDestroy()
        {
            // The null-conditional lets teardown continue when the EventManager instance is
            // already gone.
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelUnlockEvent>(OnLevelUnlock);
            Preloader.PreloaderCloseHandler -= OnSceneLoaded;
        }

        public void NextStep()
        {
            // Searches the scene on every call and needs an active MegaraComics.Comics object to
            // be present.
            FindObjectOfType<MegaraComics.Comics>().MoveToNextStep();
        }
    }
}
