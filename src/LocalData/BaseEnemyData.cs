using System.Collections.Generic;
using Newtonsoft.Json;
using Skill;
using Data;

namespace LocalData
{
	public class BaseEnemyData : BaseUnitData
	{
		/// <summary>
		/// The gold drop.
		/// </summary>
		int goldDrop;

		/// <summary>
		/// The exp gain.
		/// </summary>
		int expGain;

		/// <summary>
		/// The life.
		/// </summary>
		int life;

		/// <summary>
		/// The gem drop.
		/// </summary>
		int gemDrop;

		/// <summary>
		/// The chance drop gem.
		/// </summary>
		int chanceDropGem;

		List<SkillAllLevelData> skills;

		List<Skill.SkillData> skillsCached;

		int levelCached;

		/// <summary>
		/// Gets the gold drop.
		/// </summary>
		/// <value>The gold drop.</value>
		public int GoldDrop
		{
			get
			{
				return goldDrop;
			}
		}

		/// <summary>
		/// Gets the exp.
		/// </summary>
		/// <value>The exp.</value>
		public int ExpGain
		{
			get
			{
				return expGain;
			}
		}

		/// <summary>
		/// Gets the gem drop.
		/// </summary>
		/// <value>The gem drop.</value>
		public int GemDrop
		{
			get
			{
				return gemDrop;
			}
		}

		/// <summary>
		/// Gets the chance drop gem.
		/// </summary>
		/// <value>The chance drop gem.</value>
		public int ChanceDropGem
		{
			get
			{
				return chanceDropGem;
			}
		}

		/// <summary>
		/// Gets the life.
		/// </summary>
		/// <value>The life.</value>
		public int Life
		{
			get
			{
				return life;
			}
		}

        /// <summary>
        /// Keys that are missing keep their earlier values.
        /// </summary>
        public override void ParseData(Dictionary<string, string> data)
        {
			base.ParseData(data);

			if(data == null)
            {
				return;
            }

			if (data.ContainsKey("gold_drop"))
            {
				goldDrop = int.Parse(data["gold_drop"]);
			}

			if (data.ContainsKey("life"))
            {
				life = int.Parse(data["life"]);
			}

			if (data.ContainsKey("gem_drop"))
			{
				gemDrop = int.Parse(data["gem_drop"]);
			}

			if (data.ContainsKey("chance_drop"))
			{
				chanceDropGem = int.Parse(data["chance_drop"]);
			}

			if (data.ContainsKey("exp"))
			{
				expGain = int.Parse(data["exp"]);
			}
		}

		public void SetSkills(List<SkillAllLevelData> skills)
        {
			this.skills = skills;
        }

		/// <summary>
		/// Holds only one level at a time, so switching levels rebuilds the list.
		/// </summary>
		public List<Skill.SkillData> GetSkills(int level = 0)
        {
			// levelCached starts at 0, so the first call for level 0 skips this reset, but the
			// list is still null and gets built.
			if(levelCached != level)
            {
				levelCached = level;
				skillsCached = null;
            }

			if(skillsCached == null)
            {
				skillsCached = new List<Skill.SkillData>();

				if (skills != null)
				{
					for (int i = 0; i < skills.Count; i++)
					{
						Skill.SkillData l_data = new Skill.SkillData();

						l_data.ParseData(skills[i], level);
						skillsCached.Add(l_data);
					}
				}
			}

			// Returns the shared cached list, so changes by the caller affect later calls.
			return skillsCached;
        }
	}
}
