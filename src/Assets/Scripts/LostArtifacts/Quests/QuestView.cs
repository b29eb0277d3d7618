/*
 * Shows one quest's entry: when the quest is unlocked, it reveals the button, plays the building's
 * "fixed" animation and fills in the progress text and bar. ShowWindow opens the shared
 * QuestWindow for this quest.
 */
using Belmera.Utils.Singleton;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestView : MonoBehaviour
{
    private List<AchievementView> achievements;
    [SerializeField]
    private QuestTable quest;
    [SerializeField]
    private TextMeshProUGUI text;
    [SerializeField]
    private GameObject button;
    [SerializeField]
    private Image progressbar;
    [SerializeField]
    private QuestWindow questWindow;
    [SerializeField]
    private Animator buildingAnimator;

    private IEnumerator Start()
    {
        // Waiting one frame lets other components run their own Start before the child views and
        // the quest are read.
        yield return null;
        achievements = GetComponentsInChildren<AchievementView>().ToList();
        if (quest.IsUnlocked())
        {
            button.SetActive(true);
            buildingAnimator.Play("fixed");
            text.SetText(quest.GetStringState());
            progressbar.fillAmount = quest.GetProgress();
        }
    }

    public void ShowWindow()
    {
        questWindow.gameObject.SetActive(true);
        // The window reuses the button's sprite as its icon; it is activated before Show fills it.
        questWindow.Show(button.GetComponent<Image>().sprite, quest);
    }
}
