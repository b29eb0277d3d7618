/*
 * Shows the segments of a laser beam according to which gems are on. Each gem lights the next
 * stretch of the path only when all earlier gems are on. SetGemState receives switch changes and
 * refreshes the rays after a short delay. A change of the left gem runs a blink that briefly shows
 * ray3b in place of ray3 and ray4.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class LaserController : MonoBehaviour
{
    [SerializeField]
    private GameObject ray1;

    [SerializeField]
    private GameObject ray2;

    [SerializeField]
    private GameObject ray3;

    [SerializeField]
    private GameObject ray4;

    [SerializeField]
    private GameObject ray5;

    [SerializeField]
    private GameObject ray6;

    [SerializeField]
    private GameObject ray3b;

    bool firstGemOn = false;
    bool centralGemOn = false;
    bool leftGemOn = false;
    bool rightGemOn = false;

    private bool isBonusBlinking = false;


    private IEnumerator UpdateRays()
    {
        yield return new WaitForSeconds(0.5f);

        // Worked cases: only the first gem on shows ray1 and ray2; first and central show ray1 and
        // ray3; all four show ray1, ray4 and ray6.
        ray1.SetActive(firstGemOn);
        ray2.SetActive(firstGemOn && !centralGemOn);
        ray3.SetActive(firstGemOn && centralGemOn && !leftGemOn);
        ray4.SetActive(firstGemOn && centralGemOn && leftGemOn);
        ray5.SetActive(firstGemOn && centralGemOn && leftGemOn && !rightGemOn);
        ray6.SetActive(firstGemOn && centralGemOn && leftGemOn && rightGemOn);
        Debug.Log("UpdateRays");

    }

    private IEnumerator BonusRayBlink()
    {
        // The flag is set before the first yield, so it is already true when SetGemState checks it
        // right after starting this coroutine.
        isBonusBlinking = true;
        yield return new WaitForSeconds(0.2f);
        ray3.SetActive(false);
        ray4.SetActive(false);
        ray3b.SetActive(firstGemOn && centralGemOn);
        yield return new WaitForSeconds(1.2f);
        ray3b.SetActive(false);
        ray3.SetActive(firstGemOn && centralGemOn && !leftGemOn);
        ray4.SetActive(firstGemOn && centralGemOn && leftGemOn);
        isBonusBlinking = false;
        ray1.SetActive(firstGemOn);
        ray2.SetActive(firstGemOn && !centralGemOn);
        ray3.SetActive(firstGemOn && centralGemOn && !leftGemOn);
        ray4.SetActive(firstGemOn && centralGemOn && leftGemOn);
        ray5.SetActive(firstGemOn && centralGemOn && leftGemOn && !rightGemOn);
        ray6.SetActive(firstGemOn && centralGemOn && leftGemOn && rightGemOn);
    }

    public void SetGemState(LaserGem gem, bool state)
    {
        switch (gem)
        {
            case LaserGem.First:
                firstGemOn = state;
                break;

            case LaserGem.Central:
                centralGemOn = state;
                break;

            case LaserGem.Left:
                leftGemOn = state;
                // Because of that, a left-gem change never starts UpdateRays; the end of the blink
                // sets every ray itself.
                StartCoroutine(BonusRayBlink());
                break;

            case LaserGem.Right:
                rightGemOn = state;
                break;

            default: break;
        }
        if (!isBonusBlinking)
            StartCoroutine(UpdateRays());
    }
}
