using System;
using System.Reflection;
using Unit;
using UnityEngine;

namespace Skill
{
    /// <summary>
    /// Base of the tower and soldier skills: the per-level tables (one slot per level, rows 0 to 2
    /// of skillData), prices, the details shown in the tower UI, and the cast.
    /// </summary>
    public class BaseSkill : MonoBehaviour
    {
        /// <summary>
        /// When a skill fires. One type for every skill kind: tower and soldier skills (myType here),
        /// enemy skills (BaseSkillEnemy.skillType) and hero passives (BaseSkillHero.myType).
        /// ACTIVE: cast by its owner when ready; PASSIVE: always on, never cast; MANUAL: fired only by
        /// its owner's own code; ON_TAKE_DAMAGE: armed by a hit taken, not auto-cast.
        /// </summary>
        public enum TYPE
        {
            ACTIVE,
            PASSIVE,
            MANUAL,
            ON_TAKE_DAMAGE,
        }

        const int Levels = 3;

        public TYPE myType;
        public TextAsset skillData;
        public float[] cooldown = new float[Levels];
        public int[] price = new int[Levels];
        /// <summary>Animator trigger the owner fires to cast the skill.</summary>
        public string trigger;
        public Sprite icon;

        protected SkillDetailsData info = new SkillDetailsData();
        private int[] priceCached;

        public TYPE TYPE_PASSIVE
        {
            get { return TYPE.PASSIVE; }
        }

        public virtual SkillDetailsData GetDetails(int level)
        {
            return info;
        }

        /// <summary>
        /// Subclasses read their columns after this. The level tables are serialised with the skill
        /// prefab; one that was not (empty) is made here with one slot per level.
        /// </summary>
        public virtual void ReadSkillData()
        {
            foreach (FieldInfo f in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if ((f.FieldType == typeof(float[]) || f.FieldType == typeof(int[])) && !(f.GetValue(this) is Array a && a.Length >= Levels))
                {
                    f.SetValue(this, Array.CreateInstance(f.FieldType.GetElementType(), Levels));
                }
            }
        }

        public virtual void PlaySkill(int level, BaseUnit caster)
        {
        }

        /// <summary>
        /// Keeps a copy of the prices as read, so each tower's upgrade discount starts from them.
        /// </summary>
        public void ReadPriceCached(int[] price)
        {
            priceCached = (int[])price.Clone();
        }

        public void SetPriceFromCached()
        {
            price = (int[])priceCached.Clone();
        }
    }
}
