/*
 * Draggable jigsaw piece on a 2D sprite. On Start it unlocks if its level was completed with three
 * stars or the puzzle cheat is on. A saved piece or puzzle snaps straight into place. Otherwise
 * the piece gets a random quarter-turn rotation, a random position and an outline. Dragging moves
 * it by pointer deltas in world space, clicking rotates it, and it snaps into a spawned place
 * marker when close and upright. Placing saves the piece and raises the static event that
 * PuzzleController counts.
 */
using System;
using Profile;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;

public class PuzzlePiece : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler
{
    /// <summary>
    /// Carries the puzzle number, so listeners filter by puzzle.
    /// </summary>
    public static Action<int> PiecePlacedHandler;

    [SerializeField] private string puzzleResourceName;
    [Header("Номер пазла от 0 до 5")]
    [SerializeField] private int puzzleNum;
    [SerializeField, ColorUsage(true, true)]  private Color color;
    [SerializeField] private float minDistance;
    [SerializeField] private GameObject placePrefab;

    private Material material;
    private static readonly int Thinkness = Shader.PropertyToID("_OutlineThinkness");
    private static readonly int Color = Shader.PropertyToID("_OutlineColor");
    private static readonly int OutlineEnabled = Shader.PropertyToID("_OutlineEnabled");
    private const float MAX_Y_POS = 10f;

    private bool isDragged;
    private bool isPlaced;
    private float outlineThinkness;
    private Transform place;
    private bool isUnlocked;
    private int puzzleIndx;
    private int levelNum;
    private Vector2 lastMousePosition;

    private void Start()
    {
        // The GameObject name must be an integer index, for example "3". Any other name throws.
        puzzleIndx = int.Parse(gameObject.name);
        // Puzzle 2, piece 3 gives 23 and reads "Level 23". Puzzle 5, piece 1 gives 51, which is
        // above 50, so it reads "Level bonus 1".
        levelNum = puzzleNum * 10 + puzzleIndx;
        var sceneName = levelNum > 50 ? "Level bonus " + puzzleIndx : "Level " + levelNum;
        var levelResult =
            ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>().GetLevelResult(sceneName);
        // Unlocking needs both completion and at least three stars.
        isUnlocked = levelResult.Complete && levelResult.StarsCount >= 3;
        isUnlocked |= PuzzleCheat.Enabled;
        gameObject.SetActive(isUnlocked);
        // A piece counts as placed when its whole puzzle is done or when it was saved on its own.
        isPlaced = (int)ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                       .GetPersistentResourceCount("PuzzleCompleted" + puzzleNum) > 0;
        isPlaced |= (int)ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                        .GetPersistentResourceCount("PieceCompleted" + levelNum) > 0;
        material = GetComponent<SpriteRenderer>().material;
        // The marker is spawned at the piece's scene position before scrambling, so that position
        // becomes the snap target.
        if (place == null)
            place = Instantiate(placePrefab, transform.position, Quaternion.identity).transform;
        if (isPlaced)
        {
            PlacePiece();
            return;
        }

        GetComponent<PolygonCollider2D>().enabled = true;
        // Loose pieces stack by index. Placed pieces drop to -1, behind them.
        GetComponent<SpriteRenderer>().sortingOrder = puzzleIndx;
        material.SetFloat(OutlineEnabled, 1);
        // The integer Range returns 1 to 3, so a loose piece always starts turned 90, 180 or 270
        // degrees and never upright.
        var rotationAmount = UnityEngine.Random.Range(1, 4);
        Rotate(rotationAmount);
        // This puts x in -0.5..1.5 and y in -1.5..2.5 world units.
        transform.position = new Vector3(UnityEngine.Random.Range(1f, 3f) - 1.5f,
            UnityEngine.Random.Range(1f, 5f) - 2.5f, 0);
        outlineThinkness = material.GetFloat(Thinkness);
        material.SetColor(Color, color);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The drag start point is stored so OnDrag can move the piece by deltas.
        lastMousePosition = Camera.main.ScreenToWorldPoint(eventData.position);
        isDragged = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isPlaced)
            return;
        Vector2 mousePosition = Camera.main.ScreenToWorldPoint(eventData.position);
        Vector2 dPos = mousePosition - lastMousePosition;
        // Pointer positions more than 5.2 units from the origin on either axis are skipped without
        // updating lastMousePosition, so the piece catches up once the pointer comes back.
        if (System.Math.Abs(mousePosition.x) > 5.2f || System.Math.Abs(mousePosition.y) > 5.2f)
            return;

        var newPos = transform.position + new Vector3(dPos.x, dPos.y, transform.position.z);

        transform.position = newPos;
        lastMousePosition = mousePosition;
        // Snapping needs a distance below minDistance and a z angle that rounds to a multiple of
        // 360, meaning upright.
        if (Vector3.Distance(transform.position, place.position) < minDistance)
        {
            if (Mathf.RoundToInt(transform.rotation.eulerAngles.z) % 360 == 0)
            {
                PlacePiece();
            }
        }
    }
    
    private void PlacePiece()
    {

        transform.position = place.position;


        GetComponent<PolygonCollider2D>().enabled = false;
        // The event is raised before isPlaced is set, so listeners count this piece right away.
        PiecePlacedHandler?.Invoke(puzzleNum);
        isPlaced = true;
        GetComponent<SpriteRenderer>().sortingOrder = -1;
        material.SetFloat(OutlineEnabled, 0);
        // Uses the same key as Start reads, so the placement survives reloads.
        var resourceNum = puzzleNum * 10 + puzzleIndx;
        ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
            .SavePersistentResourceCount("PieceCompleted" + resourceNum, 1);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void Unlock()
    {
        isUnlocked = true;
        gameObject.SetActive(true);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click while isDragged is set does not rotate and only clears the flag, so ending a
        // drag does not also turn the piece.
        if (!isDragged)
            Rotate();
        isDragged = false;
    }

    private void Rotate(float count = 1)
    {
        // Turns the piece in place by -90 degrees per step around its own position.
        transform.RotateAround(transform.position, Vector3.forward, -90 * count);
        // After turning, a local y above MAX_Y_POS is pulled down by one unit.
        if (transform.localPosition.y > MAX_Y_POS)
            transform.localPosition -= Vector3.up;
    }

    public void SwapPosition(PuzzlePiece other)
    {
        var pos = transform.localPosition;
        var otherPos = other.transform.localPosition;
        other.transform.localPosition = pos;
        transform.localPosition = otherPos;
    }
}
