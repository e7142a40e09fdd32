/*
 * An archer that belongs to a tower. BeginAttack aims it at a target by flipping the sprite and
 * choosing an up or down pose, rolls whether its race's tower skill makes the shot special, and
 * starts the attack animation. The shot methods then place the fire point from that pose and
 * launch a pooled arrow with damage from the unit's range or from the tower skill at its level.
 * Outgoing damage passes through HandleOnAttack, which raises it so that the target's armor counts
 * only in part.
 */
using UnityEngine;
using Unit;
using Bullet;

namespace Unit
{
    public class Archer : BaseUnit
    {

        public enum ELF_RACE
        {
            WOOD_ELF, HIGH_ELF, NIGHT_ELF
        }

        public Transform firePoint;
        public Arrow myArrow;                       

        public BaseTower myTower;

        /// <summary>
        /// Fraction of the target's armor that HandleOnAttack ignores: 0 ignores none and 1 ignores
        /// all of it.
        /// </summary>
        [HideInInspector]
        public float armorPenetrate;

        /// <summary>
        /// Local fire-point offsets for the down and up poses, mirrored in x when the sprite is
        /// flipped.
        /// </summary>
        [SerializeField]
        private Vector3 a_d_point;
        [SerializeField]
        private Vector3 a_u_point;

        public ELF_RACE myRace;



        public void BeginAttack(BaseUnit t)
        {

            SingletonMonoBehaviour<SoundManager>.Instance.PlayArcherCast();
            target = t;
            Vector3 d = target.myTransform.position - this.myTransform.position;
            // Angle of the target in degrees from +x, whose quadrant picks the pose. Up-left
            // (135°) gives no flip and up; up-right (45°) gives flip and up; down-right (-45°)
            // gives flip and down; down-left (-135°) gives no flip and down.
            var angle = Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg;

            if (angle > 90)
            {
                this.myRenderer.flipX = false;
                myAnim.SetBool(Animator.StringToHash("down"), false);
            }
            else if (angle > 0)
            {
                this.myRenderer.flipX = true;
                myAnim.SetBool(Animator.StringToHash("down"), false);
            }
            else if (angle > -90)
            {
                this.myRenderer.flipX = true;
                myAnim.SetBool(Animator.StringToHash("down"), true);
            }
            else
            {
                this.myRenderer.flipX = false;
                myAnim.SetBool(Animator.StringToHash("down"), true);
            }



            // A skill level of -1 turns the special shot off. Otherwise Random.Range(0, 100) gives
            // 0–99, so a chance of 30 at the current level sets the animator bool on 30% of
            // attacks.
            if (myRace == ELF_RACE.NIGHT_ELF)
            {
                int lv = myTower.mySkills[0].level;
                if (lv == -1)
                {
                    myAnim.SetBool(Animator.StringToHash("sleep"), false);
                }
                else
                {
                    Skill.SleepArrowSkill skill = (Skill.SleepArrowSkill)myTower.mySkills[0].skill;
                    int deep = Random.Range(0, 100);
                    if (deep < skill.sleepChance[lv])
                    {
                        myAnim.SetBool(Animator.StringToHash("sleep"), true);
                    }
                    else
                    {
                        myAnim.SetBool(Animator.StringToHash("sleep"), false);
                    }
                }
            }
            else if (myRace == ELF_RACE.HIGH_ELF)
            {
                int lv = myTower.mySkills[0].level;
                if (lv == -1)
                {
                    myAnim.SetBool(Animator.StringToHash("dead"), false);
                }
                else
                {
                    Skill.DeadArrowSkill skill = (Skill.DeadArrowSkill)myTower.mySkills[0].skill;
                    int deep = Random.Range(0, 100);
                    if (deep < skill.chance[lv])
                    {
                        myAnim.SetBool(Animator.StringToHash("dead"), true);
                    }
                    else
                    {
                        myAnim.SetBool(Animator.StringToHash("dead"), false);
                    }
                }
            }

            myAnim.SetTrigger(ConstantAnim.ATTACK);
        }

        public override void Attack()
        {
            // Reads the pose that BeginAttack stored, so BeginAttack must run first for the arrow
            // to leave from the matching point.
            if (myAnim.GetBool(Animator.StringToHash("down")))
            {
                firePoint.localPosition = a_d_point;
            }
            else
            {
                firePoint.localPosition = a_u_point;
            }


            if (myRenderer.flipX)
            {
                firePoint.localPosition = new Vector3(-firePoint.localPosition.x, firePoint.localPosition.y);
            }

            // With float bounds this is Unity's float overload, so dmg can be any value from
            // minRangedDamage to maxRangedDamage + 1, not just whole numbers.
            float dmg = Random.Range(minRangedDamage, maxRangedDamage + 1);
            if (dmg < 0f)
            {
                dmg = 0;
            }

            // The target may have been destroyed since BeginAttack; in that case no arrow is
            // spawned.
            if (target)
            {
                Arrow tmp = (Arrow)BulletSpawner.Instance.GetBullet(myArrow.id);
                tmp.myTransform.position = firePoint.position;
                tmp.Init(dmg, 0.4f, this, target);
            }
        }

