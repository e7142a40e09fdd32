/*
 * Holds skill stats for every level and turns them into per-level objects and display text.
 * SkillAllLevelData reads one float array per stat from an ImportedDataContainer, where array
 * position 0 is level 1. GetSkillData picks one position, copies each stat into a string
 * dictionary and hands it to SkillData.ParseData(Dictionary), so SkillData ends up with plain
 * floats for a single level. The formatting methods join all levels with "/" and wrap the current
 * level in red rich-text color tags.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalData;

namespace LocalData
{
    /// <summary>
    /// get skill data from asset
    /// </summary>
    public class SkillAllLevelData
    {
        //key value
        float[] cooldown;
        float[] value;
        float[] max_value;
        float[] value_per_time;
        float[] time_per_time;
        float[] range;
        float[] time;
        float[] region;
        float[] ratio;
        float[] ratio1;
        /// <summary>
        /// A single value for the whole skill, not per level. GetSkillData copies it unchanged into
        /// every SkillData.
        /// </summary>
        int active;

        /// <summary>
        /// Unity rich-text tags placed around the current level's number in the display strings.
        /// </summary>
        string corlor="<color=red>";
        string endCorlor="</color>";

        public float[] Cooldown { get { return cooldown; } }
        public float[] Value { get { return value; } }
        public float[] MaxValue { get { return max_value; } }
        public float[] ValuePerTime { get { return value_per_time; } }
        public float[] TimePerTime { get { return time_per_time; } }
        public float[] Range { get { return range; } }
        public float[] Time { get { return time; } }
        public float[] Region { get { return region; } }
        public float[] Ratio { get { return ratio; } }
        public float[] Ratio1{ get { return ratio1; } }

        /// <summary>
        /// A key missing from the container leaves its array untouched, which is null on a fresh
        /// object. Calling this again therefore overwrites only the stats the new container holds.
        /// Null input changes nothing.
        /// </summary>
        public void ParseData(ImportedDataContainer data)
        {
            if (data == null)
                return;

            //parse value
            if (data.Contains("cooldown"))
                cooldown = data.GetData("cooldown").ToFloatArray();

            if (data.Contains("value"))
                value = data.GetData("value").ToFloatArray();

            if (data.Contains("max_value"))
                max_value = data.GetData("max_value").ToFloatArray();

            if (data.Contains("value_per_time"))
                value_per_time = data.GetData("value_per_time").ToFloatArray();

            if (data.Contains("time_per_time"))
                time_per_time = data.GetData("time_per_time").ToFloatArray();

            if (data.Contains("range"))
                range = data.GetData("range").ToFloatArray();

            if (data.Contains("time"))
                time = data.GetData("time").ToFloatArray();

            if (data.Contains("region"))
                region = data.GetData("region").ToFloatArray();

            if (data.Contains("ratio"))
                ratio = data.GetData("ratio").ToFloatArray();

            if (data.Contains("ratio1"))
                ratio1 = data.GetData("ratio1").ToFloatArray();

            if (data.Contains("active"))
                active = data.GetData("active").ToInt();

        }

        /// <summary>
        /// Each call builds a fresh SkillData. An index outside 0 to MaxLevelSkill-1 returns it
        /// with every field 0, active included. With MaxLevelSkill 3, index 3 gives an all-zero
        /// result.
        /// </summary>
        public LocalData.SkillData GetSkillData(int index)
        {
            LocalData.SkillData skillData = new LocalData.SkillData();
            //out of range
            if (skillData == null || index > Data.BaseData.Instance.configHero.MaxLevelSkill-1
                            || index < 0)
                return skillData;

            // Values make a round trip through text: ToString here and float.Parse in
            // SkillData.ParseData.
            Dictionary<string, string> dic = new Dictionary<string, string>();

            #region set data from index
            // A stat whose array is null or too short for this index is left out, so that
            // SkillData field stays 0.
            if (cooldown != null && cooldown.Length > index)
                dic["cooldown"] = cooldown[index].ToString();

            if (value != null && value.Length > index)
                dic["value"] = value[index].ToString();

            if (max_value != null && max_value.Length > index)
                dic["max_value"] = max_value[index].ToString();

            if (value_per_time != null && value_per_time.Length > index)
                dic["value_per_time"] = value_per_time[index].ToString();

            if (time_per_time != null && time_per_time.Length > index)
                dic["time_per_time"] = time_per_time[index].ToString();

            if (range != null && range.Length > index)
                dic["range"] = range[index].ToString();

            if (time != null && time.Length > index)
                dic["time"] = time[index].ToString();

            if (region != null && region.Length > index)
                dic["region"] = region[index].ToString();

            if (ratio != null && ratio.Length > index)
                dic["ratio"] = ratio[index].ToString();

            if (ratio1 != null && ratio1.Length > index)
                dic["ratio1"] = ratio1[index].ToString();

            // Active is always written, even for stats that were never parsed.
            dic["active"] =  active.ToString();
            #endregion

            //push to skilldata struct
            skillData.ParseData(dic);
            return skillData;
        }

        /// <summary>
        /// Returns 0 when the array is null or the index is past its end.
        /// </summary>
        private float GetDataFromIndex(float[] arrs, int index)
        {
            if (arrs != null && index < arrs.Length)
                return arrs[index];
            return 0;
        }

        /// <summary>
        /// The index chooses the stat: 0 value, 1 ratio, 3 time, 4 damage per second, 5 ratio1, 6
        /// max value. An index of 2, or any other number, gives an empty string.
        /// </summary>
        public string GetDetailsFrom(int index, int level)
        {
            if (index == 0)
                return GetValueFormat(level);
            if (index == 1)
                return GetRatioFormat(level);
            if (index == 2)
                return string.Empty;
            if (index == 3)
                return GetTimeFormat(level);
            if (index == 4)
                return GetDamagePerSeconds(level);
            if (index == 5)
                return GetRatio1(level);
            if (index == 6)
                return GetMaxValue(level);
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
        /// value_per_time[b] * time[b]) / time_per_time[b];
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public string GetDamagePerSeconds(int level)
        {
            // For each level i it computes value_per_time[i] * time[i] / time_per_time[i]; for
            // example 10 * 3 / 1 gives 30. The loop runs over value_per_time's length, so time and
            // time_per_time need at least that many entries. A zero in time_per_time yields a
            // float Infinity or NaN instead of an exception.
            string str = string.Empty;
            if (value_per_time != null && time_per_time != null && time != null)
            {
                for (int i = 0; i < value_per_time.Length; i++)
                {
                    // The level is 1-based: level 2 highlights position 1. A level outside the
                    // array's range highlights nothing.
                    if (i == level - 1)
                    {
                        //in color red
                        str += corlor + ((float)(value_per_time[i] * time[i]) / time_per_time[i]) + endCorlor;
                    }
                    else
                        str += ((float)(value_per_time[i] * time[i]) / time_per_time[i]);

                    // The separator goes only between entries, which gives for example
                    // "30/<color=red>45</color>/60".
                    if (i != value_per_time.Length - 1)
                        str += "/";
                }
            }
            return str;
        }

        public string GetMaxValue(int level)
        {
            return GetValueFrom(level, max_value);
        }

        public string GetRatio1(int level)
        {
            return GetValueFrom(level, ratio1);
        }

        /// <summary>
        /// If the first three entries match, only the first is shown: [5,5,5] gives "5". Otherwise
        /// every entry is listed, and [5,6,7] at level 3 gives
        /// "5/6/&lt;color=red&gt;7&lt;/color&gt;". The equality test reads positions 0 to 2, so a
        /// non-null array needs at least three entries. Entries after the third play no part in
        /// that test.
        /// </summary>
        private string GetValueFrom(int level, float[] array)
        {
            string str = string.Empty;
            if (array != null)
            {
                bool isEqual = array[0] == array[1] && array[1] == array[2];
                if (!isEqual)
                {
                    for (int i = 0; i < array.Length; i++)
                    {
                        if (i == level - 1)
                        {
                            //in color red
                            str += corlor + array[i] + endCorlor;
                        }
                        else
                            str += array[i];

                        if (i != array.Length - 1)
                            str += "/";
                    }
                }
                else
                    str = array[0].ToString();
            }
            return str;
        }
    }

    /// <summary>
    /// The stats of one skill level as plain floats. A field stays 0 when its key is missing from
    /// the parsed input. Active is a float here but an int in SkillAllLevelData.
    /// </summary>
    public class SkillData
    {
        //key value
        float cooldown;
        float value;
        float max_value;
        float value_per_time;
        float time_per_time;
        float range;
        float time;
        float region;
        float ratio;
        float ratio1;
        float active;

        public float Cooldown{ get{ return cooldown; } }
        public float Value { get { return value; } }
        public float MaxValue { get { return max_value; } }
        public float ValuePerTime{ get{ return value_per_time; } }
        public float TimePerTime{ get{ return time_per_time; } }
        public float Range{ get{ return range; } }
        public float Time{ get{ return time; } }
        public float Region{ get{ return region; } }
        public float Ratio{ get{ return ratio; } }
        public float Ratio1{ get{ return ratio1; } }
        public float Active{ get{ return active; } }
        /// <summary>
        /// Reads from an ImportedDataContainer, converting each entry with ToFloat. A missing key
        /// keeps the field's current value.
        /// </summary>
        public void ParseData(ImportedDataContainer data)
        {
            if (data == null)
                return;

            //parse value
            if (data.Contains("cooldown"))
                cooldown = data.GetData("cooldown").ToFloat();

            if (data.Contains("value"))
                value = data.GetData("value").ToFloat();

            if (data.Contains("max_value"))
                max_value = data.GetData("max_value").ToFloat();

            if (data.Contains("value_per_time"))
                value_per_time = data.GetData("value_per_time").ToFloat();

            if (data.Contains("time_per_time"))
                time_per_time = data.GetData("time_per_time").ToFloat();

            if (data.Contains("range"))
                range = data.GetData("range").ToFloat();

            if (data.Contains("time"))
                time = data.GetData("time").ToFloat();

            if (data.Contains("region"))
                region = data.GetData("region").ToFloat();

            if (data.Contains("ratio"))
                ratio = data.GetData("ratio").ToFloat();

            if (data.Contains("ratio1"))
                ratio1 = data.GetData("ratio1").ToFloat();

            if (data.Contains("active"))
                active = data.GetData("active").ToFloat();
        
        }

        /// <summary>
        /// This is the overload GetSkillData uses. float.Parse throws a FormatException for
        /// non-numeric text, and a missing key keeps the field's current value.
        /// </summary>
        public void ParseData(Dictionary<string, string> data)
        {
            if (data == null)
                return;

            //parse value
            if (data.ContainsKey("cooldown"))
                cooldown = float.Parse(data["cooldown"]);

            if (data.ContainsKey("value"))
                value = float.Parse(data["value"]);

            if (data.ContainsKey("max_value"))
                max_value = float.Parse(data["max_value"]);

            if (data.ContainsKey("value_per_time"))
                value_per_time = float.Parse(data["value_per_time"]);

            if (data.ContainsKey("time_per_time"))
                time_per_time = float.Parse(data["time_per_time"]);

            if (data.ContainsKey("range"))
                range = float.Parse(data["range"]);

            if (data.ContainsKey("time"))
                time = float.Parse(data["time"]);

            if (data.ContainsKey("region"))
                region = float.Parse(data["region"]);

            if (data.ContainsKey("ratio"))
                ratio = float.Parse(data["ratio"]);

            if (data.ContainsKey("ratio1"))
                ratio1 = float.Parse(data["ratio1"]);

            if (data.ContainsKey("active"))
                active = float.Parse(data["active"]);
        }
    }

}
