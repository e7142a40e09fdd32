using System.Collections.Generic;

namespace Data
{
    /// <summary>
    /// Hero limits. MaxNumberHero is counted from the hero table at start.
    /// </summary>
    public class ConfigHero
    {
        public int MaxNumberHero;

        public int MaxLevelHero = 10;

        public int MaxLevelSkill = 3;

        public int MaxSkillActive = 1;

        public int MaxSkillPassive = 3;

        /// <summary>
        /// Skill sheets looked up per hero: the active ones then the passive ones.
        /// </summary>
        public int MaxSkillHero = 4;

        /// <summary>
        /// Heroes that are not offered to the player (1: the Galio guardian, summoned by a power item).
        /// </summary>
        public List<int> listIdSkip = new List<int> { 1 };
    }
}
