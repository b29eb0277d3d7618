using UnityEngine;

public class CollectorObject : MonoBehaviour
{
    private void Awake()
    {
        base.gameObject.SetActive(true);
    }
}
