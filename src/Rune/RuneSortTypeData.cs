/*
 * Holds rune filter criteria, where -1 or RuneType.None means that field is not filtered. The star
 * and type setters each make their criterion the only one active. CheckConditionSort returns false
 * for a null rune and otherwise requires every active criterion to match. For example, with Star =
 * 3 a rune of any type and level passes only if it has 3 stars.
 */
using Data;
using UnityEngine;

namespace Rune
{
    public class RuneSortTypeData
    {
        public int Star = -1;
        public int Level = -1;
        public RuneType RuneType = RuneType.None;

        public void Clear()
        {
            Star = Level = -1;
            RuneType = RuneType.None;
        }

        public void SetSortByStar(int star)
        {
            Star = star;
            Level = -1;
            RuneType = RuneType.None;
        }

        public void SetSortByLevel(int level)
        {

        }

        public void SetSortByRuneType(RuneType runeType)
        {
            this.RuneType = runeType;
            Star = Level = -1;
        }

        public bool CheckConditionSort(RuneItem data)
        {
            if (data == null)
                return false;

            if (RuneType != RuneType.None && data.RuneType != RuneType)
                return false;

            if (Star >= 0 && data.Star != Star)
                return false;

            if (Level >= 0 && data.Level != Level)
                return false;

            return true;
        }
    }
}
