/*
 * Shared base for combat units that keeps current stats beside their max values and runs combat as
 * a chain of events. Awake hooks each event to a virtual handler. An attack rolls a crit, then
 * raises the target's get-attacked event, then its take-damage event, where TakeDamage applies
 * armor or resistance. The health actually lost is reported to the attacker as dealt damage, and a
 * death raises the victim's killed event and then the attacker's kill event. Subclasses change
 * behaviour by overriding these handlers. SetData loads the max values and Init copies them into
 * the current ones.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Unit
{
    public class BaseUnit : MonoBehaviour
    {
        /// <summary>
        /// A unit holds a list of these, so it can be several kinds at once; callers test it with
        /// myType.Contains.
        /// </summary>
        public enum UNIT_TYPE
        {
            GROUND, FLY, TOWER, HERO, CASTER, BOSS
        }

        public enum UNIT_SIZE
        {
            TINY, HERO, MONSTER, MINIBOSS, BOSS
        }

        public enum ATTACK_TYPE
        {
            MELEE, RANGED, DAMAGE_OVER_TIME, AOE
        }

        public enum DAMAGE_TYPE
        {
            PHYSIC, MAGIC, DIRECT
        }

        public int id;
        public Sprite myIcon;
        public Sprite myAvatar;

        public string myName;
        public string[] myTag;

        /// <summary>
        /// All combat events share this signature, and attacker and target are passed unchanged
        /// along the chain.
        /// </summary>
        public delegate void CombatEvent(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target);
        public delegate void EffectEvent(DynamicEffect effect);
        public delegate void EffectEvent2(BaseUnit unit, DynamicEffect effect);

        public event EffectEvent OnNewEffectAdded;
        public event EffectEvent2 OnEffectRemoved;

        public virtual void OnNewEffect(DynamicEffect e)
        {

        }

        public virtual void OnEffectDispose(DynamicEffect e)
        {

        }

        public event CombatEvent OnAttack;
        public event CombatEvent OnGetAttacked;
        public event CombatEvent OnDealDamage;
        public event CombatEvent OnTakeDamage;
        public event CombatEvent OnGetKilled;
        public event CombatEvent OnKill;
        public event CombatEvent OnCrit;

        public float maxHealth;
        public float health;

        public float maxMoveSpeed;
        public float moveSpeed;

        public float maxAttackSpeed;
        public float attackSpeed;

        public float maxArmor;
        public float armor;

        public float maxResistance;
        public float resistance;

        public float maxDamage;
        public float minDamage;

        public float maxRangedDamage;
        public float minRangedDamage;

        public float maxAttackRange;
        public float attackRange;

        /// <summary>
        /// These are whole-number percentages: critChance 25 crits on a quarter of attacks, and
        /// critDamage 50 adds half the damage.
        /// </summary>
        public int maxCritChance;
        public int critChance;
        public float maxCritDamage;
        public float critDamage;

        public int cost;

        public float regenRate;
        public float maxRegenRate;

        public List<UNIT_TYPE> myType;
        public UNIT_SIZE mySize;

        public Animator myAnim;
        public BaseUnit target;
        public List<BaseUnit> enemyInSight;
        public List<BaseUnit> allyInSight;

        public Transform myTransform;

        [HideInInspector]
        public string description;

        public SpriteRenderer myRenderer;

        public Vector3 effectPoint;
        public Vector3 effectHeadPoint;

        public bool canAttack;

        public List<DynamicEffect> myEffects = new List<DynamicEffect>();


        private bool _isStun;
        public bool isStun
        {
            get
            {
                return _isStun;
            }
            // Every assignment calls a hook even if the value did not change, so Init's resets
            // fire OnStunExpired and OnSilentExpired each time.
            set
            {
                _isStun = value;
                if (_isStun)
                {
                    OnStunned();
                }
                else
                {
                    OnStunExpired();
                }
            }
        }


        private bool _isSilent;
        public bool isSilent
        {
            get
            {
                return _isSilent;
            }
            set
            {
                _isSilent = value;
                if (_isSilent)
                {
                    OnSilented();
                }
                else
                {
                    OnSilentExpired();
                }
            }
        }

        public bool isDead;

        public float distanceAttack = 0.3f;


        #region change animation speed
        /// <summary>
        /// Base animator speeds that SetAttackAnimationSpeed and SetMoveAnimationSpeed multiply by
        /// their ratio.
        /// </summary>
        protected float AttackAnimationSpeed = 1f;
        protected float MoveAnimationSpeed = 1f;

        #endregion

        /// <summary>
        /// An override of Awake that skips base leaves the events with no handlers, so the Event
        /// methods do nothing and the unit never deals or takes damage.
        /// </summary>
        public virtual void Awake()
        {
            myTransform = this.transform;
            OnAttack += HandleOnAttack;
            OnGetAttacked += HandleOnGetAttacked;
            OnDealDamage += HandleOnDealDamage;
            OnTakeDamage += HandleOnTakeDamage;
            OnGetKilled += HandleOnGetKilled;
            OnKill += HandleOnKill;
            OnCrit += HandleOnCrit;
        }

        /// <summary>
        /// Shows crit text from pooled effect 14 at the unit's head point; the damage value is not
        /// used.
        /// </summary>
        private void HandleOnCrit(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            TextEffect efDmgText = (TextEffect)EffectSpawner.Instance.GetEffect(14);
            efDmgText.myTransform.position = myTransform.position + effectHeadPoint;
            efDmgText.Init(TextEffect.TEXT_TYPE.CRIT);
        }

        protected virtual void HandleOnKill(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {

        }

        /// <summary>
        /// The kill is passed to the attacker first. Then, on a 50% roll, a kill text is chosen by
        /// attack and damage type, and damage-over-time and area kills show none. Ranged magic
        /// shows MAGIC, ranged physical shows BOW, and melee or ranged direct shows MELEE.
        /// </summary>
        protected virtual void HandleOnGetKilled(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            if (attacker)
            {
                attacker.EventKill(damage, damageType, attackType, attacker, target);
            }

            int deep = Random.Range(0, 100);
            if (deep < 50)
            {
                if (attackType == ATTACK_TYPE.DAMAGE_OVER_TIME || attackType == ATTACK_TYPE.AOE)
                {
                    return;
                }

                TextEffect efDmgText = (TextEffect)EffectSpawner.Instance.GetEffect(14);
                efDmgText.myTransform.position = myTransform.position + effectHeadPoint;


                if (attackType == ATTACK_TYPE.MELEE)
                {
                    efDmgText.Init(TextEffect.TEXT_TYPE.MELEE);
                }
                else if (attackType == ATTACK_TYPE.RANGED)
                {
                    if (damageType == DAMAGE_TYPE.MAGIC)
                    {
                        efDmgText.Init(TextEffect.TEXT_TYPE.MAGIC);
                    }
                    else if (damageType == DAMAGE_TYPE.PHYSIC)
                    {
                        efDmgText.Init(TextEffect.TEXT_TYPE.BOW);
                    }
                    else
                    {
                        efDmgText.Init(TextEffect.TEXT_TYPE.MELEE);
                    }
                }
            }
        }

        protected virtual void HandleOnTakeDamage(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            // Health before and after TakeDamage gives the damage actually done after mitigation
            // and clamping. For example, 30 raw damage against armor 50 reports 20, and a heal
            // reports a negative number.
            float hp = target.health;
            TakeDamage(damage, damageType, attackType, attacker, target);
            hp = hp - target.health;

            // The attacker may be null, as with skill heals, and then no deal-damage event fires.
            if (attacker)
            {
                attacker.EventDealDamage(hp, damageType, attackType, attacker, target);
            }

            // isDead is this unit's flag, set by TakeDamage when health reached 0, so the killed
            // event follows the hit that caused it.
            if (isDead)
            {
                EventGetKilled(damage, damageType, attackType, attacker, target);
            }
        }

        protected virtual void HandleOnDealDamage(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
        }

        protected virtual void HandleOnGetAttacked(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            // Dead units ignore further hits, so a unit is not killed twice through this path.
            if (!isDead)
            {
                EventTakeDamage(damage, damageType, attackType, attacker, target);
            }
        }

        protected virtual void HandleOnAttack(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            // Random.Range(0, 100) gives 0–99, so critChance 0 never crits and 100 always does. A
            // crit on 40 damage with critDamage 50 sends 60, and both the crit event and the hit
            // use that value.
            int deep = Random.Range(0, 100);
            if (deep < critChance)
            {
                EventOnCrit(damage + damage * critDamage / 100, damageType, attackType, attacker, target);
                target.EventGetAttacked(damage + damage * critDamage / 100, damageType, attackType, attacker, target);
            }
            else
            {
                target.EventGetAttacked(damage, damageType, attackType, attacker, target);
            }
        }

        /// <summary>
        /// Runs on the unit being hit and changes nothing once it is dead.
        /// </summary>
        public virtual void TakeDamage(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            if (!isDead)
            {
                float dmg = 0;
                if (damageType == DAMAGE_TYPE.PHYSIC)
                {
                    // Armor scales damage by 100/(100 + armor): damage 30 against armor 50 gives
                    // 20, and armor 0 takes the full amount.
                    dmg = (damage * 100) / (100 + armor);
                    if (attackType == ATTACK_TYPE.MELEE)
                    {
                        // The hit effect is pooled effect 5 and appears only on physical melee
                        // hits.
                        BaseEffect ef = EffectSpawner.Instance.GetEffect(5);
                        ef.myTransform.position = myTransform.position + effectPoint;
                        ef.Init();
                    }
                }
                else if (damageType == DAMAGE_TYPE.MAGIC)
                {
                    dmg = (damage * 100) / (100 + resistance);
                }
                else
                {
                    // DIRECT damage ignores both armor and resistance, and a negative value heals.
                    dmg = damage;
                }

                health -= dmg;

                // Health is clamped to the range 0 to maxHealth, so overkill stops at 0 and
                // healing cannot exceed the maximum.
                if (health <= 0f)
                {
                    health = 0f;
                    isDead = true;
                }
                else if (health > maxHealth)
                {
                    health = maxHealth;
                }
            }
        }

        public virtual void Attack()
        {
            if (target)
            {
                // This is the float overload, so the roll runs from minDamage to maxDamage + 1.
                float dmg = Random.Range(minDamage, maxDamage + 1);
                if (dmg < 0f)
                {
                    dmg = 0;
                }

                EventAttack(dmg, DAMAGE_TYPE.PHYSIC, ATTACK_TYPE.MELEE, this, target);
            }
        }

        public virtual void Init()
        {
            // Copies every max value into its current stat, so the max values must already be set,
            // for example by SetData.
            health = maxHealth;
            moveSpeed = maxMoveSpeed;
            attackSpeed = maxAttackSpeed;
            armor = maxArmor;
            resistance = maxResistance;
            attackRange = maxAttackRange;
            critChance = maxCritChance;
            critDamage = maxCritDamage;
            regenRate = maxRegenRate;


            // The sight lists must already exist, because Init clears them but does not create
            // them.
            enemyInSight.Clear();
            allyInSight.Clear();

            canAttack = true;
            isStun = false;
            isSilent = false;

            isDead = false;
        }

        public virtual void OnCancelCombat()
        {

        }

        /// <summary>
        /// Each Event method raises its event only when a handler is attached, so calls before
        /// Awake do nothing.
        /// </summary>
        public void EventAttack(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            if (OnAttack != null)
            {
                OnAttack(damage, damageType, attackType, attacker, target);
            }
        }

        public void EventGetAttacked(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            if (OnGetAttacked != null)
            {
                OnGetAttacked(damage, damageType, attackType, attacker, target);
            }
        }

        public void EventTakeDamage(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            if (OnTakeDamage != null)
            {
                OnTakeDamage(damage, damageType, attackType, attacker, target);
            }
        }

        public void EventDealDamage(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            if (OnDealDamage != null)
            {
                OnDealDamage(damage, damageType, attackType, attacker, target);
            }
        }

        public void EventGetKilled(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit killer, BaseUnit victim)
        {
            if (OnGetKilled != null)
            {
                OnGetKilled(damage, damageType, attackType, killer, victim);
            }
        }

        public void EventKill(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit killer, BaseUnit victim)
        {
            if (OnKill != null)
            {
                OnKill(damage, damageType, attackType, killer, victim);
            }
        }

        public void EventOnCrit(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit killer, BaseUnit victim)
        {
            if (OnCrit != null)
            {
                OnCrit(damage, damageType, attackType, killer, victim);
            }
        }

        public void EventNewEffectAdded(DynamicEffect e)
        {
            if (OnNewEffectAdded != null)
            {
                OnNewEffectAdded(e);
            }
        }

        public void EventEffectRemoved(BaseUnit unit, DynamicEffect e)
        {
            if (OnEffectRemoved != null)
            {
                OnEffectRemoved(this, e);
            }
        }

        /// <summary>
        /// Selection is ignored for dead units and while the UI is locked; otherwise the UI
        /// switches to its select state.
        /// </summary>
        public virtual void SelectUnit()
        {
            if (!isDead)
            {
                if (Gameplay.UIManager.Instance.isLock) return;

                EventManager.OnSelectUnit(this);
                Gameplay.UIManager.Instance.myUIState = Gameplay.UIManager.UI_STATE.SELECT;
            }
        }


        /// <summary>
        /// The base version ignores time and returns the current position; subclasses may override
        /// it.
        /// </summary>
        public virtual Vector3 GetFuturePosition(float time)
        {
            return myTransform.position;
        }


        public void SetAttackAnimationSpeed(float ratio)
        {
            // A ratio of 0 means reset, so the base speed is used as is; a ratio of 1.5 gives 1.5
            // × AttackAnimationSpeed.
            if (ratio != 0)
            {
                myAnim.SetFloat(ConstantAnim.ATTACK_SPEED, AttackAnimationSpeed * ratio);
            }
            else
            {
                myAnim.SetFloat(ConstantAnim.ATTACK_SPEED, AttackAnimationSpeed);
            }
        }

        public void SetMoveAnimationSpeed(float ratio)
        {
            if (ratio != 0)
            {
                myAnim.SetFloat(ConstantAnim.MOVE_SPEED, MoveAnimationSpeed * ratio);
            }
            else
            {
                myAnim.SetFloat(ConstantAnim.MOVE_SPEED, MoveAnimationSpeed);
            }
        }

        public virtual void OnStunned()
        {

        }

        public virtual void OnStunExpired()
        {

        }

        public virtual void OnSilented()
        {

        }

        public virtual void OnSilentExpired()
        {

        }

        public virtual void SetData(LocalData.BaseUnitData data)
        {
            // A null record leaves the unit unchanged.
            if (data == null) return;

            this.id = data.Id;
            this.maxHealth = data.Health;
            this.maxMoveSpeed = data.MoveSpeed;
            this.maxAttackSpeed = data.AttackSpeed;
            this.maxArmor = data.Armor;
            this.maxResistance = data.Resistance;
            this.minDamage = data.MinDamage;
            this.maxDamage = data.MaxDamage;
            this.minRangedDamage = data.MinRangedDamage;
            this.maxRangedDamage = data.MaxRangedDamage;
            // attackRange is set here as well, unlike the other current stats, which wait for
            // Init.
            this.maxAttackRange = this.attackRange = data.AttackRange;
            // Crit chance is truncated to an int, so 12.9 becomes 12.
            this.maxCritChance = (int)data.CritChance;
            this.maxCritDamage = data.CritDamage;
            this.maxRegenRate = data.RegenRate;

            this.myName = data.MyName;
        }
    }
}
