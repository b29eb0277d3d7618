/*
 * Writes one level time as mm:ss into a TextMeshPro label each time the object is enabled. The
 * value is either the level's running time or one of the star thresholds from the level config,
 * chosen by the serialized TimeType. Awake caches the config and label so OnEnable can check both
 * before writing, and WriteTime is public so it can be called again to refresh.
 */
using TMPro;
using UnityEngine;
using Belmera.Utils.Singleton;
using Belmera.Game.Level;

public class LevelTimeView : MonoBehaviour
{
    [SerializeField]
    TimeType timeType; 

    Level.LostArtifactsLevelConfig levelConfig;
    TextMeshProUGUI textLabel;
    int intTime;
    void Awake()
    {
        levelConfig = (Level.LostArtifactsLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig;
        textLabel = GetComponent<TextMeshProUGUI>();
        
    
    }
    private void OnEnable()
    {
        if (textLabel == null || levelConfig == null)
        {
            
            Debug.LogError("Smth is null in LevelTimeView", gameObject );
            return; 
        }
        WriteTime();
       
    }
    public void WriteTime()
    {
        switch (timeType)
        {
            case TimeType.Current:
                // The cast drops fractional seconds, so 75.9 shows as 01:15.
                intTime = (int)(SceneSingleton<Belmera.Game.Level.Level>.Instance.CurrentLevelTime);
                break;
            case TimeType.OneStar:
                intTime = (int)levelConfig.OneStarTime;
                break;
            case TimeType.TwoStar:
                intTime = (int)levelConfig.TwoStarsTime;
                break;
            case TimeType.ThreeStar:
                intTime = (int)levelConfig.ThreeStarsTime;
                break;
            case TimeType.FourStar:
                intTime = (int)levelConfig.FourStarsTime;
                break;
        }
        textLabel.SetText(IntToStringTime(intTime));
    }


    string IntToStringTime(int intTime)
    {
        string str = "";
        // For 125, min is 2 and sec is 5, giving "02:05". Minutes are not capped at 59, so 3725
        // gives "62:05".
        int sec = (int)(intTime % 60);
        int min = (int)(intTime / 60);
        if (min < 10)
        {
            str += "0";
        }
        str += min.ToString() + ":";
        str += sec >= 10 ? sec.ToString() : "0" + sec.ToString();
        return str;
    }
    // Update is called once per frame
    void Update()
    {

           
    }


    public enum TimeType
    {
        Current,
        OneStar,
        TwoStar,
        ThreeStar,
        FourStar
    }
}
