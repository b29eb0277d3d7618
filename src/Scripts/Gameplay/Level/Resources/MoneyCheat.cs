/*
 * Debug cheat that disables itself at Start unless Cheats.Enabled is set. While it is enabled, P
 * or the Add stars button adds 100 to the money resource and to the ExtraStars persistent count. W
 * dispatches a level win event, and the Add charm button adds 30 charms. Each grant writes to the
 * active profile and then dispatches a resource value event so indicators redraw.
 */
using Belmera.Common;
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

public class MoneyCheat : MonoBehaviour
{
    [SerializeField]
    private Resource moneyResource;
    [SerializeField]
    private Resource persistentCharmResource;
    
    private void Start()
    {
        // A disabled behaviour gets neither Update nor OnGUI, so neither keys nor buttons work
        // when cheats are off.
        enabled = Cheats.Enabled;
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetKeyDown(KeyCode.P))
        {
            GiveMoney();
        }

        if (Input.GetKeyDown(KeyCode.W))
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelEvent(LevelEventType.WinLevel));           
        }
    }

    public void GiveMoney()
    {
        LostArtifactsPlayerProfile profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>();        
        int newMoneyCount = (int)profile.GetPersistentResourceCount(moneyResource.name);
        profile.SavePersistentResourceCount(moneyResource.name, newMoneyCount + 100);
        // ExtraStars is read by a literal key rather than through a Resource asset, and the same
        // local variable is reused for it.
        newMoneyCount = (int)profile.GetPersistentResourceCount("ExtraStars");
        profile.SavePersistentResourceCount("ExtraStars", newMoneyCount + 100);
        SceneSingleton<EventManager>.Instance.DispatchEvent(
            new ResourceValueEvent(ResourceValueEventType.ModifyResource, new ResourceValue()));
    }

    public void GiveCharm()
    {
        LostArtifactsPlayerProfile profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>();
        int charmCount = (int)profile.GetPersistentResourceCount(persistentCharmResource.name);

        profile.SavePersistentResourceCount(persistentCharmResource.name, charmCount + 30);
        SceneSingleton<EventManager>.Instance.DispatchEvent(
            new ResourceValueEvent(ResourceValueEventType.ModifyResource, new ResourceValue()));
        
        Debug.Log("persistentCharmCount = " + (charmCount + 30));
    }

    private void OnGUI()
    {
        // The buttons are 100 by 30 pixels, stacked in the top-left corner at y 0 and y 30.
        if (GUI.Button(new Rect(0, 0, 100, 30), "Add stars"))
        {
            GiveMoney();            
        }

        if (GUI.Button(new Rect(0, 30, 100, 30), "Add charm"))
        {
            GiveCharm();
        }
    }
}
