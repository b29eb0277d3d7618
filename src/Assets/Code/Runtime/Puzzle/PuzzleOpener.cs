/*
 * Switches the view between the map and one puzzle. OpenPuzzle hides every map object and shows
 * the puzzle at an index plus the puzzle canvas, and ClosePuzzle undoes this.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class PuzzleOpener : MonoBehaviour
{
    [SerializeField] private List<GameObject> mapObjects;
    [SerializeField] private List<GameObject> puzzleObjects;
    [SerializeField] private GameObject puzzleCanvas;

    private int puzzleIndex;

    public void OpenPuzzle(int num)
    {
        foreach (var mapObject in mapObjects)
        {
            mapObject.SetActive(false);
        }

        // The index is kept so ClosePuzzle hides the same puzzle. It must be a valid index into
        // puzzleObjects.
        puzzleIndex = num;
        puzzleObjects[puzzleIndex].SetActive(true);
        puzzleCanvas.SetActive(true);
    }

    public void ClosePuzzle()
    {
        foreach (var mapObject in mapObjects)
        {
            mapObject.SetActive(true);
        }
        puzzleObjects[puzzleIndex].SetActive(false);
        puzzleCanvas.SetActive(false);
    }
}
