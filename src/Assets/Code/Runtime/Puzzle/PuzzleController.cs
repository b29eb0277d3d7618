/*
 * Tracks piece placement for one puzzle number and unlocks its play button when done. Awake
 * subscribes to PuzzlePiece's static placed event, and OnDestroy unsubscribes. Each placement with
 * a matching number is counted, and reaching piecesCount, or a stored "PuzzleCompleted" flag, runs
 * Complete. Complete wires the button to load sceneName and saves the flag.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class PuzzleController : MonoBehaviour
{
    [SerializeField] private int piecesCount;
    [SerializeField] private Button playButton;
    [SerializeField] private string sceneName;
    [Header("Номер пазла от 0 до 5")]
    [SerializeField] private int puzzleNum;

    private int placedCount;
    private bool isInited;

    private void OnEnable()
    {
        if (!isInited)
            return;
        // Refreshes the button from the saved flag each time the object is re-enabled.
        if (playButton != null)
            playButton.interactable = (int)ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                .GetPersistentResourceCount("PuzzleCompleted" + puzzleNum) > 0;
    }

    private void Awake()
    {
        PuzzlePiece.PiecePlacedHandler += OnPiecePlaced;
        // Count starts at zero. Pieces that are restored as placed in their own Start also raise
        // the event and are counted again.
        placedCount = 0;
        if (playButton != null)
            playButton.interactable = false;
        if ((int)ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                .GetPersistentResourceCount("PuzzleCompleted" + puzzleNum) > 0)
            Complete();
        isInited = true;
    }

    private void OnDestroy()
    {
        PuzzlePiece.PiecePlacedHandler -= OnPiecePlaced;
    }

    private void OnPiecePlaced(int puzzleNum)
    {
        if (this.puzzleNum != puzzleNum)
            return;
        // Only exact equality triggers Complete, so extra placements past piecesCount do not call
        // it again.
        placedCount++;
        if (placedCount == piecesCount)
            Complete();
    }

    private void Complete()
    {
        // The completion flag is saved inside this null check, so without a play button nothing is
        // stored.
        if (playButton != null)
        {
            playButton.interactable = true;
            // Clearing listeners first keeps repeated Complete calls from adding duplicate scene
            // switches.
            playButton.onClick.RemoveAllListeners();
            playButton.onClick.AddListener(() => SceneSingleton<SceneSwitcher>.Instance.SwitchScene(sceneName));
            ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                .SavePersistentResourceCount("PuzzleCompleted" + puzzleNum, 1);
        }
    }
}
