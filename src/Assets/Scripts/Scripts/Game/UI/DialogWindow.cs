/*
 * Show sets the label text and activates the panel, and Close deactivates it.
 */
using UnityEngine;

public class DialogWindow : MonoBehaviour
{
    [SerializeField] private TMPro.TextMeshProUGUI textLabel;

    public void Show(string msg)
    {
        textLabel.SetText(msg);
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
