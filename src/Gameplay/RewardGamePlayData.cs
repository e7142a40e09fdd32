using System;
using System.Collections.Generic;

namespace Gameplay
{
    /// <summary>
    /// The result of a battle, handed to the reward popup and then to the world map; the world map
    /// also uses it to ask hero selection for a map.
    /// </summary>
    public class RewardGamePlayData
    {
        public int idMap;
        /// <summary>
        /// 1 to 3 by lives left, plus 3 for each difficulty level.
        /// </summary>
        public int numberStar;
        public bool isVictory;
        public List<Data.HeroItem> listHero;
        public int mode;
        public PlayType playType;
        public int gem;
        public Action<PopupCallbackType> callback;
    }

    /// <summary>
    /// Data of the pause popup: callback gets Continue, Replay or Quit.
    /// </summary>
    public class PausePopupData
    {
        public Action<PopupCallbackType> callback;
    }
}
