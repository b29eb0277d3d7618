/*
 * Toggles its LevelObject between state1 and state2 when ChangeState is called with a matching id,
 * and ignores other ids. It starts off, so the first matching call sets state2 and the next one
 * sets state1.
 */
using Belmera.Game.LevelObject;
using UnityEngine;

public class EpicColumn : MonoBehaviour
{
    bool isOn;
    public bool IsOn
    {
        get => isOn;
        private set => isOn = value;
    }
    [SerializeField]
    int _id;
    [SerializeField]
    string state1;
    [SerializeField]
    string state2;

    LevelObject levelObject;
    // Start is called before the first frame update
    void Start()
    {
        levelObject = GetComponent<LevelObject>();
    }

    public void ChangeState(int id)
    {
        if (_id == id)
        {
            IsOn = !IsOn;
            if (IsOn)
            {
                levelObject.CurrentStateName = state2;
            }
            else
            {
                levelObject.CurrentStateName = state1;
            }
        }
    }
}
