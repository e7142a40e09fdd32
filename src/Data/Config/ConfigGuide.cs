using System.Collections.Generic;

namespace Data
{
    /// <summary>
    /// Encyclopedia sizes, counted from the enemy and tower tables at start, and the enemies that are bosses.
    /// </summary>
    public class ConfigGuide
    {
        public int MaxNumberEnemy;

        public int MaxNumberTower;

        public List<int> bossIds = new List<int> { 5 };
    }
}
