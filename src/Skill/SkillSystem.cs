/*
 * Defines the per-level balance data and cast behaviour of hero skills. Each class derives from
 * BaseSkill and keeps one array per stat, indexed by skill level. ReadSkillData runs the base
 * step, parses the CSV text in skillData and copies rows 0 to 2 into price, usually cooldown, and
 * the skill's own arrays, so each array needs at least three slots and the table at least three
 * rows. GetDetails writes the figures a skill reports into the shared info object, then defers to
 * the base with the same level. Three skills override PlaySkill: they fetch an effect from
 * EffectSpawner by the prefab's id and initialise it with that level's values.
 */
using System;
using Unit;
using UnityEngine;

namespace Skill
{
	/// <summary>
	/// Serializable, so Unity's inspector and serializer can handle it. It holds a skill reference,
	/// a readiness flag and a level number.
	/// </summary>
	[Serializable]
	public class Skills
	{
        public BaseSkill skill;
        public bool isReady;
        public int level;
	}

	/// <summary>
	/// Figures a skill reports for one level. Each GetDetails override fills only some fields: for
	/// example, ratio for a percentage, value for a flat amount and time for a duration.
	/// </summary>
	public class SkillDetailsData
	{
		public float value;
		public float ratio;
		public float fixValue;
		public float time;
	}

	public class BerserkSkill : BaseSkill
	{
		public float[] damageAmount;
		public float[] speedAmount;
		public float[] armorPenaltyAmount;
		public float[] duration;

        public BerserkEffect myEffect;

        [SerializeField] private AudioClip[] sound;

        public override SkillDetailsData GetDetails(int level)
        {
			// After ReadSkillData, damageAmount holds a fraction, so multiplying by 100 restores
			// the percentage: a damage_bonus_percent of 25 is stored as 0.25 and reported as 25.
			info.ratio = damageAmount[level] * 100;
			return base.GetDetails(level);
        }

        public override void ReadSkillData()
        {
            base.ReadSkillData();
            // Row i of the parsed table supplies level i. float.Parse and int.Parse use the
            // current culture and throw FormatException on a malformed cell.
            var data = CSVReader.Read(skillData);
            for (int i = 0; i < 3; i++)
            {
                cooldown[i] = float.Parse(data[i]["cooldown"]);
                price[i] = int.Parse(data[i]["price"]);
                duration[i] = float.Parse(data[i]["duration"]);
                // The three percentage columns are divided by 100 here, so Init in PlaySkill
                // receives fractions such as 0.25 rather than 25.
                damageAmount[i] = float.Parse(data[i]["damage_bonus_percent"]) / 100;
                speedAmount[i] = float.Parse(data[i]["atk_speed_bonus_percent"]) / 100;
                armorPenaltyAmount[i] = float.Parse(data[i]["armor_penalty_percent"]) / 100;
            }
        }

        public override void PlaySkill(int level, BaseUnit caster)
        {
            // With integer bounds, Random.Range excludes the maximum, so the index runs from 0 to
            // sound.Length - 1.
            SoundManager.Instance.PlaySoundFX(sound[UnityEngine.Random.Range(0, sound.Length)]);
            // The explicit cast requires myEffect's id to yield a BerserkEffect; any other effect
            // type throws InvalidCastException.
            BerserkEffect eff = (BerserkEffect)EffectSpawner.Instance.GetEffect(myEffect.id);
            eff.myTransform.position = caster.myTransform.position;
            eff.Init(caster, damageAmount[level], speedAmount[level], armorPenaltyAmount[level], duration[level]);
        }
    }

	public class BigFireBallSkill : BaseSkill
	{
		public float[] damageRadius;
		public float[] initDamage;
		public float[] slowAmount;
		public float[] burnDamage;
		public float[] duration;

        public override SkillDetailsData GetDetails(int level)
        {
			info.value = initDamage[level];
			return base.GetDetails(level);
        }

        public override void ReadSkillData()
        {
            base.ReadSkillData();
            var data = CSVReader.Read(skillData);
            for (int i = 0; i < 3; i++)
            {
                cooldown[i] = float.Parse(data[i]["cooldown"]);
                price[i] = int.Parse(data[i]["price"]);
                duration[i] = float.Parse(data[i]["duration"]);
                damageRadius[i] = float.Parse(data[i]["radius"]);
                initDamage[i] = float.Parse(data[i]["init_damage"]);
                // slow_percent is stored as written, unlike the Berserk percentages, so 30 stays
                // 30 rather than 0.3.
                slowAmount[i] = float.Parse(data[i]["slow_percent"]);

                burnDamage[i] = float.Parse(data[i]["burn_damage"]);
            }
        }
    }

