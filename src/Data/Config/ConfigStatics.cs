using System.Collections.Generic;

namespace Data
{
    /// <summary>
    /// Fixed game rules: tower levels, starting gifts, daily gifts and videos, runes, sale bundles,
    /// tournament and language list. Times are in seconds, rates in percent.
    /// </summary>
    public class ConfigStatics
    {
        /// <summary>
        /// Highest level a tower is built up to (levels from 0).
        /// </summary>
        public int TowerMaxLevelBuild = 3;

        public float GemFirstInitNumber = 100;

        public int DailyGiftMaxNumberDay = 7;

        public int DailyGiftWeek = 7;

        public int RewardMaxNumberVideoReward = 5;

        /// <summary>
        /// Rune bag size at start; the bag grows up to RuneMaxNumberBag.
        /// </summary>
        public int RuneFirstLimitNumber = 20;

        public int RuneMaxNumberBag = 100;

        /// <summary>
        /// Runes of one kind and star that compose into one rune of the next star.
        /// </summary>
        public int RuneMaxNumberCompose = 3;

        public int RuneMaxStar = 5;

        public int RuneMaxLevelEnhance = 5;

        /// <summary>
        /// Success chance added after each failed enhance.
        /// </summary>
        public float RuneRatioBonusFail = 5;

        /// <summary>
        /// Star of the bonus rune of a multiple summon.
        /// </summary>
        public int RuneSummonStarBonus = 2;

        public int RuneTimeFreeOpen = 86400;

        public int RuneKeyFirstInitNumber = 1;

        /// <summary>
        /// Map (counted from 1) to win before sale bundles are offered.
        /// </summary>
        public int Salebundle0RequireMap = 1;

        public long SalebundleChampionTimeRemain = 259200;

        public List<string> ListSalebundleChampion = new List<string> { "sale_bundle_3", "sale_bundle_4", "sale_bundle_5" };

        /// <summary>
        /// Map (counted from 0) to win before the tournament opens.
        /// </summary>
        public int TournamentRequireOpenMap = 2;

        public int LanguageMaxNumberLanguageInLine = 3;
    }
}
