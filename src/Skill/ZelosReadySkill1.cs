/*
 * Wraps one summoned skeleton as a reusable skill object that the owner fetches from
 * SkillHeroSpawner. SetData copies a HeroData stat block onto the skeleton, places it and sets the
 * lifetime, so it must run before Init. Init shows and starts the skeleton, then schedules Stop
 * after that lifetime. Stop kills the skeleton and hands this object back to the spawner one
 * second later. When the skeleton dies, the owner is told once through OnGetKill.
 */
using Skill;
using UnityEngine;

namespace Skill
{
    public class ZelosReadySkill1 : BaseSkillHero
    {
        public Unit.ZelosSkeleton skeleton;
        public Transform myTransform;
        /// <summary>
        /// Callback run when the skeleton dies. It is cleared right after it fires, so one summon
        /// reports at most one death until the owner assigns it again.
        /// </summary>
        public System.Action<BaseSkillHero> OnGetKill;

        public override void Start()
        {
            base.Start();
            // Subscribed here and not in Init, so reusing the object through Init does not add a
            // second handler.
            skeleton.OnGetKilled += HandleOnGetKilled;
        }

        private void HandleOnGetKilled(float damage, Unit.BaseUnit.DAMAGE_TYPE damageType, Unit.BaseUnit.ATTACK_TYPE attackType, Unit.BaseUnit attacker, Unit.BaseUnit target)
        {
            if(OnGetKill != null)
            {
                OnGetKill(this);
                OnGetKill = null;
            }
        }

        public override void Init()
        {
            base.Init();
            gameObject.SetActive (true);
            skeleton.gameObject.SetActive (true);
            // A null office and variation -1 take the three-argument Init. Its offset switch
            // matches no case, so the skeleton keeps whatever diff it already holds.
            skeleton.Init (null, myTransform.position, -1);
            skeleton.myAnim.SetTrigger (ConstantAnim.INIT);

            // skill effect time
            CancelInvoke ("Stop");
            // The pending Stop is cancelled first, so a reused instance stops only once,
            // mySkill.time seconds after the latest Init.
            Invoke ("Stop", mySkill.time);
        }

        public void SetData(Unit.HeroData data, Vector3 position, float time)
        {
            skeleton.id = -107;
            skeleton.maxHealth = data.health;
            skeleton.maxMoveSpeed = data.move_speed;
            skeleton.maxAttackSpeed = data.attack_speed;
            skeleton.maxArmor = data.armor;
            skeleton.maxResistance = data.resistance;
            skeleton.minDamage = data.min_damage;
            skeleton.maxDamage = data.max_damage;
            skeleton.maxAttackRange = data.attack_range;
            // The cast truncates, so a crit chance of 12.7 becomes 12.
            skeleton.maxCritChance = (int)data.crit_chance;
            skeleton.maxCritDamage = data.crit_damage;
            skeleton.maxRegenRate = data.regent_rate;

            // The current attackRange is set as well as the maximum, because the three-argument
            // skeleton Init sizes its detection circle from attackRange.
            skeleton.attackRange = data.attack_range;
            skeleton.myTransform.position = position;

            // Init reads this value when it schedules Stop, so SetData has to come before Init.
            mySkill.time = time;
        }

        public override void Stop()
        {
            base.Stop();
            // Ends the summon by dealing 100000 direct damage to the skeleton itself, with no
            // attacker.
            skeleton.EventGetAttacked(100000, Unit.BaseUnit.DAMAGE_TYPE.DIRECT, Unit.BaseUnit.ATTACK_TYPE.MELEE, null, skeleton);
            // The one-second delay lets the kill play out before PushSkill hands the object back
            // to the spawner.
            Invoke("Push", 1f);
        }

        void Push()
        {
            SingletonMonoBehaviour<SkillHeroSpawner>.Instance.PushSkill(this);
        }
    }
}
