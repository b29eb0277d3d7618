/*
 * Animates a river material when a watched resource changes. Each resource value event whose
 * resource matches a list entry starts a coroutine that raises that entry's "_Flow" shader float
 * from 0 toward 1, one step per fixed update. Disabling the component unsubscribes and resets
 * every flow property to zero.
 */
using System.Collections;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

public class RiverAnimator : MonoBehaviour
{
    [SerializeField] private float flowSpeed = 0.05f;
    [SerializeField] private List<Resource> riverResources;
    [SerializeField] private Material material;


    private void OnEnable()
    {
        EventManager.Instance.AddEventListener<ResourceValueEvent>(OnResourceValueEvent);
    }

    private void OnResourceValueEvent(ResourceValueEvent resourceValueEvent)
    {
        for (int i = 0; i < riverResources.Count; i++)
        {
            if (resourceValueEvent.Target.Resource == riverResources[i])
            {
                AnimateRiver(i);
            }
        }
    }

    private void AnimateRiver(int indx)
    {
        // The index is shifted by one, so list entry 0 drives "_Flow1" and entry 2 drives
        // "_Flow3"; OnDisable uses the same numbering.
        StartCoroutine(Flow(indx + 1));
    }

    private IEnumerator Flow(int indx)
    {
        float flow = 0.0f;
        string strIndx = indx.ToString();

        // The test runs before each step, so the last value written is at or just past 1.0. With
        // the default 0.05 step that takes about 20 fixed updates.
        while (flow < 1.0f)
        {
            flow += flowSpeed;
            material.SetFloat("_Flow" + strIndx, flow);

            yield return new WaitForFixedUpdate();
        }
    }

    private void OnDisable()
    {
        EventManager.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceValueEvent);
        
        for (int i = 0; i < riverResources.Count; i++)
        {
            string strIndx = (i + 1).ToString();
            material.SetFloat("_Flow" + strIndx, 0.0f);
        }
    }
}
