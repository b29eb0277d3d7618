using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PartnerSettings : MonoBehaviour
{
    string copyrightText = string.Empty;
    GameObject about;

    string urlPath = string.Empty;

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += InitButtons;
        
        // Parent.Parent climbs two levels; on a Windows build, Game_Data/StreamingAssets resolves
        // to the folder that holds the executable.
        string streamingAssetPath = new DirectoryInfo(Application.streamingAssetsPath).Parent.Parent.ToString();
        string settingsPath = Path.Combine(streamingAssetPath, "settings.txt");
        urlPath = Path.Combine(streamingAssetPath, "play.url");

        if (File.Exists(settingsPath))
        {
            var lines = File.ReadAllLines(settingsPath);

            foreach (var line in lines)
            {
                // Only split[1] is kept, so a value that itself contains '=' is cut at that
                // character.
                string[] split = line.Split('=');
                if (split[0] == "copyright")
                {
                    copyrightText = split[1];
                }
                else if (split[0] == "url" && split[1] == "0" &&
                         !File.Exists(urlPath)) 
                {
                    Application.Quit();
                }
            }
        }
    }
    
    void InitButtons(Scene scene, LoadSceneMode mode)
    {
        // Any other scene is ignored, and about keeps its previous reference.
        if (scene.name != "Main" && scene.name != "Map" && scene.name != "MapCE") return;
        
        about = GameObject.FindGameObjectWithTag("About");
        if (about != null)
        {
            about.GetComponent<Button>().onClick.AddListener(OnButtonClick);
        }

        GameObject copyright = GameObject.FindGameObjectWithTag("Copyright");
        if (copyright != null)
        {
            if (string.IsNullOrEmpty(copyrightText))
            {
                copyright.SetActive(false);
                return;
            }
            
            copyright.GetComponent<TextMeshProUGUI>().text = copyrightText;
        }
    }

    void OnButtonClick()
    {
        GameObject[] copyrightLabel = GameObject.FindGameObjectsWithTag("Copyright");

        
        if (copyrightLabel != null)
        {

            if (string.IsNullOrEmpty(copyrightText))
            {
                foreach (var c in copyrightLabel)
                    c.SetActive(false);
                return;
            }

            foreach (var c in copyrightLabel)
                c.GetComponent<TextMeshProUGUI>().text = copyrightText;
        }        
    }

    void OnApplicationQuit()
    {
        if (File.Exists(urlPath) || string.IsNullOrEmpty(urlPath))
        {
            string url = File.ReadAllText(urlPath);
            int urlPathIndex = url.IndexOf("http");
        
            Application.OpenURL(url.Substring(urlPathIndex, url.Length - urlPathIndex));
        }
    }
    
    private void OnDestroy()
    {
        // The scene-loaded event is static, so it must be unhooked here or it keeps calling into
        // this destroyed object.
        SceneManager.sceneLoaded -= InitButtons;
        if (about != null)
        {
            about.GetComponent<Button>().onClick.RemoveListener(OnButtonClick);
        }
    }
}
