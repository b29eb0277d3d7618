/*
 * Fills the quest detail panel from a QuestTable with the localized quest name followed by the
 * current stage's target, the progress bar, the stage reward and the "count / target" text. Each
 * value is read from the quest's stage at the moment Show is called.
 */
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Belmera.Common.Localization;

public class QuestWindow : MonoBehaviour
{
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Image progressBar;
    [SerializeField]
    private TextMeshProUGUI descriptionLabel;
    [SerializeField]
    private TextMeshProUGUI progressLabel;
    [SerializeField]
    private TextMeshProUGUI rewardLabel;

    public void Show(Sprite iconSprite, QuestTable quest)
    {
        icon.sprite = iconSprite;
        descriptionLabel.SetText(LocalizationManager.Instance.GetString(quest.QuestName) + " " + quest.GetTargetCount().ToString());
        progressBar.fillAmount = quest.GetProgress();
        rewardLabel.SetText(quest.GetReward().ToString());
        progressLabel.SetText(quest.GetStringState().ToString());
    }
}
