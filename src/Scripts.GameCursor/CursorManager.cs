/*
 * Swaps the hardware cursor between a normal and an active texture in response to level-object and
 * cursor-button mouse events, unless the active profile asks for the system cursor. Init applies
 * the profile setting and subscribes both handlers to the scene event manager, and OnDestroy
 * unsubscribes them. Every texture change goes through ShowCursor, which re-reads the profile flag
 * so the system cursor is never overwritten by an event.
 */
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace GameCursor
{
	public class CursorManager : ApplicationSingleton<CursorManager>
	{
		[SerializeField]
		private Texture2D _normalCursor;

		[SerializeField]
		private Texture2D _activeCursor;

		protected override void Init()
		{
			UpdateSystemCursor();
			SceneSingleton<EventManager>.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEvent);
			SceneSingleton<EventManager>.Instance.AddEventListener<CursorButtonEvent>(OnCursorButtonEvent);
		}

		protected override void OnDestroy()
		{
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEvent);
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<CursorButtonEvent>(OnCursorButtonEvent);
		}

		private void OnCursorButtonEvent(CursorButtonEvent cursorButtonEvent)
		{
			// Only MouseOut restores the normal cursor; every other button subtype switches to the
			// active one.
			ShowCursor((cursorButtonEvent.EventSubtype == CursorButtonEventType.MouseOut) ? _normalCursor : _activeCursor);
		}

		private void OnLevelMouseEvent(LevelMouseEvent levelMouseEvent)
		{
			Belmera.Game.LevelObject.LevelObject levelObject = levelMouseEvent.Target as Belmera.Game.LevelObject.LevelObject;
			if (levelObject == null)
			{
				return;
			}
			if (levelMouseEvent.EventSubtype == LevelMouseEventType.MouseExit)
			{
				ShowCursor(_normalCursor);
			}
			else
			{
				// A hovered object with no current state or an empty task list leaves the cursor
				// unchanged, so only objects with tasks show the active texture.
				if (levelObject.CurrentState?.Tasks == null || levelObject.CurrentState.Tasks.Count == 0)
				{
					return;
				}
				ShowCursor(_activeCursor);
			}
		}

		public void UpdateSystemCursor()
		{
			if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().SystemCursor)
			{
				// A null texture hands the cursor back to the operating system's default.
				UnityEngine.Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
			}
			else
			{
				// The (2,2) hotspot is the same one ShowCursor uses, so the click point stays put
				// when textures swap.
				UnityEngine.Cursor.SetCursor(_normalCursor, new Vector2(2f, 2f), CursorMode.Auto);
			}
		}

		private void ShowCursor(Texture2D cursorTexture)
		{
			if (!SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().SystemCursor)
			{
				UnityEngine.Cursor.SetCursor(cursorTexture, new Vector2(2f, 2f), CursorMode.Auto);
			}
		}
	}
}