	public class BleedSkill : BaseSkill
	{
		public float[] duration;
		public float[] damage;

        public override void ReadSkillData()
        {
            base.ReadSkillData();
            var data = CSVReader.Read(skillData);
            for (int i = 0; i < 3; i++)
            {
                cooldown[i] = float.Parse(data[i]["cooldown"]);
                price[i] = int.Parse(data[i]["price"]);
                duration[i] = float.Parse(data[i]["duration"]);
                damage[i] = float.Parse(data[i]["damage"]);

            }
        }

        public override SkillDetailsData GetDetails(int level)
        {
			// Only the duration is reported; the per-level damage is not copied into info.
			info.time = duration[level];
            return base.GetDetails(level);
        }
    }

	public class ComboShotSkill : BaseSkill
	{
		public float[] duration;
		public float[] damagePerShot;

        public override SkillDetailsData GetDetails(int level)
        {
			info.value = damagePerShot[level];
			info.time = duration[level];
            return base.GetDetails(level);
        }

        public override void ReadSkillData()
        {
            base.ReadSkillData();
            var data = CSVReader.Read(skillData);
            for (int i = 0; i < 3; i++)
            {
                cooldown[i] = float.Parse(data[i]["cooldown"]);
                price[i] = int.Parse(data[i]["price"]);
                duration[i] = float.Parse(data[i]["duration"]);
                damagePerShot[i] = float.Parse(data[i]["damage_per_shot"]);
            }
        }
    }

	public class DeadArrowSkill : BaseSkill
	{
		public float[] chance;

        public override SkillDetailsData GetDetails(int level)
        {
			info.ratio = chance[level];
			return base.GetDetails(level);
        }

        public override void ReadSkillData()
        {
            base.ReadSkillData();
            var data = CSVReader.Read(skillData);
            // Only price and chance are parsed; no cooldown column is read. The same holds for
            // MagicBonusDamage, SleepArrow, SlowPassive and TrueshotAura.
            for (int i = 0; i < 3; i++)
            {
                price[i] = int.Parse(data[i]["price"]);
                chance[i] = float.Parse(data[i]["chance"]);
            }
        }
    }

	public class DefenseUpSkill : BaseSkill
	{
		public float[] duration;
		public float[] armorAdded;

        [SerializeField] private AudioClip sound;
        public ArmorUpEffect buffEffect;

        public override SkillDetailsData GetDetails(int level)
        {
			info.value = armorAdded[level];
			return base.GetDetails(level);
        }

        public override void ReadSkillData()
        {
            base.ReadSkillData();
            var data = CSVReader.Read(skillData);
            for (int i = 0; i < 3; i++)
            {
                cooldown[i] = float.Parse(data[i]["cooldown"]);
                price[i] = int.Parse(data[i]["price"]);
                duration[i] = float.Parse(data[i]["duration"]);
                armorAdded[i] = float.Parse(data[i]["armor_bonus"]);

            }
        }

        public override void PlaySkill(int level, BaseUnit caster)
        {
            SoundManager.Instance.PlaySoundFX(sound);
            ArmorUpEffect buff = (ArmorUpEffect)EffectSpawner.Instance.GetEffect(buffEffect.id);
            // effectHeadPoint is an offset added to the caster's position, so the buff appears at
            // that point relative to the caster.
            buff.myTransform.position = caster.myTransform.position + caster.effectHeadPoint;
            buff.Init(caster, duration[level], armorAdded[level], armorAdded[level]);
        }
    }
   
    public class ExplodeArrowSkill : BaseSkill
	{
		public float[] aoe;
		public float[] damage;

        public override void ReadSkillData()
        {
            base.ReadSkillData();
            var data = CSVReader.Read(skillData);
            for (int i = 0; i < 3; i++)
            {
                cooldown[i] = float.Parse(data[i]["cooldown"]);
                price[i] = int.Parse(data[i]["price"]);
                aoe[i] = float.Parse(data[i]["aoe"]);
                damage[i] = float.Parse(data[i]["damage"]);
            }
        }

        public override SkillDetailsData GetDetails(int level)
        {
			info.value = damage[level];
            return base.GetDetails(level);
        }
    }

	public class GroundSmashSkill : BaseSkill
	{
		public float[] damage;
		public float[] weakenAmount;
		public float[] weakenTime;

        public override SkillDetailsData GetDetails(int level)
        {
			info.value = damage[level];
            return base.GetDetails(level);
        }

