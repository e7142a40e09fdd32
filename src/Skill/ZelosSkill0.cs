/*
 * Runs a channelled drain around the hero. PlaySkill puts the hero into the SKILL state, plays the
 * SKILL0 trigger and starts the cooldown. ReadySkill0 then runs a coroutine that, on each
 * time_per_time tick, damages every living unit in range and heals the hero by the total. The
 * channel ends when time reaches mySkill.time minus one, or as soon as the hero leaves SKILL or is
 * stunned, silenced or dead. While the range circle is enabled, each BaseEnemy that enters gets a
 * slow, tracked in mapEf and removed when it leaves or when the channel ends. ShowBorder spawns
 * the aura effect that the coroutine may stop early.
 */
using System.Collections.Generic;
using UnityEngine;
using Unit;

namespace Skill
{
    //seft heal
    public class ZelosSkill0 : BaseSkillHero
    {
        public RangeUnit range;
        public SlowEffect slowEfPrefab;
        public ZelosReadySkill0 auraPrefab;
        public Unit.DynamicEffect healthEfPrefab;
        /// <summary>
        /// Maps each enemy to its live slow effect, one entry per enemy. It is created only in the
        /// ready branch of SetData, so the range handlers rely on that having run.
        /// </summary>
        Dictionary<Unit.BaseUnit, Unit.DynamicEffect> mapEf;

        float damage;
        float time;
        float timeCurrent;

        ZelosReadySkill0 efAura;
        Unit.DynamicEffect efHealth;

        public override void SetData(int level)
        {
            base.SetData(level);

            if(IsReady)
            {
                range.gameObject.SetActive(true);
                range.myCircle.radius = mySkill.region;
                // The circle keeps its radius but stays disabled until the coroutine starts, so no
                // units are collected outside a channel.
                range.myCircle.enabled = false;
                mapEf = new Dictionary<BaseUnit, DynamicEffect>();
                // Assigned with = rather than +=, so calling SetData again replaces the handlers
                // instead of stacking them.
                range.EnemyInRange = HandleEnemyInRange;
                range.EnemyOutRange = HandleEnemyOutRange;
            }
            else
            {
                range.gameObject.SetActive(false);
            }
        }

        void HandleEnemyOutRange(BaseUnit obj)
        {
            if(mapEf.ContainsKey(obj))
            {
                // The effect is ended before its entry is dropped, so a slow never outlives its
                // enemy's stay in range.
                mapEf[obj].OnGetRemove();
                mapEf.Remove(obj);
            }
        }

        void HandleEnemyInRange(BaseUnit obj)
        {
            if(obj is BaseEnemy)
            {
                // Only BaseEnemy units are slowed, with strength mySkill.ratio1. liveTime 0 leaves
                // ending the slow to the exit handler and the channel's end.
                var ef = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(slowEfPrefab.id) as SlowEffect;
                ef.target = obj;
                ef.liveTime = 0;
                ef.ratio = mySkill.ratio1;
                ef.Init();
                // An enemy that re-enters while it still holds a slow has the old slow removed
                // first, keeping one slow per enemy.
                if(mapEf.ContainsKey(obj))
                {
                    mapEf[obj].OnGetRemove();
                }
                mapEf[obj] = ef;
            }
        }

        public override void PlaySkill(Vector3 position, List<Unit.BaseUnit> targets)
        {
            base.PlaySkill(position, targets);
        
            myHero.SetBoolAnim(ConstantAnim.BOOL_MOVE, false);
            // The coroutine polls myState every frame, so anything that moves the hero out of
            // SKILL ends the channel. The end trigger is reset so a stale SKILL0_End cannot cut
            // the new cast short.
            myHero.myState = StateUnit.SKILL;
            myHero.ResetTriggerAnim(ConstantAnim.SKILL0_End);
            myHero.SetTriggerAnim(ConstantAnim.SKILL0);
            StartCooldown();
        }

        void ShowBorder()
        {
            // Kept in efAura so that a channel ending early can stop it.
            efAura = SingletonMonoBehaviour<SkillHeroSpawner>.Instance.GetSkill(auraPrefab.id) as ZelosReadySkill0;
            efAura.timeBorder = 0.5f;
            efAura.mySkill.time = mySkill.time;
            efAura.myTransform.position = myHero.myTransform.position;
            efAura.Init();
            myHero.PlaySkillSound(0);
        }

