/*
 * PlaySkill stores the target point, triggers the skill animation, starts the hero's Jump over
 * timeJump seconds, and plays the skill sound. The public DealDamageSkill0 shakes the camera and
 * zeroes the hero's rigidbody gravity and velocity. It then places the hero exactly at the stored
 * point and spawns the linked ready-skill there with this skill's region, value and time.
 */
using UnityEngine;
using Unit;
using System.Collections.Generic;
using DG.Tweening;

namespace Skill
{
    public class JarvanSkill0 : BaseSkillHero
    {
        public float timeJump;
        public BaseSkillHero jarvanReadySkill0;
        /// <summary>
        /// The leap destination is kept between PlaySkill and DealDamageSkill0.
        /// </summary>
        Vector3 position;

        public override void SetData(int level)
        {
            base.SetData(level);
            id = jarvanReadySkill0.id;
        }

        public override void PlaySkill(Vector3 position, List<BaseUnit> targets)
        {
            base.PlaySkill(position, targets);
            this.position = position;
            if (myHero != null)
            {
                myHero.SetTriggerAnim(ConstantAnim.SKILL0);
                myHero.Jump(position, timeJump, 1f);
                myHero.PlaySkillSound(0);
            }
        }

        public void DealDamageSkill0()
        {
            CameraController.Instance.Shake(0.5f, new Vector3(0, 0.2f, 0), 10, 0, Ease.InElastic);

            myHero.myRigi.gravityScale = 0;
            myHero.myRigi.velocity = Vector3.zero;
            // Snapping to the stored point makes the spawned area appear exactly where the leap
            // aimed, wherever the hero actually is.
            myHero.myTransform.position = position;
            myHero.SetPreviousPosition(myHero.myTransform.position);
            BaseSkillHero skillEffect = (BaseSkillHero)SingletonMonoBehaviour<SkillHeroSpawner>.Instance.GetSkill(jarvanReadySkill0.id);
            if (skillEffect != null)
            {
                skillEffect.mySkill.region = mySkill.region;
                skillEffect.mySkill.value = mySkill.value;
                skillEffect.mySkill.time = mySkill.time;
                skillEffect.transform.position = myHero.myTransform.position;
                skillEffect.myHero = myHero;
                skillEffect.Init();
            }
        }
    }
}