        public override void ReadSkillData()
        {
            base.ReadSkillData();
            var data = CSVReader.Read(skillData);
            for (int i = 0; i < 3; i++)
            {
                cooldown[i] = float.Parse(data[i]["cooldown"]);
                price[i] = int.Parse(data[i]["price"]);
                // The table's duration column fills weakenTime. weaken_percent is divided by 100,
                // so 20 becomes 0.2.
                weakenTime[i] = float.Parse(data[i]["duration"]);
                weakenAmount[i] = float.Parse(data[i]["weaken_percent"]) / 100;
                damage[i] = float.Parse(data[i]["damage"]);
            }
        }
    }

	public class MagicBonusDamageSkill : BaseSkill
	{
		public float[] armorPercent;

        public override SkillDetailsData GetDetails(int level)
        {
			info.ratio = armorPercent[level];
			return base.GetDetails(level);
        }

        public override void ReadSkillData()
        {
            base.ReadSkillData();
            var data = CSVReader.Read(skillData);
            for (int i = 0; i < 3; i++)
            {
                price[i] = int.Parse(data[i]["price"]);
                armorPercent[i] = float.Parse(data[i]["armor_percent"]);
            }
        }
    }

	public class PoisonRockSkill : BaseSkill
	{
		public float[] poisonTime;
		public float[] damage;

        public override SkillDetailsData GetDetails(int level)
        {
			// info.value is taken from the cooldown array, so this skill reports its cooldown for
			// the level.
			info.value = cooldown[level];
			return base.GetDetails(level);
        }

        public override void ReadSkillData()
        {
            base.ReadSkillData();
            var data = CSVReader.Read(skillData);
            for (int i = 0; i < 3; i++)
            {
                cooldown[i] = float.Parse(data[i]["cooldown"]);
                price[i] = int.Parse(data[i]["price"]);
                poisonTime[i] = float.Parse(data[i]["duration"]);
                // The dps column fills damage, so each entry is the table's per-second amount.
                damage[i] = float.Parse(data[i]["dps"]);
            }
        }

    }

	public class SeedThrowSkill : BaseSkill
	{
		public float[] damage;
		public float[] radius;

        public override SkillDetailsData GetDetails(int level)
        {
			info.value = damage[level];
			return base.GetDetails(level);
        }

        public override void ReadSkillData()
        {
            base.ReadSkillData();
            var data = CSVReader.Read(skillData);
            for (int i = 0; i < 3; i++)
            {
                cooldown[i] = float.Parse(data[i]["cooldown"]);
                price[i] = int.Parse(data[i]["price"]);
                damage[i] = float.Parse(data[i]["damage"]);
                radius[i] = float.Parse(data[i]["radius"]);
            }
        }

    }

	public class SelfHealingSkill : BaseSkill
	{
		public float[] healAmount;
        public BaseEffect healEffect;

        [SerializeField] private AudioClip healSound;
        
        public override SkillDetailsData GetDetails(int level)
        {
			info.value = healAmount[level];
            return base.GetDetails(level);
        }

        public override void ReadSkillData()
        {
            base.ReadSkillData();
            var data = CSVReader.Read(skillData);
            for (int i = 0; i < 3; i++)
            {
                cooldown[i] = float.Parse(data[i]["cooldown"]);
                price[i] = int.Parse(data[i]["price"]);
                healAmount[i] = float.Parse(data[i]["heal"]);
            }
        }

        public override void PlaySkill(int level, BaseUnit caster)
        {
            SoundManager.Instance.PlaySoundFX(healSound);
            // Applies the heal as negated DIRECT damage to the caster itself, with no attacker: a
            // healAmount of 50 is passed as -50.
            caster.TakeDamage(-healAmount[level], BaseUnit.DAMAGE_TYPE.DIRECT, BaseUnit.ATTACK_TYPE.DAMAGE_OVER_TIME, null, caster);
            BaseEffect heal = EffectSpawner.Instance.GetEffect(healEffect.id);
            // Places the effect at the caster's position with a z 0.01 smaller than the caster's.
            heal.myTransform.position = caster.myTransform.position + new Vector3(0, 0, -0.01f);
            heal.Init();
        }
    }

	public class SilentSkill : BaseSkill
	{
		public float[] duration;
		public float[] armorReducedPercent;
		public float[] resistanceReducedPercent;

        public override SkillDetailsData GetDetails(int level)
        {
			// Only the armor reduction is reported; the resistance reduction and duration stay out
			// of info.
			info.ratio = armorReducedPercent[level];
			return base.GetDetails(level);
        }

        public override void ReadSkillData()
        {
            base.ReadSkillData();
            var data = CSVReader.Read(skillData);
            for (int i = 0; i < 3; i++)
            {
                cooldown[i] = float.Parse(data[i]["cooldown"]);
                price[i] = int.Parse(data[i]["price"]);
                duration[i] = float.Parse(data[i]["duration"]);
                // Both reduction percentages are stored as written, without a division by 100.
                armorReducedPercent[i] = float.Parse(data[i]["armor_reduced_percent"]);
                resistanceReducedPercent[i] = float.Parse(data[i]["resist_reduced_percent"]);
            }
        }

    }

