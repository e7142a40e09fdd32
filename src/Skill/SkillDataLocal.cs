/*
 * Two serializable stat holders for hero skills. SkillDataLocal keeps one array per stat with an
 * entry per skill level, parses them from an imported container, and formats them as
 * slash-separated strings with the current level coloured red for display. SkillData holds the
 * values for a single level. It fills them from a container, from one index of a SkillDataLocal,
 * or from a SkillAllLevelData. The display methods take a 1-based level, while the SkillData copy
 * methods take a 0-based index.
 */
using System;
using UnityEngine;
using LocalData;
using Data;

namespace Skill
{
	[System.Serializable]
	public class SkillDataLocal
	{		
		public float[] cooldown;
		public float[] value;
		public float[] max_value;
		public float[] value_per_time;
		public float[] time_per_time;
		public float[] range;
		public float[] time;
		public float[] region;
		public float[] ratio;
		public float[] ratio1;
		public int active;
		
		/// <summary>
		/// Keys absent from the container leave the matching array as it was, so parsing a partial
		/// container only overwrites what is present. A null container changes nothing.
		/// </summary>
		public void ParseData(ImportedDataContainer data)
		{				
			if(data == null)
			{
				return;
			}
			if(data.Contains("cooldown"))
			{
				cooldown = data.GetData("cooldown").ToFloatArray();
			}
			if(data.Contains("value"))
			{
				value = data.GetData("value").ToFloatArray();
			}
			if(data.Contains("max_value"))
			{
				max_value = data.GetData("max_value").ToFloatArray();
			}
			if(data.Contains("value_per_time"))
			{
				value_per_time = data.GetData("value_per_time").ToFloatArray();
			}
			if(data.Contains("time_per_time"))
			{
				time_per_time = data.GetData("time_per_time").ToFloatArray();
			}
			if(data.Contains("range"))
			{
				range = data.GetData("range").ToFloatArray();
			}
			if(data.Contains("time"))
			{
				time = data.GetData("time").ToFloatArray();
			}
			if(data.Contains("region"))
			{
				region = data.GetData("region").ToFloatArray();
			}
			if(data.Contains("ratio"))
			{
				ratio = data.GetData("ratio").ToFloatArray();
			}
			if(data.Contains("ratio1"))
			{
				ratio1 = data.GetData("ratio1").ToFloatArray();
			}
			if(data.Contains("active"))
			{
				active = data.GetData("active").ToInt();
			}
		}

		/// <summary>
		/// Maps a detail slot to a stat: 0 value, 1 ratio, 3 time, 4 computed damage over time, 5
		/// ratio1 and 6 max_value. Slot 2 and any other index give an empty string.
		/// </summary>
		public string GetDetailsFrom(int index, int level)
		{
			if(index == 0)
			{
				return GetValueFormat(level);
			}
			else if(index == 1)
			{
				return GetRatioFormat(level);
			}
			else if(index == 2)
			{
				return string.Empty;
			}
			else if(index == 3)
			{
				return GetTimeFormat(level);
			}
			else if(index == 4)
			{
				return GetDamagePerSeconds(level);
			}
			else if(index == 5)
			{
				return GetRatio1(level); 
			}
			else if(index == 6)
			{
				return GetMaxValue(level);
			}
			return string.Empty;
		}
		
		public string GetValueFormat(int level)
		{
			return GetValueFrom(level, value);
		}

		public string GetRatioFormat(int level)
		{
			return GetValueFrom(level, ratio);
		}

		public string GetTimeFormat(int level)
		{
			return GetValueFrom(level, time);
		}

		/// <summary>
		/// Each level's entry is value_per_time * time / time_per_time, so 5, 4 and 0.5 give 40.
		/// All three arrays must be set, or an empty string is returned. The loop runs over
		/// value_per_time, so the other two need at least as many entries. Unlike GetValueFrom,
		/// equal entries are not collapsed into one.
		/// </summary>
		public string GetDamagePerSeconds(int level)
		{
			string _detail = string.Empty;
			if(value_per_time != null && time_per_time != null && time != null)
			{
				for(int i = 0; i < value_per_time.Length; i++)
				{				
					// level is 1-based here, so level 2 highlights index 1.
					if(i == level - 1)
					{	
						_detail += "<color=red>" + (value_per_time[i]*time[i]/time_per_time[i]) + "</color>";
					}
					else
					{
						_detail += (value_per_time[i]*time[i]/time_per_time[i]);
					}

					if(i != value_per_time.Length - 1)
					{
						_detail += "/";
					}
				}
			}
			return _detail;
		}

		public string GetRatio1(int level)
		{
			return GetValueFrom(level, ratio1);
		}

		public string GetMaxValue(int level)
		{
			return GetValueFrom(level, max_value);
		}

