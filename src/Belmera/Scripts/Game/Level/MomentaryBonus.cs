using System.Collections.Generic;
using Belmera.Game.Bonuses;
using UnityEngine;

namespace Belmera.Game.Level
{
    /// <summary>
    /// The power-up of a bonus button: activating it applies its bonuses to the level at once.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Bonuses/MomentaryBonus")]
    public class MomentaryBonus : ScriptableObject
    {
        [SerializeField]
        private List<Bonus> _bonuses = new List<Bonus>();

        public void Activate()
        {
            foreach (Bonus bonus in _bonuses)
            {
                bonus.Activate();
            }
        }
    }
}
