/*
 * Toggles units through portals using one list shared by every Portal instance. A unit touching
 * any portal is entered and recorded. Its next touch of any portal exits it and removes the
 * record.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Runner;
using UnityEngine;

public class Portal : MonoBehaviour
{
    /// <summary>
    /// Static, so a unit entered at one portal exits at another, and its record outlives any single
    /// portal.
    /// </summary>
    static List<PortalableUnit> workers = new List<PortalableUnit>();
    static float oldSpeed;
    const int maxSpeed = 10;

    [SerializeField] private ParticleSystem particle;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        PortalableUnit unit = collision.gameObject.GetComponent<PortalableUnit>();
        if(unit)
        {
            if (particle)
                particle.Play();
            
            if (workers.Contains(unit))
            {
                workers.Remove(unit);
                unit.Exit();
            }
            else
            {
                workers.Add(unit);
                unit.Enter();
            }
        }
        
    }
}
