using System.Collections.Generic;

namespace SocialTD2
{
    /// <summary>
    /// Body of tournament/update-ranking; the field names are the JSON keys. It sits in SocialTD2,
    /// which TournamentGamePlay imports, so that it does not clash with Gameplay.GamePlayData where both
    /// Gameplay and Tournament are imported.
    /// </summary>
    public class GamePlayData
    {
        public int wave;
        public int time_call_wave_early;
        public Dictionary<int, int> monster_killed = new Dictionary<int, int>();
        public int play_time;
        public List<int> used_heroes;
    }
}