	public class SleepArrowSkill : BaseSkill
	{
		public float[] duration;
		public float[] sleepChance;

        public override SkillDetailsData GetDetails(int level)
        {
			info.ratio = sleepChance[level];
			return base.GetDetails(level);
        }

        public override void ReadSkillData()
        {
            base.ReadSkillData();
            var data = CSVReader.Read(skillData);
            for (int i = 0; i < 3; i++)
            {
                price[i] = int.Parse(data[i]["price"]);
                duration[i] = float.Parse(data[i]["duration"]);
                // The column named chance fills sleepChance, stored unscaled.
                sleepChance[i] = float.Parse(data[i]["chance"]);
            }
        }

    }

	public class SlowPassiveSkill : BaseSkill
	{
		public float[] slowTime;
		public float[] slowAmount;

        public override SkillDetailsData GetDetails(int level)
        {
			info.ratio = slowAmount[level];
			return base.GetDetails(level);
        }

        public override void ReadSkillData()
        {
            base.ReadSkillData();
            var data = CSVReader.Read(skillData);
            for (int i = 0; i < 3; i++)
            {
                price[i] = int.Parse(data[i]["price"]);
                slowTime[i] = float.Parse(data[i]["duration"]);
                slowAmount[i] = float.Parse(data[i]["slow_percent"]);
            }
        }
    }
	
	public class SpaceHoleSkill : BaseSkill
	{
        public float[] duration;

        /// <summary>
        /// Sets no field of info before deferring to the base.
        /// </summary>
        public override SkillDetailsData GetDetails(int level)
        {
            return base.GetDetails(level);
        }

        public override void ReadSkillData()
        {
            base.ReadSkillData();
            var data = CSVReader.Read(skillData);
            for (int i = 0; i < 3; i++)
            {
                cooldown[i] = float.Parse(data[i]["cooldown"]);
                price[i] = int.Parse(data[i]["price"]);
                duration[i] = float.Parse(data[i]["duration"]);
            }
        }
    }
	
	public class SummonDragonSkill : BaseSkill
	{
		public float[] hp;
		public float[] damage;
		public float[] armor;
		public float[] resistance;
		public float[] moveSpeed;
		public float[] atkSpeed;
		public float[] burnDamage;
		public float[] skillDuration;
		public float[] skillCooldown;

        public override SkillDetailsData GetDetails(int level)
        {
            return base.GetDetails(level);
        }

        public override void ReadSkillData()
        {
            base.ReadSkillData();
            var data = CSVReader.Read(skillData);
            for (int i = 0; i < 3; i++)
            {
                cooldown[i] = float.Parse(data[i]["cooldown"]);
                price[i] = int.Parse(data[i]["price"]);
                hp[i] = float.Parse(data[i]["hp"]);
                damage[i] = float.Parse(data[i]["damage"]);
                armor[i] = float.Parse(data[i]["armor"]);
                resistance[i] = float.Parse(data[i]["resist"]);
                moveSpeed[i] = float.Parse(data[i]["move_speed"]);
                atkSpeed[i] = float.Parse(data[i]["atk_speed"]);
                // skill_dps fills burnDamage. skill_duration and skill_cooldown go into arrays
                // kept apart from this skill's own cooldown and duration-free data.
                burnDamage[i] = float.Parse(data[i]["skill_dps"]);
                skillDuration[i] = float.Parse(data[i]["skill_duration"]);
                skillCooldown[i] = float.Parse(data[i]["skill_cooldown"]);
            }
        }
    }

	public class TrueshotAuraSkill : BaseSkill
	{
		public float[] rangePercentBonus;
		public int[] critChanceBonus;

        public override SkillDetailsData GetDetails(int level)
        {
			// critChanceBonus is int, so it is widened to float when stored in ratio: 15 becomes
			// 15f.
			info.ratio = critChanceBonus[level];
			return base.GetDetails(level);
        }

        public override void ReadSkillData()
        {
            base.ReadSkillData();
            var data = CSVReader.Read(skillData);
            for (int i = 0; i < 3; i++)
            {
                price[i] = int.Parse(data[i]["price"]);
                rangePercentBonus[i] = float.Parse(data[i]["range_bonus_percent"]);
                // int.Parse means the crit column must hold whole numbers; a value such as 12.5
                // throws FormatException.
                critChanceBonus[i] = int.Parse(data[i]["crit_bonus_percent"]);
            }
        }
    }
}
