/*
 * Options window. Show snapshots the profile's settings and mirrors them into the sliders and
 * toggles. Each control handler writes the profile at once, calls SetActiveProfile with the
 * player's name and pushes the change to the audio, screen-size or cursor manager. Discard
 * restores the snapshot and closes. Close raises TutorialChangeHandler when the stored tutorial
 * flag differs from its value at Show.
 */
using UnityEngine;
using UnityEngine.UI;
using Belmera.Common.Audio;
using Belmera.Common.Profiles;
using Profile;
using Belmera.Utils.Singleton;
using GameCursor;

public class Options : Window
{
    /// <summary>
    /// Raised only from Close, with the toggle state, when the stored tutorial flag changed since
    /// Show.
    /// </summary>
    public static System.Action<bool> TutorialChangeHandler;

    [SerializeField] private Window _tutorConfirmationsWindow;
    [SerializeField] private Slider _soundSlider;
    [SerializeField] private Slider _musicSlider;
    [SerializeField] private Toggle _fullscreenToggle;
    [SerializeField] private Toggle _tutorialToggle;
    [SerializeField] private Toggle _cursorToggle;

    /// <summary>
    /// Snapshot taken in Show. Discard uses it to restore the settings, and CloseWithEnabledTutor
    /// and Close use it to detect a tutorial change.
    /// </summary>
    private bool _initialFullscreen;
    private bool _initialTutorial;
    private bool _initialCursor;
    private float _initialSound;
    private float _initialMusic;

    public override void Show()
    {
        base.Show();
        LostArtifactsPlayerProfile playerProfile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>();
        _initialMusic = playerProfile.MusicVolume;
        _initialSound = playerProfile.SoundVolume;
        _initialFullscreen = playerProfile.Fullscreen;
        _initialCursor = playerProfile.SystemCursor;
        // The tutorial flag is a float persistent resource, and any value above float.Epsilon
        // counts as on.
        _initialTutorial = playerProfile.GetPersistentResourceCount("tutorial") > float.Epsilon;

        _soundSlider.value = _initialSound;
        _musicSlider.value = _initialMusic;
        _fullscreenToggle.isOn = _initialFullscreen;
        _tutorialToggle.isOn = _initialTutorial;
        // The cursor toggle is inverted: on means the system cursor is not used.
        _cursorToggle.isOn = !_initialCursor;
    }

    public void OnSoundChange(float value)
    {
        // Writes the profile, re-applies it by player name, then sets the live volume. The music,
        // tutorial and cursor handlers follow the same pattern.
        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().SoundVolume = value;
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<LostArtifactsPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().PlayerName);
        SceneSingleton<AudioManager>.Instance.SetSoundVolume(value);
    }

    public void OnMusicChange(float value)
    {
        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().MusicVolume = value;
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<LostArtifactsPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().PlayerName);
        SceneSingleton<AudioManager>.Instance.SetMusicVolume(value);
    }

    public void OnFullscreenChange()
    {
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<LostArtifactsPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().PlayerName);
        // Compares the stored flag with the toggle before overwriting it, so the screen size is
        // rechecked only when the value actually changes.
        bool needCheck = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().Fullscreen != _fullscreenToggle.isOn;
        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().Fullscreen = _fullscreenToggle.isOn;
        if (!needCheck)
            return;
        SceneSingleton<ScreensizeManager>.Instance.CheckScreenSize();
    }

    public void OnTutorialChange()
    {
        // Stored as 1 or 0 so that Show and Close read it back through the Epsilon test.
        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().SavePersistentResourceCount("tutorial", _tutorialToggle.isOn ? 1f : 0f);
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<LostArtifactsPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().PlayerName);
    }

    public void OnCursorChange()
    {
        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().SystemCursor = !_cursorToggle.isOn;
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<LostArtifactsPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().PlayerName);
        SceneSingleton<CursorManager>.Instance.UpdateSystemCursor();
    }

    public void ResetProfileProgress()
    {
        // Only calls ResetAllResults on the active profile.
        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().ResetAllResults();
    }

    public void Discard()
    {
        LostArtifactsPlayerProfile playerProfile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>();
        // Restores each snapshotted setting in the profile, then in the audio and cursor managers.
        playerProfile.SoundVolume = _initialSound;
        playerProfile.MusicVolume = _initialMusic;
        playerProfile.SystemCursor = _initialCursor;
        playerProfile.SavePersistentResourceCount("tutorial", _initialTutorial ? 1f : 0f);
        SceneSingleton<AudioManager>.Instance.SetSoundVolume(_initialSound);
        SceneSingleton<AudioManager>.Instance.SetMusicVolume(_initialMusic);
        SceneSingleton<CursorManager>.Instance.UpdateSystemCursor();
        // Fullscreen is written and the screen rechecked only when it differs from the snapshot,
        // as in OnFullscreenChange.
        if (_initialFullscreen != SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().Fullscreen)
        {
            playerProfile.Fullscreen = _initialFullscreen;
            SceneSingleton<ScreensizeManager>.Instance.CheckScreenSize();
        }
        // Re-applies the profile once after all restores. The Close that follows finds the
        // restored tutorial flag equal to the snapshot, so it raises no TutorialChangeHandler.
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<LostArtifactsPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().PlayerName);
        Close();
    }

    public void CloseWithEnabledTutor()
    {
        // Turning the tutorial on, when it was off at Show, opens the confirmation window if one
        // is assigned and leaves this window open. Every other case closes directly.
        if (!_initialTutorial && _tutorialToggle.isOn && _tutorConfirmationsWindow != null)
        {
            _tutorConfirmationsWindow.Show();
        }
        else
        {
            Close();
        }
    }

    public override void Close()
    {
        // Compares the snapshot with the stored flag, not with the toggle. Example: off at Show,
        // then toggled on so OnTutorialChange saved 1, raises the handler with true.
        if (_initialTutorial != (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetPersistentResourceCount("tutorial") > float.Epsilon))
        {
            TutorialChangeHandler?.Invoke(_tutorialToggle.isOn);
        }
        base.Close();
    }
}
