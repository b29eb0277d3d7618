/*
 * Shows one achievement icon on the map. When it is enabled and the active profile marks the
 * achievement complete, it switches to the unlocked sprite. Pointer enter and exit open and close
 * the shared tooltip for that achievement.
 */
using Level;
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class AchievementView : MonoBehaviour , IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField] private Achievements achievement;
	[SerializeField] private Sprite           unlockedSprite;
	

	public Achievements Achievement => achievement;

	public void OnPointerEnter(PointerEventData eventData)
	{
		SceneSingleton<Tooltip>.Instance.Show(Achievement, gameObject);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		SceneSingleton<Tooltip>.Instance.ForceHide();
	}

	void OnEnable()
	{
		// The check runs on every enable, so the icon is refreshed after completion whenever the
		// object is reactivated. An incomplete achievement keeps the sprite it already has.
		if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().IsAchievementComplete(Achievement.ToString()))
		{
			GetComponent<Image>().sprite = unlockedSprite;
		}
	}

	void Start()
	{
		
	}
}
