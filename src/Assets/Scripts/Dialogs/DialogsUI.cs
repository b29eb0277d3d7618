/*
 * Shows level dialogs one at a time in portrait-and-text slots and queues any that arrive while
 * one is open. Once the briefing closes, or ForceShow is called, dialogs without a trigger are
 * shown and triggered ones start listening; their LevelConditionEvents then arrive here.
 * ShowDialog displays only the head of _dialogsQueue and pauses the level and the mouse. Hide
 * drops the head and replays the rest, so the next dialog appears. _showedDialogs records what has
 * actually been displayed, and IsAllDialogsShown checks against it.
 */
using System;
using System.Linq;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;

using System.Collections.Generic;
using Belmera.Common.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Level.Dialogs
{
    public class DialogsUI : MonoBehaviour
    {
        /// <summary>
        /// The image, text and window lists are indexed by the same slot number, so each needs an
        /// entry for every slot _currentImage can reach.
        /// </summary>
        [SerializeField]
        private List<Image> _dialogImages;

        [SerializeField]
        private List<TextMeshProUGUI> _dialogTexts;

        [SerializeField]
        private List<GameObject> _dialogWindows;

        [SerializeField]
        private GameObject _window;

        [SerializeField]
        private AudioData _sound;

        /// <summary>
        /// The head of the queue is the dialog on screen; later entries wait for Hide.
        /// </summary>
        private Queue<Dialog> _dialogsQueue;
        /// <summary>
        /// Holds every dialog that reached the display path; it is used to skip repeats and by
        /// IsAllDialogsShown.
        /// </summary>
        private List<Dialog> _showedDialogs;
        /// <summary>
        /// Holds the current dialog's index in the level config, which is sent with DialogEvent; a
        /// value of 0 selects the delayed display path.
        /// </summary>
        private int _dialogIndex;
        /// <summary>
        /// Slot used by the next dialog; standard dialogs alternate it between 0 and 1.
        /// </summary>
        private int _currentImage;

        private void Awake()
        {
            // Everything starts hidden until a dialog is shown.
            _window.SetActive(false);

            foreach (var image in _dialogImages)
            {
                image.gameObject.SetActive(false);
            }

            _dialogsQueue = new Queue<Dialog>();
            _showedDialogs = new List<Dialog>();

            // Dialogs start only after the briefing closes; OnDestroy removes this subscription.
            Briefing.BriefingCloseHandler += OnBriefingClosed;
        }

        void OnDestroy()
        {
            // The null-conditional covers teardown where the EventManager singleton may already be
            // gone.
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelConditionEvent>(OnLevelConditionEvent);
            Briefing.BriefingCloseHandler -= OnBriefingClosed;
        }

        /// <summary>
        /// Runs the same start-up path as closing the briefing.
        /// </summary>
        public void ForceShow()
        {
            OnBriefingClosed();
        }
        
        
        private void OnBriefingClosed()
        {
            // Level condition events are listened to only from this point on.
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelConditionEvent>(OnLevelConditionEvent);

            foreach (Dialog dialog in SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.Dialogs)
            {
                if (dialog.Trigger == null)
                {
                    // _dialogIndex keeps its initial 0 unless an earlier dialog set it. In that
                    // case the dialog goes through the 0.5 s delayed Show coroutine instead of
                    // appearing at once.
                    if (_dialogIndex == 0)
                    {
                        StartCoroutine(Show(dialog));
                    }
                    else
                    {
                        ShowDialog(dialog);
                    }
                }
                else
                {
                    // The trigger asset is matched by a substring of its name. Mouse input stays
                    // blocked until Hide releases it.
                    if (dialog.Trigger.name.Contains("HeroArriveAtStart"))
                    {
                        SceneSingleton<Belmera.Game.Level.Level>.Instance.IgnoreMouse = true;
                    }

                    dialog.StartListen();
                }
            }
        }

        private void OnLevelConditionEvent(LevelConditionEvent levelConditionEvent)
        {
            if (SceneSingleton<Belmera.Game.Level.Level>.Instance == null)
            {
                return;
            }
            
            foreach (Dialog dialog in SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.Dialogs)
            {
                // Only the dialog the event targets counts, and only if it was never displayed and
                // isn't already waiting.
                if (levelConditionEvent.Target != dialog || _showedDialogs.Contains(dialog) ||
                    _dialogsQueue.Contains(dialog))
                {
                    continue;
                }
                
                // For example, a target that is third in the config gets _dialogIndex 2 and is
                // shown without delay; only the first dialog gets the delay. The method stops
                // after the first match.
                _dialogIndex = SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.Dialogs.ToList().IndexOf(dialog);

                if (_dialogIndex == 0)
                {
                    StartCoroutine(Show(dialog));
                    return;
                }
                else
                {
                    ShowDialog(dialog);
                    return;
                }
            }
        }

        private System.Collections.IEnumerator Show(Dialog dialog)
        {
            // The realtime wait keeps working even when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(0.5f);
            ShowDialog(dialog);
        }

        private void ShowDialog(Dialog dialog)
        {
            if (_showedDialogs.Contains(dialog) && _dialogsQueue.Contains(dialog))
            {
                return;
            }
            
            // Queue order is the display order.
            _dialogsQueue.Enqueue(dialog);

            // Another dialog is on screen, so this one waits until Hide replays the queue.
            if (_dialogsQueue.Count > 1)
            {
                return;
            }

            _dialogIndex = SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.Dialogs.ToList().IndexOf(dialog);

            foreach (var image in _dialogImages)
            {
                image.gameObject.SetActive(false);
            }

            foreach (var window in _dialogWindows)
            {
                window.SetActive(false);
            }

            if (dialog.Position != DialogPosition.STANDARD)
            {
                // A positioned dialog takes its slot from its enum value; for example, a Position
                // of 2 uses slot 1.
                _currentImage = (int) dialog.Position - 1;
            }

            // The level and mouse stay paused while the dialog is open; Hide re-enables the mouse.
            SceneSingleton<Belmera.Game.Level.Level>.Instance.Started = false;
            SceneSingleton<Belmera.Game.Level.Level>.Instance.IgnoreMouse = true;
            
            // A dialog without its own image leaves the slot showing the sprite it last had.
            if (dialog.Image != null)
            {
                _dialogImages[_currentImage].sprite = dialog.Image;
            }
            
            _dialogImages[_currentImage].SetNativeSize();
            _dialogImages[_currentImage].gameObject.SetActive(true);

            _dialogWindows[_currentImage].SetActive(true);
            _dialogTexts[_currentImage].text = SceneSingleton<LocalizationManager>.Instance.GetString(dialog.Text);
            _window.SetActive(true);

            // The head is the dialog just displayed, so only standard dialogs flip the slot.
            // Consecutive standard dialogs therefore alternate sides: slot 0, then 1, then 0.
            if (_dialogsQueue.Peek().Position == DialogPosition.STANDARD)
            {
                _currentImage = _currentImage == 0 ? 1 : 0;
            }
            
            SceneSingleton<EventManager>.Instance.DispatchEvent(
                new DialogEvent(DialogEventType.Show, _dialogIndex));
            
            // A dialog is marked as shown only here, when it is actually displayed, not when it is
            // queued.
            _showedDialogs.Add(dialog);
            SceneSingleton<Tooltip>.Instance.Hide();

            if (_sound != null)
            {
                SceneSingleton<AudioManager>.Instance.PlaySound(null, _sound);
            }
            else
            {
                Debug.LogError("Dialog sound is null", gameObject);
            }
        }

        public void Hide()
        {
            // The mouse is freed before the queue advances; a following dialog blocks it again.
            SceneSingleton<Belmera.Game.Level.Level>.Instance.IgnoreMouse = false;

            SceneSingleton<EventManager>.Instance.DispatchEvent(
                new DialogEvent(DialogEventType.Hide, _dialogIndex));
            
            // Removes the dialog just closed. Dequeue on an empty queue throws
            // InvalidOperationException, so a dialog must be open.
            _dialogsQueue.Dequeue();

            if (_dialogsQueue.Count > 0)
            {
                // The remaining dialogs are run through ShowDialog again. The first finds an empty
                // queue and is displayed; the rest see Count > 1 and queue behind it in their old
                // order.
                var queued = _dialogsQueue.ToList();
                _dialogsQueue.Clear();
                queued.ForEach(ShowDialog);
            }
            else
            {
                foreach (var image in _dialogImages)
                {
                    image.gameObject.SetActive(false);
                }

                foreach (var window in _dialogWindows)
                {
                    window.SetActive(false);
                }

                // The last dialog has closed, so every slot and overlay is hidden.
                SceneSingleton<BlackRect>.Instance.Hide();
                _window.SetActive(false);

                try
                {
                    // The level resumes only when the start button is visible and the level is a
                    // LostArtifactsLevel that can start. If the lookup or the cast throws, the
                    // exception is swallowed and Started stays false.
                    if (FindObjectOfType<StartButton>().IsShowed && ((LostArtifactsLevel) SceneSingleton<Belmera.Game.Level.Level>.Instance).CanStart)
                    {
                        SceneSingleton<Belmera.Game.Level.Level>.Instance.Started = true;
                    }
                }
                catch
                {
                }
            }
        }

        public bool IsAllDialogsShown()
        {
            // Returns true when every configured dialog has been displayed; a level with no
            // dialogs also gives true.
            return SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.Dialogs.Cast<Dialog>()
                .All(dialog => _showedDialogs.Contains(dialog));
        }
    }
}
