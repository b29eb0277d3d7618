/*
 * Plays a sequence of splash images read from a logo folder two levels above the streaming assets
 * path, then switches to the Main scene. Start parses config.csv into a queue. LoadSplashes loads
 * a sprite for every queued entry, then starts ShowNextSplash, which dequeues and fades each one
 * in turn. A click fades out the current image and reloads what remains of the queue; an entry
 * that was already dequeued is skipped.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using Profile;
using Belmera.Common;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class SplashManager : MonoBehaviour {

    private class SplashImage {

        public string ImageName;

        public float Duration;

        public Sprite Image;

        public bool Stretch;

    }

    [SerializeField]
    private Image _logo;

    public const string MAIN_SCENE = "Main";

    private Queue<SplashImage> _splashes;

    private Coroutine _splashCoroutine;

    private bool _canSkip;

    private void Awake() {
        _canSkip = true;
        LostArtifactsPlayerProfile.Initialize();
        // Reads the active profile's player name and activates the profile with that name.
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<LostArtifactsPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().PlayerName);
        
        StartCoroutine(WaitLocalizationLoad());
        
        // A marker file named LostArtifactsWantsToCheat in streaming assets turns cheats on.
        if (File.Exists(Path.Combine(Application.streamingAssetsPath, "LostArtifactsWantsToCheat"))) {
            Cheats.Enabled = true;
        }
        
    }

    private IEnumerator WaitLocalizationLoad()
    {
        // Polls each frame until the manager exists and reports initialized, then waits one more
        // frame before setting the window title.
        while (SceneSingleton<LocalizationManager>.Instance == null || !LocalizationManager.IsInited)
        {
            yield return null;
        }

        yield return null;
        
        Debug.LogError(SceneSingleton<LocalizationManager>.Instance.GetString("application_name"));
        ScreensizeManager.SetWindowTitle(SceneSingleton<LocalizationManager>.Instance.GetString("application_name"));
    }

    // Start is called before the first frame update
    private void Start() {
        _splashes = new Queue<SplashImage>();
        var dir = new DirectoryInfo(Application.streamingAssetsPath);
        var logoPath = Path.Combine(Path.Combine(dir.Parent.Parent.ToString(), "logo"), "config.csv");
        var config = File.ReadAllLines(logoPath);
        // Each line is name;duration;stretch, and blank lines and lines starting with # are
        // skipped. For example, "a.png;2.5;true" gives a 2.5 second stretched splash. The
        // invariant culture requires a '.' decimal separator, and a malformed line throws.
        foreach (string t in config) {
            if (t.Length == 0 || t[0] == '#') {
                continue;
            }

            var splash = new SplashImage();
            string[] tempData = t.Split(new[] {';'});
            splash.ImageName = tempData[0];
            splash.Duration = float.Parse(tempData[1], System.Globalization.CultureInfo.InvariantCulture);
            splash.Stretch = bool.Parse(tempData[2]);
            _splashes.Enqueue(splash);
        }

        _splashCoroutine = StartCoroutine(LoadSplashes(_splashes));
    }

    private IEnumerator LoadSplashes(IEnumerable<SplashImage> splashes) {
        foreach (var splash in splashes) {
            var dir = new DirectoryInfo(Application.streamingAssetsPath);
            var localFile = new WWW("file://" + Path.Combine(dir.Parent.Parent.ToString(), "logo/" + splash.ImageName));
            yield return localFile;
            // LoadImageIntoTexture resizes this 1x1 texture to the loaded image. The sprite uses
            // the full texture with its pivot at the bottom-left.
            var tempTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            localFile.LoadImageIntoTexture(tempTexture);
            localFile.Dispose();
            splash.Image = Sprite.Create(tempTexture, new Rect(0, 0, tempTexture.width, tempTexture.height), Vector2.zero);
        }

        _splashCoroutine = StartCoroutine(ShowNextSplash());
    }

    /// <summary>
    /// _canSkip blocks further clicks during the 0.2 second fade.
    /// </summary>
    public void ClickSplash() {
        if (!_canSkip) {
            return;
        }

        _canSkip = false;
        if (_splashCoroutine != null) {
            // The stopped coroutine is either LoadSplashes or ShowNextSplash, whichever
            // _splashCoroutine currently holds.
            StopCoroutine(_splashCoroutine);
        }
        StartCoroutine(ShowNextSplashClick());
    }

    private IEnumerator ShowNextSplashClick() {
        _logo.DOFade(0, 0.2f);
        yield return new WaitForSeconds(0.2f);
        // Restarts loading for the entries still queued, which reloads their images from disk.
        _splashCoroutine = StartCoroutine(LoadSplashes(_splashes));
        _canSkip = true;
    }

    private IEnumerator ShowNextSplash() {
        while (_splashes.Count > 0) {
            var splash = _splashes.Dequeue();
            _logo.sprite = splash.Image;
            if (splash.Stretch) {
                // A stretched splash fills this object's rect, which requires this transform to be
                // a RectTransform.
                _logo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (transform as RectTransform).rect.width);
                _logo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (transform as RectTransform).rect.height);
            }
            else {
                _logo.SetNativeSize();
            }

            _logo.color = Color.white;
            _logo.DOFade(1, 0.5f);
            yield return new WaitForSeconds(splash.Duration);
            _logo.DOFade(0, 0.5f);
            // Waits one second: the 0.5 second fade-out, then a pause.
            yield return new WaitForSeconds(1f);
        }

        SceneSingleton<SceneSwitcher>.Instance.SwitchScene(MAIN_SCENE);
    }

}
