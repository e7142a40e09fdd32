/*
 * Serializable stat records for heroes. HeroData fills its fields from either an imported
 * container or a string dictionary. In both cases only keys that are present overwrite a field,
 * and a null source logs a message and changes nothing. UpgradeHeroData holds a single value.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Unit
{   
	[System.Serializable]
	public class UpgradeHeroData
	{	
		public float value;
	}

	[System.Serializable]
	public class HeroData
	{
		public int id;
		public string name;
		/// <summary>
		/// All stats are plain floats with no range checks; the parsers copy values exactly as
		/// given.
		/// </summary>
		public float health;
		public float move_speed;
		public float move_speed_fast;
		public float attack_speed;
		public float armor;
		public float regent_rate;
		public float resistance;
		public float min_damage;
		public float max_damage;
		public float min_ranged_damage;
		public float max_ranged_damage;
		public float attack_range;
		public float crit_chance;
		public float crit_damage;
		public float exp_up_level;
		/// <summary>
		/// Neither ParseData overload writes description or distance_attack, so they keep whatever
		/// value they already hold.
		/// </summary>
		public string description;
		public float distance_attack;
		public float time_revive;
		public float time_cooldown_regent_rate;
		public float detect_range;
		
		public void ParseData(ImportedDataContainer data)
		{
			if(data == null) 
			{
				Debug.Log("data hero null");
				return;
			}
			if(data.Contains("id"))
			{
				id = data.GetData("id").ToInt();
			}
			// The name is looked up from localized text after id is parsed, so id 3 reads
			// "gameplay/hero_name3". It is set even when the container has no id, in which case
			// the id already held is used.
			name = GlobalFunction.GetText("gameplay/hero_name" + id);
			if(data.Contains("health"))
			{
				this.health = data.GetData("health").ToFloat();
			}
			if(data.Contains("move_speed"))
			{
				this.move_speed = data.GetData("move_speed").ToFloat();
			}
			if(data.Contains("attack_speed"))
			{
				this.attack_speed = data.GetData("attack_speed").ToFloat();
			}
			if(data.Contains("armor"))
			{
				this.armor = data.GetData("armor").ToFloat();
			}
			if(data.Contains("regent_rate"))
			{
				this.regent_rate = data.GetData("regent_rate").ToFloat();
			}
			if(data.Contains("resistance"))
			{
				this.resistance = data.GetData("resistance").ToFloat();
			}
			if(data.Contains("min_damage"))
			{
				this.min_damage = data.GetData("min_damage").ToFloat();
			}
			if(data.Contains("max_damage"))
			{
				this.max_damage = data.GetData("max_damage").ToFloat();
			}
			if(data.Contains("min_ranged_damage"))
			{
				this.min_ranged_damage = data.GetData("min_ranged_damage").ToFloat();
			}
			if(data.Contains("max_ranged_damage"))
			{
				this.max_ranged_damage = data.GetData("max_ranged_damage").ToFloat();
			}
			if(data.Contains("attack_range"))
			{
				this.attack_range = data.GetData("attack_range").ToFloat();
			}
			if(data.Contains("crit_chance"))
			{
				this.crit_chance = data.GetData("crit_chance").ToFloat();
			}
			if(data.Contains("crit_damage"))
			{
				this.crit_damage = data.GetData("crit_damage").ToFloat();
			}
			if(data.Contains("exp_up_level"))
			{
				this.exp_up_level = data.GetData("exp_up_level").ToFloat();
			}
			if(data.Contains("time_revive"))
			{
				this.time_revive = data.GetData("time_revive").ToFloat();
			}
			if(data.Contains("time_cooldown_regent_rate"))
			{
				this.time_cooldown_regent_rate = data.GetData("time_cooldown_regent_rate").ToFloat();
			}
			if(data.Contains("detect_range"))
			{
				this.detect_range = data.GetData("detect_range").ToFloat();
			}
			if(data.Contains("move_speed_fast"))
			{
				this.move_speed_fast = data.GetData("move_speed_fast").ToFloat();
			}
		}
		
		/// <summary>
		/// Unlike the container overload, this one leaves name untouched. It parses text with
		/// int.Parse and float.Parse, which follow the current culture and throw on text that is
		/// not a number.
		/// </summary>
		public void ParseData(Dictionary<string, string> data)
		{
			if(data == null) 
			{
				Debug.Log("data hero null");
				return;
			}
			if(data.ContainsKey("id"))
			{
				id = int.Parse(data["id"]);
			}
			if(data.ContainsKey("health"))
			{
				this.health = float.Parse(data["health"]);
			}
			if(data.ContainsKey("move_speed"))
			{
				this.move_speed = float.Parse(data["move_speed"]);
			}
			if(data.ContainsKey("attack_speed"))
			{
				this.attack_speed = float.Parse(data["attack_speed"]);
			}
			if(data.ContainsKey("armor"))
			{
				this.armor = float.Parse(data["armor"]);
			}
			if(data.ContainsKey("regent_rate"))
			{
				this.regent_rate = float.Parse(data["regent_rate"]);
			}
			if(data.ContainsKey("resistance"))
			{
				this.resistance = float.Parse(data["resistance"]);
			}
			if(data.ContainsKey("min_damage"))
			{
				this.min_damage = float.Parse(data["min_damage"]);
			}
			if(data.ContainsKey("max_damage"))
			{
				this.max_damage = float.Parse(data["max_damage"]);
			}
			if(data.ContainsKey("min_ranged_damage"))
			{
				this.min_ranged_damage = float.Parse(data["min_ranged_damage"]);
			}
			if(data.ContainsKey("max_ranged_damage"))
			{
				this.max_ranged_damage = float.Parse(data["max_ranged_damage"]);
			}
			if(data.ContainsKey("attack_range"))
			{
				this.attack_range = float.Parse(data["attack_range"]);
			}
			if(data.ContainsKey("crit_chance"))
			{
				this.crit_chance = float.Parse(data["crit_chance"]);
			}
			if(data.ContainsKey("crit_damage"))
			{
				this.crit_damage = float.Parse(data["crit_damage"]);
			}
			if(data.ContainsKey("exp_up_level"))
			{
				this.exp_up_level = float.Parse(data["exp_up_level"]);
			}
			if(data.ContainsKey("time_revive"))
			{
				this.time_revive = float.Parse(data["time_revive"]);
			}
			if(data.ContainsKey("time_cooldown_regent_rate"))
			{
				this.time_cooldown_regent_rate = float.Parse(data["time_cooldown_regent_rate"]);
			}
			if(data.ContainsKey("detect_range"))
			{
				this.detect_range = float.Parse(data["detect_range"]);
			}
			if(data.ContainsKey("move_speed_fast"))
			{
				this.move_speed_fast = float.Parse(data["move_speed_fast"]);
			}
		}
	}
	
}
