/*
 * Keeps its Button interactable only while the player holds value*factor of resourceA. It rechecks
 * on enable, on every VALUE_CHANGED resource event and after each conversion. Convert trades that
 * amount of resourceA for resourceB through ResourceMarket; for example, value 3 and factor 10
 * require 30.
 */
using Belmera.Common.Events;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class ConvertResource : MonoBehaviour
{
    [Header("Convert resource A to resource B")]
    [Header("Using persistent resources")]
    [SerializeField] private Resource resourceA;
    [SerializeField] private Resource   resourceB;
    [SerializeField] private int        factor;
    [SerializeField] private int        value;

    void OnEnable()
    {
        CheckForResourceAvailable();
        SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResources);
    }

    private void OnResources(ResourceValueEvent levelEvent)
    {
        if (levelEvent.EventSubtype == ResourceValueEventType.VALUE_CHANGED)
        {
            CheckForResourceAvailable();
        }
    }

    void CheckForResourceAvailable()
    {
        // Needs a Button on the same GameObject.
        var button = GetComponent<Button>();
        button.interactable = (ResourceMarket.HaveResource(resourceA, value*factor));
    }

    public void Convert()
    {
        ResourceMarket.Convert(resourceA, value*factor, resourceB, 1);
        CheckForResourceAvailable();
    }

    private void OnDisable()
    {
        // The listener lives from OnEnable to OnDisable; the null check lets this run when no
        // EventManager is left.
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(this.OnResources);
    }
}