        void ReadySkill0()
        {
            StopCoroutine(IEReadySkill0());
            StartCoroutine(IEReadySkill0());
        }

        System.Collections.IEnumerator IEReadySkill0()
        {
            yield return new WaitForEndOfFrame();
            time = 0;
            damage = 0;
            timeCurrent = 0.0f;
            Vector3 pos = myHero.myTransform.position;
            // The map is cleared before the circle is enabled, so only enemies that enter during
            // this channel are tracked.
            mapEf.Clear();
            range.myCircle.enabled = true;

            // The last second is not channelled. With time 5 and time_per_time 1, ticks land at
            // time 0 through 3; after the fourth, time is 4, which is not below 4, so the loop
            // exits after four ticks.
            float maxTime = mySkill.time - 1f;
            bool isPlay = true;
            // The hero's aura is hidden for the channel and restored at the end only if the hero
            // is alive.
            myHero.aura.SetActive(false);

            while (isPlay && time < maxTime)
            {
                // One iteration runs per frame, so this adds real elapsed time. Resetting it to 0
                // on a tick drops any overshoot rather than carrying it over.
                timeCurrent += Time.deltaTime;
                if(timeCurrent >= mySkill.time_per_time)
                {
                    for (int i = 0; i < range.list.Count; i++)
                    {
                        if(!range.list[i].isDead)
                        {
                            // Hits every living unit in range.list, not only the BaseEnemy units
                            // that received slows.
                            range.list[i].EventGetAttacked(mySkill.value_per_time, Unit.BaseUnit.DAMAGE_TYPE.PHYSIC, Unit.BaseUnit.ATTACK_TYPE.DAMAGE_OVER_TIME, myHero, range.list[i]);
                            // Adds the nominal value_per_time for each hit. Three living units at
                            // 10 each heal the hero by 30, whatever their armor.
                            damage += mySkill.value_per_time;
                        }
                    }
                    if(!myHero.isDead && damage > 0 )
                    {
                        // A negative amount through TakeDamage acts as a heal.
                        myHero.TakeDamage(-damage, Unit.BaseUnit.DAMAGE_TYPE.DIRECT, Unit.BaseUnit.ATTACK_TYPE.DAMAGE_OVER_TIME, null, myHero);
                    }

                    timeCurrent = 0;
                    time += mySkill.time_per_time;
                    damage = 0;
                }
                // Checked every frame, not just on ticks, so a stun or state change ends the
                // channel on the next frame.
                if ((myHero.myState != StateUnit.SKILL) || (myHero.isStun || myHero.isSilent || myHero.isDead))
                {
                    isPlay = false;
                }
                yield return new WaitForEndOfFrame();
            }

            if(!myHero.isDead)
            {
                // A hero still in SKILL goes back to IDLE. A hero already switched to MOVE resumes
                // its move animation. Any other state only gets the aura back.
                if (myHero.myState == StateUnit.SKILL)
                {
                    myHero.myState = StateUnit.IDLE;
                    myHero.OnCancelCombat();
                    myHero.SetTriggerAnim(ConstantAnim.SKILL0_End);
                }
                else if (myHero.myState == StateUnit.MOVE)
                {
                    myHero.SetBoolAnim(ConstantAnim.BOOL_MOVE, true);
                    myHero.SetTriggerAnim(ConstantAnim.SKILL0_End);
                }
                myHero.aura.SetActive(true);
            }

            // Disabling the circle stops new units from being collected once the channel is over.
            range.myCircle.enabled = false;

            yield return new WaitForEndOfFrame();
            // The aura and health effects are stopped by hand only on early exit; a full run
            // leaves them to time out. The untimed slows end with the channel either way.
            if (time < maxTime)
            {
                if (efAura)
                {
                    efAura.Stop();
                }
                if (efHealth)
                {
                    efHealth.OnGetRemove();
                }
            }
            // Removes each slow that is still active. mapEf itself is cleared at the start of the
            // next channel.
            foreach (var item in mapEf)
            {
                if (item.Value != null && item.Value.gameObject.activeInHierarchy)
                {
                    item.Value.OnGetRemove();
                }
            }
        }
    }
}
