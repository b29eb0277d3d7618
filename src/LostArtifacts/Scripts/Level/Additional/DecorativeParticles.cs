/*
 * Toggles the particles container on and off each time F2 is pressed.
 */
using UnityEngine;

public class DecorativeParticles : MonoBehaviour
{
    [SerializeField] private GameObject particlesContainer;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F2))
        {
            particlesContainer.SetActive(!particlesContainer.activeSelf);
        }
    }
}
