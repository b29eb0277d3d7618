/*
 * Level subclass that sets the camera size, decides when play may begin, and reports completion.
 * Init either starts the configured LevelStartTrigger and waits for its HANDLER_COMPLETED event,
 * or falls back to a one-second delay; both paths set CanStart and Started. The LevelEndTrigger is
 * always started. Its completion computes the star count and passes it to the static
 * LevelCompletedHandler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Level.Tutorial;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Common.Triggers;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;
using Vector2Int = Belmera.Utils.Vector2Int;

namespace Level
{
    public class LostArtifactsLevel : Belmera.Game.Level.Level
    {
        public static Action<int> LevelCompletedHandler;

        public bool CanStart => _canStart;

        private ITriggerHandler _startTrigger;
        private ITriggerHandler _endTrigger;

        private bool _canStart;

        protected override void Init()
        {
            base.Init();
            // Aspect ratio picks the orthographic size: 1920×1080 (1.78) gives 5.4, 1024×768
            // (1.33) gives 6.4, and exactly 1.5 keeps the scene's value.
            var w = ((float) Screen.width / (float) Screen.height);
            if ( w > 1.5f)
            {
                Camera.main.orthographicSize = 5.4f;
            }
            else if (w < 1.5f)
            {
                Camera.main.orthographicSize = 6.4f;
            }
            if (Application.isEditor)
            {
                // Cheats are switched on only when running in the editor.
                Belmera.Common.Cheats.Enabled = true;
            }
            Paused = false;
            AdvancedHighlight.ConcurrentGlows = 0;
            SceneSingleton<EventManager>.Instance.AddEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);

             if (((LostArtifactsLevelConfig) LevelConfig).LevelStartTrigger != null)
            {
               _startTrigger = ((LostArtifactsLevelConfig) LevelConfig).LevelStartTrigger.GetHandler();
                _startTrigger.Start();
            }
            else
            {
                StartCoroutine(Startlevel());
            }

            // LevelEndTrigger is used without a null check, so every config must set it.
            _endTrigger = ((LostArtifactsLevelConfig) LevelConfig).LevelEndTrigger.GetHandler();
            _endTrigger.Start();
        }

        private IEnumerator Startlevel()
        {
            yield return new WaitForSeconds(1f);
            _canStart = true;
            Started = true;
        }

        private void OnTriggerHandlerEvent(TriggerHandlerEvent triggerHandlerEvent)
        {
            if (triggerHandlerEvent.EventSubtype != TriggerHandlerEventType.HANDLER_COMPLETED)
            {
                return;
            }
            if (triggerHandlerEvent.Target == _startTrigger)
            {
                _canStart = true;
                Started = true;
            }

            if (triggerHandlerEvent.Target == _endTrigger)
            {
                // The handler is invoked only when something has subscribed to it.
                var starsCount =  LevelResultCalculator.CalculateStarsCount();
                LevelCompletedHandler?.Invoke(starsCount);
            }
        }

        /// <summary>
        /// Wraps a resource and an amount (default 1) in a ResourceValue and passes it to the level
        /// singleton's ModifyResourceCount.
        /// </summary>
        public void AddResources(Resource resource, float count = 1) 
        {
            var resourceValue = new ResourceValue();
            resourceValue.Resource = resource;
            resourceValue.Count = count;
            SceneSingleton<Belmera.Game.Level.Level>.Instance.ModifyResourceCount(resourceValue);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);
            // RenderedUnit.IsSceneLoaded is cleared as the level goes away.
            RenderedUnit.IsSceneLoaded = false;
        }
    }
}
