/*
 * Counts enemy kills made by one kind of tower, for TOWER target quests. The first victims entry
 * picks the kind: 0 Archer, 1 Soldier, 2 Mage, 3 GolemTower, matching the archer, barrack, mage
 * and golem names used in the description. Any other value, including -1 when victims is empty,
 * matches no kind, so kills never count and the description keeps its loaded text.
 */
using Data;
using UnityEngine;
using System;
using Unit;

namespace Quest
{
    public class KillByQuest : BaseQuest
    {
        private int value;
        public KillByQuest()
            : base()
        {

        }

        public override void Init()
        {
            base.Init();
            if (targetType == TARGET_TYPE.TOWER)
            {
                if (victims.Count > 0)
                    value = victims[0];
                else
                    value = -1;
                EventManager.UnitKillAnEnemy += OnUnitKillAnEnemy;
            }
        }

        /// <summary>
        /// Only the first matching type test runs, so each kill adds at most one.
        /// </summary>
        void OnUnitKillAnEnemy(Unit.BaseEnemy enemy, Unit.BaseUnit ally)
        {
            if (ally is Archer)
            {
                if (value == 0)
                    currentCount++;
            }
            else if (ally is GolemTower)
            {
                if (value == 3)
                    currentCount++;
            }
            else if (ally is Mage)
            {
                if (value == 2)
                    currentCount++;
            }
            else if (ally is Soldier)
            {
                if (value == 1)
                    currentCount++;

            }
        }

        public override void SetData(Data.QuestItem data)
        {
            base.SetData(data);
        }

        /// <summary>
        /// value is set in Init. Before Init runs it is 0, so the Archer text is chosen.
        /// </summary>
        public override void RefreshLocalize()
        {
            base.RefreshLocalize();
            if (targetType == TARGET_TYPE.TOWER)
            {
                if (value == 0)
                {
                    description = string.Format(GlobalFunction.GetText("quest/kill_enemy_with_"), this.Count, GlobalFunction.GetText("quest/archer_name"));
                }
                else if (value == 1)
                {
                    description = string.Format(GlobalFunction.GetText("quest/kill_enemy_with_"), this.Count, GlobalFunction.GetText("quest/barrack_name"));
                }
                else if (value == 2)
                {
                    description = string.Format(GlobalFunction.GetText("quest/kill_enemy_with_"), this.Count, GlobalFunction.GetText("quest/mage_name"));
                }
                else if (value == 3)
                {
                    description = string.Format(GlobalFunction.GetText("quest/kill_enemy_with_"), this.Count, GlobalFunction.GetText("quest/golem_name"));
                }
            }
        }

        public override void CleanEventQuest()
        {
            base.CleanEventQuest();
            if (targetType == TARGET_TYPE.TOWER)
            {
                EventManager.UnitKillAnEnemy -= OnUnitKillAnEnemy;
            }
        }

        public override void CompleteAllQuest()
        {
            base.CompleteAllQuest();
            if (targetType == TARGET_TYPE.TOWER)
            {
                EventManager.UnitKillAnEnemy -= OnUnitKillAnEnemy;
            }
        }
    }


}
