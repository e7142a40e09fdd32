/*
 * Raises skeletons from enemies that die near the hero. When the skill is ready, SetData
 * subscribes to the death event of every unit entering range and drops it on exit. It also loads
 * two HeroData stat blocks, small and large, from the first row of each CSV asset. Each death
 * rolls a mySkill.ratio percent chance to summon a ZelosReadySkill1 at the corpse. Summons are
 * capped at max_value alive at once. Each summon's death callback frees a slot in that count.
 */
using System.Collections.Generic;
using Unit;
using UnityEngine;

namespace Skill
{
    //skeleton
    public class ZelosSkill1 : BaseSkillHero
    {
        public RangeUnit range;
        public BaseSkillHero smallSkeletonPrefab, largeSkeletonPrefab;
        public TextAsset[] textData;

        /// <summary>
        /// map is scratch space for the CSV parse; skeletonData[0] holds the small skeleton's stats
        /// and skeletonData[1] the large one's.
        /// </summary>
        Dictionary<string, string> map;
        HeroData[] skeletonData;

        int numberSkeletonAppear;
        int currentSkeletonNumber;

        public override void SetData(int level)
        {
            base.SetData(level);
            if(IsReady)
            {
                range.gameObject.SetActive(true);
                range.myCircle.radius = mySkill.region;
                // Removed before it is added, so calling SetData again keeps a single handler.
                range.EnemyInRange -= HandleEnemyInRange;
                range.EnemyOutRange -= HandleEnemyOutRange;
                range.EnemyInRange += HandleEnemyInRange;
                range.EnemyOutRange += HandleEnemyOutRange;

                skeletonData = new HeroData[2];
                // Only the first row of each asset is used.
                map = CSVReader.Read(textData[0])[0];
                skeletonData[0] = new HeroData();
                skeletonData[0].ParseData(map);
                map = CSVReader.Read(textData[1])[0];
                skeletonData[1] = new HeroData();
                skeletonData[1].ParseData(map);

                // Both counters restart on every SetData, including the live-skeleton count.
                numberSkeletonAppear = currentSkeletonNumber = 0;
            }
            else
            {
                range.gameObject.SetActive(false);
            }
        }

        void HandleEnemyOutRange(BaseUnit obj)
        {
            // The five-argument overload is used here. Unsubscribing on exit means only deaths of
            // units still in range can summon.
            obj.OnGetKilled -= HandleOnGetKilled;
        }

        void HandleEnemyInRange(BaseUnit obj)
        {
            obj.OnGetKilled += HandleOnGetKilled;
        }

        void HandleOnGetKilled(float damage, Unit.BaseUnit.DAMAGE_TYPE damageType, Unit.BaseUnit.ATTACK_TYPE attackType, Unit.BaseUnit attacker, Unit.BaseUnit target)
        {
            // The integer Range gives 0 to 99, so a ratio of 30 passes for 30 of the 100 values.
            var r = Random.Range(0, 100);
            if(!myHero.isDead && r < mySkill.ratio)
            ReviveSkeleton(target.myTransform.position); 
        }

        void ReviveSkeleton(Vector3 position)
        {
            ZelosReadySkill1 sk = null;
            // currentSkeletonNumber counts live summons. numberSkeletonAppear cycles the type.
            // With max_value 3, the first three summons are small (count 0 to 2 passes), the
            // fourth is large and resets the cycle to 0.
            if (currentSkeletonNumber < mySkill.max_value)
            {
                if (numberSkeletonAppear <= mySkill.max_value - 1)
                {
                    numberSkeletonAppear++;
                    sk = SingletonMonoBehaviour<SkillHeroSpawner>.Instance.GetSkill(smallSkeletonPrefab.id) as ZelosReadySkill1;
                    sk.SetData(skeletonData[0], position, mySkill.time);
                    sk.Init();
                    // Set after Init. The summon clears this callback after its first use, so each
                    // summon lowers the count at most once.
                    sk.OnGetKill = HandleOnGetKilled;
                    currentSkeletonNumber++;
                }
                else
                {
                    numberSkeletonAppear = 0;
                    sk = SingletonMonoBehaviour<SkillHeroSpawner>.Instance.GetSkill(largeSkeletonPrefab.id) as ZelosReadySkill1;
                    sk.SetData(skeletonData[1], position, mySkill.time);
                    sk.Init();
                    sk.OnGetKill = HandleOnGetKilled;
                    currentSkeletonNumber++;
                }
            }
        }

        void HandleOnGetKilled(BaseSkillHero obj)
        {
            // Frees one slot under the max_value cap.
            currentSkeletonNumber--;
        }
    }
}
