/*
 * Level briefing window. After 1.5 s of real time, Start fills one goal row per win condition,
 * sets the title to the localized "Level" plus the level number, and shows itself with the black
 * rect. Close adds one unit of briefingResource to the level, invokes the static
 * BriefingCloseHandler, and then closes the base window.
 */
using System.Collections;
using Belmera.Common.Localization;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using System.Linq;
using UnityEngine;

public class Briefing : Window
{
    public static System.Action BriefingCloseHandler;
    [SerializeField] private TMPro.TextMeshProUGUI title;
    [SerializeField] private BriefingGoal[] goals;
    [SerializeField] private BriefingDevTime briefingDevTime;
    [SerializeField] private Resource briefingResource;

    private IEnumerator Start()
    {
        yield return new WaitForSecondsRealtime(1.5f);
        // The "as" cast yields null for any other config type, and the next line would then throw.
        var lostArtefactsLevelConfig = SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig as Level.LostArtifactsLevelConfig;
        LevelCondition[] winConditions = lostArtefactsLevelConfig.WinConditions.ToArray();

        // goals must have at least as many entries as there are win conditions. Extra goal rows
        // are never shown.
        for (int i = 0; i < winConditions.Length; i++)
        {
            goals[i].Show(winConditions[i]);
        }

        title.SetText(SceneSingleton<LocalizationManager>.Instance.GetString("Level") + " " + lostArtefactsLevelConfig.LevelNum);
        base.Show();
        SceneSingleton<BlackRect>.Instance.Show();
    }

    public override void Close()
    {
        ResourceValue resourceValue = new ResourceValue();
        resourceValue.Resource = briefingResource;
        resourceValue.Count = 1;

        SceneSingleton<Belmera.Game.Level.Level>.Instance.ModifyResourceCount(resourceValue);
        
        BriefingCloseHandler?.Invoke();
        base.Close();
    }
}
