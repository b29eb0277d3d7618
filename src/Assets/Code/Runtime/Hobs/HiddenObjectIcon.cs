/*
 * Shows the icon for one hidden object and hides itself once that object has been collected on its
 * level. The sprite is chosen by the resource name and copied to the child SpriteMask so the mask
 * matches the icon.
 */
using System.Collections.Generic;
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class HiddenObjectIcon : MonoBehaviour
{
    [SerializeField] private Resource objectResource;
    [SerializeField] private List<Sprite> spritesList;
    [SerializeField] private int level;

    private Image _image;

    private void Start()
    {
        _image = GetComponent<Image>();
        // Names outside the eight listed ones leave the Image with no sprite. spritesList needs at
        // least eight entries in this order.
        _image.sprite = objectResource.name switch
        {
            "HOBAmulet" => spritesList[0],
            "HOBBag" => spritesList[1],
            "HOBChain" => spritesList[2],
            "HOBOrb" => spritesList[3],
            "HOBBook" => spritesList[4],
            "HOBRing" => spritesList[5],
            "HOBStaff" => spritesList[6],
            "HOBSword" => spritesList[7],
            _ => null
        };

        transform.GetChild(0).GetComponent<SpriteMask>().sprite = _image.sprite;
        _image.SetNativeSize();

        // The key joins the resource name and level, for example "HOBRing" with level 3 gives
        // "HOBRing3", the same form MetaObject saves when the object is clicked.
        var active = (int) SceneSingleton<ProfileManager>.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
                         .GetPersistentResourceCount(objectResource.name + level) == 0;
        gameObject.SetActive(active);
    }
}
