/*
 * Counts towers built, for quests whose target is TOWER. With order 10 or higher each build raises
 * currentCount at once. Below that, builds collect in count during a game and are added to
 * currentCount when the game finishes or the player quits, and StartGame clears that per-game
 * tally.
 */
using UnityEngine;

namespace Quest
{
    public class BuildQuest : BaseQuest
    {

        /// <summary>
        /// Per-game tally. It stays 0 when order is 10 or higher, so adding it at game end changes
        /// nothing in that case.
        /// </summary>
        private int count;//Prepare count

        public BuildQuest()
            : base()
        {

        }

        public override void Init()
        {
            base.Init();
            if (targetType == TARGET_TYPE.TOWER)
            {
                EventManager.NewTowerBuilt += OnNewTowerBuilt;
                EventManager.StartGame += HandleStartGame;
                EventManager.PlayerQuitGame += HandlePlayerQuitGame;
                EventManager.FinishGame += HandleFinishGame;
            }
        }

        void HandleFinishGame(bool isVictory)
        {
            currentCount += count;
        }

        void HandlePlayerQuitGame()
        {
            currentCount += count;
        }

        void HandleStartGame()
        {
            this.count = 0;
        }

        /// <summary>
        /// The tower argument is not read, so every build counts, whatever the tower kind.
        /// </summary>
        void OnNewTowerBuilt(Unit.BaseTower tower)
        {
            if (this.order >= 10)
                currentCount++;
            else
                count++;
        }

        public override void CleanEventQuest()
        {
            base.CleanEventQuest();
            if (targetType == TARGET_TYPE.TOWER)
            {
                EventManager.NewTowerBuilt -= OnNewTowerBuilt;
                EventManager.StartGame -= HandleStartGame;
                EventManager.PlayerQuitGame -= HandlePlayerQuitGame;
                EventManager.FinishGame -= HandleFinishGame;
            }
        }
        /// <summary>
        /// Detaches the handlers once every level is done. Removing a handler that is not attached
        /// does nothing for C# events, so running both this and CleanEventQuest causes no problem.
        /// </summary>
        public override void CompleteAllQuest()
        {
            base.CompleteAllQuest();
            if (targetType == TARGET_TYPE.TOWER)
            {
                EventManager.NewTowerBuilt -= OnNewTowerBuilt;
                EventManager.StartGame -= HandleStartGame;
                EventManager.PlayerQuitGame -= HandlePlayerQuitGame;
                EventManager.FinishGame -= HandleFinishGame;
            }
        }
    }

}
