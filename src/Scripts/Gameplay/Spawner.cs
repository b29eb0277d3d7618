/*
 * Spawn creates one unrotated copy of the prefab at this object's position half a second after the
 * call; each call starts its own delayed spawn.
 */
using System.Collections;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    [SerializeField]
    GameObject prefab;

    public void Spawn()
    {
        StartCoroutine(SpawnWithDelay());
    }

    IEnumerator SpawnWithDelay()
    {
        yield return new WaitForSeconds(0.5f);
        Instantiate(prefab, transform.position, Quaternion.identity);
    }
}
