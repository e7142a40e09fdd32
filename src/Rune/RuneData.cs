/*
 * Loads the rune tables from CSV text and also serves rune numbers such as base values, costs and
 * enhance chances by star and level. ReadRuneData calls only ReadBaseValue. ReadBaseValue parses
 * three entries of MainMenuController.Instance.RuneDatas.datas in a fixed order: prices from index
 * 1, then items from index 0, then summon entries from index 2. Items and summon entries are
 * registered in BaseData under their LocalDataType. The getters index the public arrays directly,
 * so an out-of-range star, level or type throws IndexOutOfRangeException.
 */
using System.Collections.Generic;
using Data;
using LocalData;
using UnityEngine;

namespace Rune
{
    public class RuneData : Singleton<RuneData>
    {
        public float[,] baseValue = new float[8, 5];
        public int[] forgeCost = new int[5];
        public int[] sellCost = new int[5];
        public int[,] enhanceCost = new int[5, 15];
        public float[] enhanceChance = new float[15];

        public RuneData()
        {
            
        }

        public void ReadRuneData()
        {
            ReadBaseValue();
        }

        public float GetBaseValue(RUNE_TYPE type, int star)
        {
            return baseValue[(int)type, star];
        }

        /// <summary>
        /// Each level multiplies the base value by 1.1. For example, base 10 at level 3 gives 10 *
        /// 1.1^3 = 13.31. A negative level falls through to 0.
        /// </summary>
        public float GetRuneValue(RUNE_TYPE type, int star, int level)
        {
            if (level == 0)
            {
                return GetBaseValue(type, star);
            }
            else if (level == 1)
            {
                return GetBaseValue(type, star) * 1.1f;
            }
            else if (level > 1)
            {
                return GetBaseValue(type, star) * Mathf.Pow(1.1f, level);
            }

            return 0;
        }

        public float GetEnhanceChance(int level)
        {
            return enhanceChance[level];
        }

        public int GetEnhanceCost(int star, int level)
        {
            return enhanceCost[star, level];
        }

        public int GetForgeCost(int star)
        {
            return forgeCost[star];
        }

        public int GetSellCost(int star)
        {
            return sellCost[star];
        }

        public void ReadBaseValue()
        {
            // The price table is parsed first because each item built below receives the full
            // price list.
            var table = CSVReader.Read(MainMenuController.Instance.RuneDatas.datas[1]);
            var runeComposes = new List<RunePrice>();
            for (int i = 0; i < table.Count; i++)
            {
                runeComposes.Add(new RunePrice(table[i]));
            }

            var runeTable = CSVReader.Read(MainMenuController.Instance.RuneDatas.datas[0]);
            var runeItemDatas = new List<RuneItemData>();
            for (int i = 0; i < runeTable.Count; i++)
            {
                var data = new RuneItemData(runeTable[i]);
                // Every item gets the same complete price list.
                data.SetRuneCompose(runeComposes);
                runeItemDatas.Add(data);
            }
            BaseData.Instance.SetLocalData(runeItemDatas, LocalDataType.RuneItem);

            var summonTable = CSVReader.Read(MainMenuController.Instance.RuneDatas.datas[2]);
            var summonItemDatas = new List<RuneSummomItemData>();
            for (int i = 0; i < summonTable.Count; i++)
            {
                summonItemDatas.Add(new RuneSummomItemData(summonTable[i]));
            }
            BaseData.Instance.SetLocalData(summonItemDatas, LocalDataType.RuneSummon);

        }
    }
}