		private string GetValueFrom(int level, float[] array)
		{
			string _detail = string.Empty;
			if(array != null)
			{
				// Only the first three entries are compared, and they are read before any length
				// check, so the array must hold at least three. If they match, as in 5, 5, 5, the
				// result is just "5".
				bool isSame = array[0] == array[1] && array[1] == array[2];
				if(!isSame)
				{
					// Otherwise every entry is joined with "/" and the one at level - 1 is wrapped
					// in a red color tag. For 10, 20, 30 at level 2 this gives 10/20/30 with 20 in
					// red. A level of 0 or past the end highlights nothing.
					for(int i = 0; i < array.Length; i++)
					{				
						if(i == level - 1)
						{
							_detail += "<color=red>" + array[i]  + "</color>";
						}
						else
						{
							_detail += array[i];
						}

						if(i != array.Length - 1)
						{
							_detail += "/";
						}
					}
				}
				else
				{
					_detail = array[0].ToString();
				}
			}
			return _detail;
		}
	}

	[System.Serializable]
	public class SkillData
	{
		public float cooldown;
		public float value;
		public float max_value;
		public float value_per_time;
		public float time_per_time;
		public float range;
		public float time;
		public float region;
		public float ratio;
		public float ratio1;
		public float active;
		
		public void ParseData(ImportedDataContainer data)
		{				
			if(data == null)
			{
				return;
			}
			if(data.Contains("cooldown"))
			{
				cooldown = data.GetData("cooldown").ToFloat();
			}			
			if(data.Contains("value"))
			{
				value = data.GetData("value").ToFloat();
			}		
			if(data.Contains("max_value"))
			{
				max_value = data.GetData("max_value").ToFloat();
			}
			if(data.Contains("value_per_time"))
			{
				value_per_time = data.GetData("value_per_time").ToFloat();
			}
			if(data.Contains("time_per_time"))
			{
				time_per_time = data.GetData("time_per_time").ToFloat();
			}
			if(data.Contains("range"))
			{
				range = data.GetData("range").ToFloat();
			}		
			if(data.Contains("time"))
			{
				time = data.GetData("time").ToFloat();
			}	
			if(data.Contains("region"))
			{
				region = data.GetData("region").ToFloat();
			}
			if(data.Contains("ratio"))
			{
				ratio = data.GetData("ratio").ToFloat();
			}
			if(data.Contains("ratio1"))
			{
				ratio1 = data.GetData("ratio1").ToFloat();
			}
			if(data.Contains("active"))
			{
				active = data.GetData("active").ToFloat();
			}
		}

		/// <summary>
		/// index is 0-based and must be below configHero.MaxLevelSkill; null or out-of-range input
		/// returns with no field changed. A stat whose array is null or too short keeps its
		/// previous value, while active is copied every time.
		/// </summary>
		public void ParseData(SkillDataLocal data, int index)
		{
			if(data == null || index > BaseData.Instance.configHero.MaxLevelSkill - 1 || index < 0)
			{
				return;
			}
			if(data.cooldown != null && data.cooldown.Length > index)
			{
				cooldown = data.cooldown[index];
			}
			if(data.value != null && data.value.Length > index)
			{
				value = data.value[index];
			}			
			if(data.max_value != null && data.max_value.Length > index)
			{
				max_value = data.max_value[index];
			}
			if(data.value_per_time != null && data.value_per_time.Length > index)
			{
				value_per_time = data.value_per_time[index];
			}
			if(data.time_per_time != null && data.time_per_time.Length > index)
			{
				time_per_time = data.time_per_time[index];
			}
			if(data.range != null && data.range.Length > index)
			{
				range = data.range[index];
			}
			if(data.time != null && data.time.Length > index)
			{
				time = data.time[index];
			}
			if(data.region != null && data.region.Length > index)
			{
				region = data.region[index];
			}
			if(data.ratio != null && data.ratio.Length > index)
			{
				ratio = data.ratio[index];
			}
			if(data.ratio1 != null && data.ratio1.Length > index)
			{
				ratio1 = data.ratio1[index];
			}
			active = data.active;
		}

		/// <summary>
		/// Same index bounds as the overload above, but every field is overwritten from the entry
		/// GetSkillData returns.
		/// </summary>
		public void ParseData(SkillAllLevelData data, int index)
		{
			if(data == null || index > BaseData.Instance.configHero.MaxLevelSkill - 1 || index < 0)
			{
				return;
			}

			LocalData.SkillData _data = data.GetSkillData(index);
			cooldown = _data.Cooldown;
			value = _data.Value;
			max_value = _data.MaxValue;
			value_per_time = _data.ValuePerTime;
			time_per_time = _data.TimePerTime;
			range = _data.Range;
			time = _data.Time;
			region = _data.Region;
			ratio = _data.Ratio;
			ratio1 = _data.Ratio1;
			active = _data.Active;
		}
	}
}
