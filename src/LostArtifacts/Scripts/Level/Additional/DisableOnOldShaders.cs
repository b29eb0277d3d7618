/*
 * Deactivates its own GameObject in Awake, as soon as it loads.
 */
using UnityEngine;

public class DisableOnOldShaders : MonoBehaviour
{
    private void Awake()
    {
        gameObject.SetActive(false);
    }
}
