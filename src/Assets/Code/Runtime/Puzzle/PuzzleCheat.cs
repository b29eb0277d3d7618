/*
 * With game cheats on, F2 toggles the static PuzzleCheat.Enabled flag. Turning it on activates
 * every listed puzzle piece, and PuzzlePiece also reads the flag in its Start to treat pieces as
 * unlocked.
 */
using Belmera.Common;
using UnityEngine;

public class PuzzleCheat : MonoBehaviour
{
    public static bool Enabled;

    [SerializeField] private GameObject[] puzzlePieces;

    private void Start()
    {
        if (!Cheats.Enabled)
        {
            // Disabling the component stops Update, so F2 has no effect without cheats.
            enabled = false;
            return;
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F2))
        {
            Enabled = !Enabled;
            Debug.LogError("Puzzle cheat enabled =" + Enabled);

            if (Enabled)
            {
                foreach (var puzzlePiece in puzzlePieces)
                {
                    puzzlePiece.gameObject.SetActive(true);
                }
            }
        }

    }
}
