/*
 * Speeds up a unit's navigation agent and hides its sprites while it passes through a portal, then
 * restores both. Start caches the agent's speed and every child SpriteRenderer. Enter sets the
 * speed to MAX_SPEED and hides the sprites. Exit puts back the cached speed and visibility. Start
 * must have run before Enter or Exit, because they walk the sprites array it builds.
 */
using Belmera.Game.NavGraph;
using Belmera.Utils.Singleton;
using UnityEngine;

public class PortalableUnit : MonoBehaviour
{
    [SerializeField]
    private int MAX_SPEED = 15;
    
    struct Sprites
    {
        public SpriteRenderer spriteRenderers;
        public bool prevStates;
    }

    NavGraphAgent agent;
    private float normalSpeed;
    private Sprites[] sprites;

	public float AgentSpeed 
    { 
        get { return agent.Speed; }  
        set { agent.Speed = value; } 
    }

	void Start()
    {
        normalSpeed = 0;
        agent = GetComponent<NavGraphAgent>();
        normalSpeed = AgentSpeed;
        var renderers = GetComponentsInChildren<SpriteRenderer>();
        sprites = new Sprites[renderers.Length];
        for (int i = 0; i < renderers.Length; i++)
        {
            sprites[i].spriteRenderers = renderers[i];
            sprites[i].prevStates = renderers[i].enabled;
        }
    }

    public void Enter()
    {
        AgentSpeed = MAX_SPEED;
        for (int i = 0; i < sprites.Length; i++)
        {
            // Records the current enabled flag, so Exit restores what was visible at the latest
            // Enter.
            sprites[i].prevStates = sprites[i].spriteRenderers.enabled;
            sprites[i].spriteRenderers.enabled = false;
        }
    }

    public void Exit()
    {
        AgentSpeed = normalSpeed;
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].spriteRenderers.enabled = sprites[i].prevStates;
        }
    }
}
