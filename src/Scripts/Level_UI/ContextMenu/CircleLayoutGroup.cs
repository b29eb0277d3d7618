/*
 * Places the active children evenly on a circle of radius distanceFromCenter each time the context
 * menu is shown, with x as the number of slots.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircleLayoutGroup : MonoBehaviour
{
    [SerializeField] private float distanceFromCenter = 120;
    private List<Transform> buttons;
    private int childrensCount;

    private void Init()
    {
        buttons = new List<Transform>();
        childrensCount = transform.childCount;
        for (int i = 0; i < childrensCount; i++)
        {
            buttons.Add(transform.GetChild(i));
        }
    }

    private void OnEnable()
    { 
        Level.ContextMenu.ContextMenu.OnMenuShow += ShowMenu;
    }

    private void OnDisable()
    {
        Level.ContextMenu.ContextMenu.OnMenuShow -= ShowMenu;
    }

    private void ShowMenu(int x)
    {
        // Children are read again on each show, so added or removed buttons are picked up.
        Init();
        int counter = 0;
        foreach (var button in buttons)
        {
            // Inactive children are skipped and take no slot.
            if (button.gameObject.activeSelf)
            {
                // Starts at the top and goes clockwise. With x = 4 the angles are 450, 360, 270
                // and 180 degrees, giving (0, 120), (120, 0), (0, -120) and (-120, 0).
                Vector3 pos = Quaternion.AngleAxis(360 - (counter) *(360f/x) + 90, Vector3.forward) *
                    Vector3.right;
                pos.z = 0;
                button.localPosition = pos * distanceFromCenter;
                
                counter++;
            }
        }
    }
}
