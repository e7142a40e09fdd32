/*
 * Wukong plays random voice lines on attack and cuts incoming positive damage by the reduceDamage
 * fraction. Clone helpers scale stats, schedule a forced death, and keep clones near their owner.
 * A clone, one with a negative id, that dies is pushed back to the hero spawner after 3 s, with
 * its timed death cancelled.
 */
using UnityEngine;
using System.Collections;

namespace Unit
{
    public class Wukong : BaseHero
    {
        public float reduceDamage;
        public Material material;
        public Material materialDefault;
        public Transform skillPoint;
        [HideInInspector]
        public Wukong owner;
        public HeroSound VoiceSound;

        private Vector3 previousPositionOwner;

        public override void HeroAttack()
        {
            base.HeroAttack();
            PlayVoiceSound();
        }

        public void PlayVoiceSound()
        {
            // VoiceSound.ratio acts as a percent chance, since the roll is 0 to 99.
            if (Random.Range(0, 100) < VoiceSound.ratio)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(VoiceSound.Audios[Random.Range(0, VoiceSound.Audios.Length)]);
            }
        }

        public override void TakeDamage(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            if (reduceDamage > 0 && damage > 0)
            {
                // 100 damage with reduceDamage 0.3 becomes 70; zero or negative damage passes
                // through unchanged.
                damage = damage - damage * reduceDamage;
            }
            base.TakeDamage(damage, damageType, attackType, attacker, target);
        }

        public void SetAnimRun(int isAnim)
        {
            if (myState == StateUnit.IDLE || myState == StateUnit.MOVE)
            {
                // The flag changes only while idle or moving.
                this.isAnim = isAnim > 0 ? true : false;
            }
        }

        public void SetCloneHero()
        {
            canControl = false;
            canSkill = false;
        }

        public void SetReduceData(float ratioReduce)
        {
            float ratio = ratioReduce;

            // Max values are overwritten too, so a second call compounds: 0.4 twice leaves 0.16 of
            // the original.
            this.armor = maxArmor = maxArmor * ratio;
            this.resistance = maxResistance = maxResistance * ratio;
            this.health = maxHealth = maxHealth * ratio;
            maxDamage = maxDamage * ratio;
            minDamage = minDamage * ratio;
        }

        public void SetLiveTime(float liveTime)
        {
            Invoke("DeadClone", liveTime);
        }

        public void SetMoveToOwner(float distanceToOwner)
        {
            StartCoroutine(IUpdateMove(distanceToOwner));
        }

        IEnumerator IUpdateMove(float distance)
        {
            if (owner)
            {
                // The owner's previous point is captured once, and the loop acts only while the
                // owner's current one differs from it.
                this.previousPositionOwner = owner.previousPoint;
            }
            while (true)
            {
                yield return new WaitForSeconds(1);
                if (!isDead && owner && previousPositionOwner != owner.previousPoint)
                {
                    // With distance 3, a clone 4 units away is moved; one 2 units away stays.
                    if ((owner.myTransform.position - myTransform.position).magnitude > distance)
                    {
                        // The target point is the owner's direction, rotated by a random angle
                        // from -60 up to 59 degrees, halved, and added to the owner's position.
                        Vector3 nextPoint = Quaternion.Euler(0, 0, Random.Range(-60, 60))*owner.direction / 2 + owner.myTransform.position;
                        if (target)
                        {
                            OnCancelCombat();
                        }
                        canAttack = false;
                        nextPoint.z = nextPoint.y / 10;
                        SetPreviousPosition(nextPoint);
                        Move(nextPoint);
                    }
                }
            }
        }



        public override void Dead()
        {
            if (id < 0)
            {
                timeRevive = 100;
                Invoke("PushHero", 3f);
                CancelInvoke("DeadClone");
                StopCoroutine("IUpdateMove");
            }
            base.Dead();
        }

        private void DeadClone()
        {
            // The clone dies through 9999 direct damage with no attacker.
            EventGetAttacked(9999, DAMAGE_TYPE.DIRECT, ATTACK_TYPE.DAMAGE_OVER_TIME, null, this);
        }

        private void PushHero()
        {
            SingletonMonoBehaviour<HeroSpawner>.Instance.PushHero(this);
        }
    }
}
