/*
 * Clicks the Button on this object when Escape is released while no Window is current.
 */
using UnityEngine;
using UnityEngine.UI;

public class EscapeButton : MonoBehaviour
{
    private Button _button;
    
    private void Awake()
    {
        _button = GetComponent<Button>();
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) && Window.CurrentWindow == null)
        {
            _button.onClick.Invoke();
        }
    }
}
