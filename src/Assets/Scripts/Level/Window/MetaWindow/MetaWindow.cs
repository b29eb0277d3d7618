/*
 * Meta window that, on Show, shrinks its content on narrower screens and refreshes every listed
 * artifact and achievement from saved progress.
 */
using Belmera.Common.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MetaWindow : Window
{
    [SerializeField] private Artifact[] artifacts;
    [SerializeField] private AchievementUI[] achievements;
    [SerializeField] private Transform content;
    [SerializeField] private GameObject[] collectorsContent;

    public override void Show()
    {
        // Example: 1280x1024 has aspect 1.25, below 1.5, so content is scaled by 0.84375.
        if ((float)Screen.width / Screen.height < 1.5f)
            content.localScale = Vector3.one * 0.84375f;
        base.Show();
        foreach (Artifact art in artifacts)
        {
            art.MetaOpened();
        }
        foreach (AchievementUI ach in achievements)
        {
            ach.MetaOpened();
        }
    }

    public override void Close()
    {
        base.Close();
    }
}
