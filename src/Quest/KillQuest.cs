/*
 * Counts enemy kills for ENEMY target quests, either of any enemy or only of the enemy whose id is
 * the first victims entry. The kill handler is attached only from StartGame until that game ends,
 * and kills collect in tempCount. Below order 10 the tally is added when the game finishes or is
 * quit, while order 10 or higher pushes it live.
 */
using Data;
using UnityEngine;
using Unit;
using System;

namespace Quest
{
    public class KillQuest : BaseQuest
    {
        /// <summary>
        /// -1 means every enemy counts. It stays -1 when victims is empty.
        /// </summary>
        public int enemyID = -1;

        /// <summary>
        /// Kills in the current game, reset at each StartGame.
        /// </summary>
        int tempCount;

        public KillQuest()
            : base()
        {

        }

        public override void Init()
        {
            base.Init();
            if (targetType == TARGET_TYPE.ENEMY)
            {
                if (victims.Count > 0)
                    enemyID = victims[0];
                EventManager.StartGame += HandleStartGame;
                EventManager.PlayerQuitGame += HandlePlayerQuitGame;
                EventManager.FinishGame += HandleFinishGame;
            }
        }

        /// <summary>
        /// Attaching the handler per game keeps kills made outside a game from counting, and quit
        /// or finish detaches it again.
        /// </summary>
        void HandleStartGame()
        {
            tempCount = 0;
            EventManager.UnitKillAnEnemy += HandleUnitKillAnEnemy;
        }

        void HandlePlayerQuitGame()
        {
            EventManager.UnitKillAnEnemy -= HandleUnitKillAnEnemy;
            // Below order 10 the game's kills are added to the quest once, at the end; order 10 or
            // higher already shows them live.
            if (this.order < 10)
                currentCount += tempCount;
        }

        void HandleFinishGame(bool isVictory)
        {
            EventManager.UnitKillAnEnemy -= HandleUnitKillAnEnemy;
            if (this.order < 10)
                currentCount += tempCount;
        }

        /// <summary>
        /// Example at order 10 with a target of 5: the fifth kill in one game sets currentCount to
        /// 5 and finishes the level. Progress from an earlier game is replaced by this game's
        /// tally, not added to it.
        /// </summary>
        void HandleUnitKillAnEnemy(Unit.BaseEnemy enemy, Unit.BaseUnit ally)
        {
            if (enemyID == -1)
                tempCount++;
            else if (enemy.id == enemyID)
                tempCount++;
            // Order 10 or higher shows live progress by setting the count to this game's kills.
            if (this.order >= 10)
                currentCount = tempCount;
        }

        public override void SetData(Data.QuestItem data)
        {
            base.SetData(data);
        }

        public override void RefreshLocalize()
        {
            base.RefreshLocalize();
            if (targetType == TARGET_TYPE.ENEMY)
            {
                if (enemyID < 0)
                {
                    description = string.Format(GlobalFunction.GetText("quest/kill_enemy"), Count);
                }
                else
                {
                    // The name key is built from the id, so id 7 reads "gameplay/enemy_name7".
                    if (Singleton<BaseData>.Instance.configGuide.bossIds.Contains(enemyID))
                        description = string.Format(GlobalFunction.GetText("quest/kill_enemy_"), GlobalFunction.GetText("gameplay/enemy_name" + enemyID), Count);
                    else
                        description = string.Format(GlobalFunction.GetText("quest/kill_enemy_"), GlobalFunction.GetText("gameplay/enemy_name" + enemyID), Count);
                }
            }
        }

        public override void CleanEventQuest()
        {
            base.CleanEventQuest();
            if (targetType == TARGET_TYPE.ENEMY)
            {
                EventManager.StartGame -= HandleStartGame;
                EventManager.PlayerQuitGame -= HandlePlayerQuitGame;
                EventManager.FinishGame -= HandleFinishGame;
            }
        }

        public override void CompleteAllQuest()
        {
            base.CompleteAllQuest();
            if (targetType == TARGET_TYPE.ENEMY)
            {
                EventManager.StartGame -= HandleStartGame;
                EventManager.PlayerQuitGame -= HandlePlayerQuitGame;
                EventManager.FinishGame -= HandleFinishGame;
            }
        }
    }


}
