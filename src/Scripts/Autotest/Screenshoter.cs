/*
 * Debug-only screen capture for the Canvas on this object. F5 saves a PNG of the current frame
 * without the UI, and F6 toggles the UI. The capture coroutine hides the canvas, waits for the
 * frame to render, copies the screen into a texture, writes the file, then shows the canvas again.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Screenshoter : MonoBehaviour
{
    private Canvas canvas = default;

    private void OnEnable()
    {
        // When cheats are off the component disables itself, so Update never polls the keys.
        if (!Belmera.Common.Cheats.Enabled)
        {
            enabled = false;
            return;
        }

        canvas = GetComponent<Canvas>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F5))
        {
            TakePicture();
        }
        if (Input.GetKeyDown(KeyCode.F6))
        {
            SwitchUI();
        }
    }

    void SwitchUI()
    {
        canvas.enabled = !canvas.enabled;
    }

    void TakePicture()
    {
        StartCoroutine(CaptureScreenshot());
    }

    private IEnumerator CaptureScreenshot()
    {
        canvas.enabled = false;
        // Waiting for end of frame lets the frame render with the canvas hidden before ReadPixels
        // copies it.
        yield return new WaitForEndOfFrame();
        // The same scene and resolution give the same name, e.g. Menu_1920x1080.png, so a new shot
        // overwrites the old one.
        string fullPath = Application.streamingAssetsPath + "/Screenshots/" + SceneManager.GetActiveScene().name + "_" + Screen.width.ToString() + "x" + Screen.height.ToString() + ".png";
        var Tex = new Texture2D(Screen.width, Screen.height);
        Tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        Tex.Apply();
        var bytes = Tex.EncodeToPNG();
        Destroy(Tex);
        Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
        File.WriteAllBytes(fullPath, bytes);   
        // The canvas is turned on whatever its earlier state, so a UI hidden with F6 reappears
        // after a capture.
        canvas.enabled = true;
    }
}