        public void SleepAttack()
        {
            firePoint.localPosition = a_d_point;

            if (myRenderer.flipX)
            {
                firePoint.localPosition = new Vector3(-firePoint.localPosition.x, firePoint.localPosition.y);
            }

            float dmg = Random.Range(minRangedDamage, maxRangedDamage + 1);
            if (dmg < 0f)
            {
                dmg = 0;
            }

            SleepArrow tmp = (SleepArrow)BulletSpawner.Instance.GetBullet(21);
            tmp.myTransform.position = firePoint.position;
            // The sleep length comes from the same skill slot 0 and level as the chance rolled in
            // BeginAttack.
            tmp.sleepTime = ((Skill.SleepArrowSkill)myTower.mySkills[0].skill).duration[myTower.mySkills[0].level];
            tmp.Init(dmg, 0.4f, this, target);
        }

        public void DeadAttack()
        {
            firePoint.localPosition = a_d_point;

            if (myRenderer.flipX)
            {
                firePoint.localPosition = new Vector3(-firePoint.localPosition.x, firePoint.localPosition.y);
            }

            float dmg = Random.Range(minRangedDamage, maxRangedDamage + 1);
            if (dmg < 0f)
            {
                dmg = 0;
            }

            DeadArrow tmp = (DeadArrow)BulletSpawner.Instance.GetBullet(24);
            tmp.myTransform.position = firePoint.position;
            tmp.Init(dmg, 0.4f, this, target);
        }

        public void QuickAttack()
        {
            if (!target)
            {
                return;
            }

            firePoint.localPosition = a_d_point;

            if (myRenderer.flipX)
            {
                firePoint.localPosition = new Vector3(-firePoint.localPosition.x, firePoint.localPosition.y);
            }

            if (target.myTransform.position.x > firePoint.position.x)
            {
                myRenderer.flipX = true;
            }
            else
            {
                myRenderer.flipX = false;
            }

            // Damage is fixed per shot from tower skill slot 1 at its level, not rolled from the
            // ranged damage range.
            float dmg = ((Skill.ComboShotSkill)myTower.mySkills[1].skill).damagePerShot[myTower.mySkills[1].level];
            if (dmg < 0f)
            {
                dmg = 0;
            }

            Arrow tmp = (Arrow)BulletSpawner.Instance.GetBullet(23);
            tmp.myTransform.position = firePoint.position;
            tmp.Init(dmg, 0.4f, this, target);
        }

        public void ExplodeAttack()
        {
            firePoint.localPosition = a_d_point;


            if (myRenderer.flipX)
            {
                firePoint.localPosition = new Vector3(-firePoint.localPosition.x, firePoint.localPosition.y);
            }

            float dmg = ((Skill.ExplodeArrowSkill)myTower.mySkills[0].skill).damage[myTower.mySkills[0].level];
            if (dmg < 0f)
            {
                dmg = 0;
            }

            // Both the blast radius and the damage come from skill slot 0 at its current level.
            float aoe = ((Skill.ExplodeArrowSkill)myTower.mySkills[0].skill).aoe[myTower.mySkills[0].level];

            ExplodeArrow tmp = (ExplodeArrow)BulletSpawner.Instance.GetBullet(28);
            tmp.myTransform.position = firePoint.position;
            tmp.Init(dmg, aoe, 0.4f, this, target);
        }


        public void Init(Vector3 dir)
        {
            // dir is not read; base.Init restores the stats and clears the sight lists before the
            // idle trigger.
            base.Init();
            myAnim.SetTrigger(ConstantAnim.IDLE);
        }

        protected override void HandleOnAttack(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            // This offsets part of the armor that TakeDamage applies to physical damage. With
            // damage 50, armor 100 and armorPenetrate 0.5, it gives 50·200/150 ≈ 66.7 here, and
            // TakeDamage's 100/(100+armor) then leaves 33.3, the same as armor 50. With no
            // penetration the result is 25.
            float dmg = damage * (target.armor + 100f) / (target.armor * (1f - armorPenetrate) + 100f);
            base.HandleOnAttack(dmg, damageType, attackType, attacker, target);
        }
    }
}
