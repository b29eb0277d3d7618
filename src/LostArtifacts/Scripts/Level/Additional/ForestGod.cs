/*
 * Scripts a boss LevelObject. Its state changes, reported through TriggeredEvent, run phase
 * actions such as wrecking buildings, spawning spirits and breaking totems. Production pickups
 * during "Idle2" may start a counterattack on the building that produced them. OnResourcePicked
 * stores the target building and its water ball, and TryToAttack rolls the attack and switches
 * state. The resulting attack state brings TriggeredEvent back to AttackCurrentTarget, which reads
 * those stored fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

public class ForestGod : TriggeredLevelObject
{
    [SerializeField] private string stunState1;
    [SerializeField] private string stunState2;
    [SerializeField] private string agro1state;
    [SerializeField] private string agro2state;
    [SerializeField] private string agro3state;
    [SerializeField] private string attack2state;
    [SerializeField] private string attack3state;
    [SerializeField] private string buildingDestroyState;


    [SerializeField] private List<GameObject> spirits1;
    [SerializeField] private List<GameObject> spirits2;
    [SerializeField] private List<PairObjects> spiritsTotems;

    [SerializeField] private List<Resource> onLevelResources;
    /// <summary>
    /// Set by OnResourcePicked and destroyed by AttackCurrentTarget.
    /// </summary>
    private                  LevelObject    buildingUnderAttack;
    /// <summary>
    /// State saved by TryToAttack so it can be restored or inspected after the AgroBeforeAttack
    /// pause.
    /// </summary>
    private                  string         currentState;
    /// <summary>
    /// Child tagged "WaterBall" of the last picked building; AttackCurrentTarget sets it to "Fall".
    /// </summary>
    private                  GameObject     waterBall;

    protected override void Start()
    {
        base.Start();

        // The handler is a static event, so OnDestroy removes this subscription to keep the
        // producer from calling into a destroyed boss.
        Belmera.Game.LevelObject.Components.Producer.ObjectProducer.ObjectProducerComponent.ProductionPickHandler += OnResourcePicked;
    }

    /// <summary>
    /// Three linked objects per totem: obj1 is shown when spirits spawn, obj2 carries the totem
    /// LevelObject and WorkComponent, and obj3 is set to "Fall" when the totem breaks.
    /// </summary>
    [Serializable]
    public struct PairObjects
    {
        public GameObject obj1;
        public GameObject obj2;
        public GameObject obj3;

        public bool CheckState(string[] states)
        {
            // Requires a LevelObject on obj2.
            return states.Contains(obj2.GetComponent<LevelObject>().CurrentStateName);
        }
    }

    private void OnResourcePicked(Belmera.Game.LevelObject.Components.Producer.ObjectProducer.ObjectProducerComponent obj)
	{
        // A counterattack can only start while the boss is in "Idle2".
        if (levelObject.CurrentStateName != "Idle2") return;
        var building = FindObjectsOfType<LevelObjectPublicSetter>();
        foreach (var b in building)
        {
            if (obj.gameObject == b.gameObject)
            {
                // If several children carry the tag, the last one found wins.
                foreach (Transform child in b.gameObject.transform)
                {
                    if (child.tag == "WaterBall")
                    {
                        waterBall = child.gameObject;
                    }
                }
                // Buildings in "Upgrade" are never targeted.
                if (b.GetComponent<LevelObject>().CurrentStateName != "Upgrade")
                {
                    buildingUnderAttack = b.GetComponent<LevelObject>();
                    StartCoroutine(TryToAttack());
                    return;
                }
            }
        }
    }

    IEnumerator TryToAttack()
    {
        currentState = levelObject.CurrentStateName;
        levelObject.SetState("AgroBeforeAttack");
        // Range(0, 3) returns 0, 1 or 2, so one pick in three leads to an attack.
        var chance = UnityEngine.Random.Range(0, 3);
        if (chance == 0)
        {
            // Example: a saved state named "Idle3" selects attack3state, while "Idle2" selects
            // attack2state.
            if (currentState.Contains("3"))
            {
                levelObject.CurrentStateName = attack3state;
            }
            else
            {
                levelObject.CurrentStateName = attack2state;
            }
        }
        else
        {
            // On a miss the boss waits two real seconds in AgroBeforeAttack and then returns to
            // the saved state.
            yield return new WaitForSecondsRealtime(2);
            levelObject.CurrentStateName = currentState;
        }
    }

    protected override void TriggeredEvent(LevelObjectEvent obj)
    {
        // Each check is independent, so a state matching several serialized names runs every
        // matching action.
        if (levelObject.CurrentStateName == agro1state)
        {
            Attack1();
        }

        if (levelObject.CurrentStateName == stunState1)
        {
            SpawnSpirits(spirits1);
        }
        
        if (levelObject.CurrentStateName == agro2state)
        {
            StartCoroutine(Agro2());
        }

        if (levelObject.CurrentStateName == attack2state)
        {
            // Both attack states hit the target stored by the last OnResourcePicked.
            StartCoroutine(AttackCurrentTarget());
        }

        if (levelObject.CurrentStateName == attack3state)
        {
            StartCoroutine(AttackCurrentTarget());
        }

        if (levelObject.CurrentStateName == stunState2)
        {
            SpawnSpirits(spirits2);
        }

        if (levelObject.CurrentStateName == agro3state)
        {
            Agro3();
        }
    }

    private void SpawnSpirits(List<GameObject> spirits)
    {
        foreach (var spiritTotem in spiritsTotems)
        {
            // Only totems whose obj2 is "Idle" or "Broken" get their obj1 enabled.
            if (spiritTotem.CheckState(new[] {"Idle", "Broken"}))
            {
                Debug.LogError("Totem in state " + spiritTotem.obj2.GetComponent<LevelObject>().CurrentStateName);
                spiritTotem.obj1.SetActive(true);
            }
        }

        foreach (var spirit in spirits)
        {
            spirit.SetActive(true);
        }
    }
    
    IEnumerator Agro2()
    {
        yield return new WaitForSecondsRealtime(1);

        foreach (var st in spiritsTotems)
        {
            // A totem counts as claimed when SpawnSpirits has enabled its obj1.
            if (st.obj1.activeSelf)
            {
                // Cancels whatever the totem is working on before it falls.
                st.obj2.GetComponent<Belmera.Game.LevelObject.Components.Work.WorkComponent>().CancelCurrentTask();
                st.obj3.GetComponent<LevelObject>().CurrentStateName = "Fall";
                StartCoroutine(BreakTotem(st));
            }
        }
    }

    IEnumerator BreakTotem(PairObjects st)
    {
        // The half-second delay lets the "Fall" on obj3 start before obj2 turns "Broken".
        yield return new WaitForSecondsRealtime(0.5f);
        st.obj2.GetComponent<LevelObject>().CurrentStateName = "Broken";
    }
    

    void Agro3()
    {
        var level = SceneSingleton<Belmera.Game.Level.Level>.Instance;

    }

    void Attack1()
    {
        Debug.LogError(2);
        var buildings = FindObjectsOfType<LevelObjectPublicSetter>();
        if (buildings.Length > 0)
        {
            foreach (var building in buildings)
            {
                // Hits every building not in "Upgrade" at once, unlike the single stored target of
                // AttackCurrentTarget.
                if (building.GetComponent<LevelObject>().CurrentStateName != "Upgrade")
                {
                    building.SetState(buildingDestroyState);
                }
            }
        }
    }


    void Attack2()
    {
        var buildings = FindObjectsOfType<LevelObjectPublicSetter>();
        
        if (buildings.Length > 0)
        {
            var chance = UnityEngine.Random.Range(0, buildings.Length);
            if (buildings[chance].GetComponent<LevelObject>().CurrentStateName != "Upgrade")
            {
                buildings[chance].SetState(buildingDestroyState);
            }
        }
    }

    IEnumerator AttackCurrentTarget()
    {
        // Waits one real second after the attack state is entered; then the water ball falls and
        // the building is set to buildingDestroyState.
        yield return new WaitForSecondsRealtime(1);
        waterBall.GetComponent<LevelObject>().CurrentStateName = "Fall";
        buildingUnderAttack.SetState(buildingDestroyState);
    }
    
    

    protected override void OnDestroy()
    {
        Belmera.Game.LevelObject.Components.Producer.ObjectProducer.ObjectProducerComponent.ProductionPickHandler -= OnResourcePicked;
    }
}
