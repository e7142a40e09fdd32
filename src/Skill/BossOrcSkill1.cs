/*
 * Boss summon skill that becomes usable 5 seconds after Start. When its animation plays,
 * ReadySkill1 spawns data.value copies of the target enemy at the boss's current spot on its path,
 * each held still for a second. ReadySkill1_0 shows an effect on the boss.
 */
using UnityEngine;

namespace Skill
{
    public class BossOrcSkill1 : BaseSkillEnemy
    {
        public Unit.BaseEnemy target;

        public Unit.BaseEffect effectBoss;

        public Unit.BaseEffect effectOrc;

        private void Start()
        {
            isReady = false;
            Invoke("SetReady", 5f);
        }

        public override void PlaySkill()
        {
            base.PlaySkill();
            enemy.myAnim.SetTrigger(ConstantAnim.SKILL1);
        }

        private void ReadySkill1()
        {
            // The int overload of Random.Range excludes the top value, so sound 1 or 2 is played.
            enemy.PlaySkillSound(Random.Range(1, 3));
            for (int i = 0; i < data.value; i++)
            {
                Unit.BaseEnemy tmp = Unit.EnemySpawner.Instance.GetEnemy(target.id);
                tmp.Init(Map.MapController.Instance.GetWayPoint(enemy.gate));
                // This is how far the boss is along its current segment. For example, 1 unit past
                // currentPoint on a 4-unit segment gives 0.25. FindPoint uses it so the new enemy
                // starts at the same spot.
                float ratio = (enemy.myTransform.position - enemy.path.points[enemy.currentPoint]).magnitude / (enemy.path.points[enemy.nextPoint] - enemy.path.points[enemy.currentPoint]).magnitude;
                EventManager.OnNewEnemySpawned(tmp);
                tmp.FindPoint(enemy.currentPoint, ratio, 0.3f);
                (tmp as Unit.EnemyOrc).DeplayMove(1f);

                Unit.BaseEffect ef = Unit.EffectSpawner.Instance.GetEffect(effectOrc.id);
                ef.myTransform.position = tmp.myTransform.position;
                ef.Init();
            }
            enemy.isAnim = false;
        }

        private void ReadySkill1_0()
        {
            Unit.BaseEffect ef = Unit.EffectSpawner.Instance.GetEffect(effectBoss.id);
            ef.myTransform.position = enemy.myTransform.position;
            ef.Init();
        }

        private void ReadySkill1_1()
        {

        }

        private void SetReady()
        {
            isReady = true;
        }
    }
}
