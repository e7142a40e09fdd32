/*
 * Holds the player's gems, crystals and rune keys in obscured floats and saves them as JSON under
 * the PlayerPrefs key "money". Most setters post a data-update notification after each change, and
 * the gem setter also reports the new value to analytics. Stars are not saved: RefreshData
 * rebuilds the earned total from map progress and subtracts what upgrades have spent. If more has
 * been spent than earned, it clears the upgrade data. CheckCanBuyItem compares a cost against the
 * matching balance and can open a popup that leads to the shop.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using Newtonsoft.Json;
using System;
using LocalData;

namespace Data
{
    [System.Serializable]
    public class Money : IData
    {
        /// <summary>
        /// Saved under the JSON key "g"; the obscured type keeps the in-memory value masked.
        /// </summary>
        [JsonProperty("g")]
        ObscuredFloat gem;
        /// <summary>
        /// Each assignment, including those made by InitData and InsertData, sends the value to
        /// analytics and posts an update notification.
        /// </summary>
        [JsonIgnore]
        public float Gem
        {
            get
            {
                return gem;
            }
            set
            {
                gem = value;
                BaseUser.Instance.AnalyticData.SetGem(value);
                GlobalFunction.PostNotificationUpdateData();
            }
        }

        /// <summary>
        /// Saved under the JSON key "0".
        /// </summary>
        [JsonProperty("0")]
        ObscuredFloat crystal;
        /// <summary>
        /// Backed by a field that is not serialized, so this count exists only after RefreshData
        /// has computed it.
        /// </summary>
        [JsonIgnore]
        public int Star
        {
            get
            {
                return star;
            }
            set
            {
                star = value;
                GlobalFunction.PostNotificationUpdateData();
            }
        }
        /// <summary>
        /// Stars still free to spend on upgrades, as set by RefreshData. Unlike the other setters,
        /// this one posts no notification.
        /// </summary>
        [JsonIgnore]
        public int StarUpgrade
        {
            get
            {
                return star_remain;
            }
            set
            {
                star_remain = value;
            }
        }

        /// <summary>
        /// InsertData writes the backing field directly, so loading a save posts no notification
        /// for crystals.
        /// </summary>
        [JsonIgnore]
        public ObscuredFloat Crystal
        {
            get
            {
                return crystal;
            }
            set
            {
                crystal = value;
                GlobalFunction.PostNotificationUpdateData();
            }
        }

        /// <summary>
        /// Saved under the JSON key "1".
        /// </summary>
        [JsonProperty("1")]
        ObscuredFloat runeKeyNumber;
        [JsonIgnore]
        public ObscuredFloat RuneKeyNumber
        {
            get
            {
                return runeKeyNumber;
            }
            set
            {
                runeKeyNumber = value;
                GlobalFunction.PostNotificationUpdateData();
            }
        }


        /// <summary>
        /// Saved so the starting rune-key grant is applied only once. A save that lacks it
        /// deserializes as false and gets the grant in InsertData.
        /// </summary>
        [JsonProperty("2")]
        bool isInitRuneKey;

        [JsonIgnore]
        int star;
        [JsonIgnore]
        int star_remain;
        /// <summary>
        /// Sum of the highest possible stars over the unlocked maps, filled in by RefreshData and
        /// not saved.
        /// </summary>
        [JsonIgnore]
        public int MaxStar;

        /// <summary>
        /// Both values are assigned through their properties, so analytics and notifications fire
        /// for a new save.
        /// </summary>
        public override void InitData()
        {
            Gem = BaseData.Instance.config.GemFirstInitNumber;
            RuneKeyNumber = BaseData.Instance.config.RuneKeyFirstInitNumber;
            // A new save has had its first rune key grant.
            isInitRuneKey = true;
        }

        /// <summary>
        /// Copies Id, Quantity and Type into a RewardItemData and passes it to the other overload.
        /// No popup is shown, because that overload's flag defaults to false.
        /// </summary>
        public bool CheckCanBuyItem(BaseItem data)
        {
            if (data == null) return false;
            return CheckCanBuyItem(new RewardItemData { Id = data.Id, Quantity = data.Quantity, Type = data.Type });
        }

        /// <summary>
        /// The cost is compared by magnitude, so a quantity written as a negative cost works the
        /// same as a positive one. For example, Quantity -50 with 40 gems gives 40 &gt;= 50, which
        /// is false.
        /// </summary>
        public bool CheckCanBuyItem(LocalData.BaseItemData data, bool isShowNotifyPopup = false)
        {
            if (data == null) return false;

            ItemType type = data.ItemType;
            bool canBuy = false;
            // Any item type other than Gem, Crystal or RuneKeyOpen falls through to default and
            // reports that it cannot be bought.
            switch (type)
            {
                case ItemType.Gem:
                    canBuy = Gem >= Mathf.Abs(data.Quantity);
                    break;
                case ItemType.Crystal:
                    canBuy = Crystal >= Mathf.Abs(data.Quantity);
                    break;
                case ItemType.RuneKeyOpen:
                    canBuy = runeKeyNumber >= Mathf.Abs(data.Quantity);
                    break;
                default:
                    break;
            }

            // The popup appears only when the check failed and the caller asked for it. Text is
            // chosen only for Gem and Crystal; for other types the text stays empty.
            if (!canBuy && isShowNotifyPopup)
            {
                string text = string.Empty;
                switch (type)
                {
                    case ItemType.Gem:
                        canBuy = Gem >= Mathf.Abs(data.Quantity);
                        text = GlobalFunction.GetText("popup/require_buygem");
                        break;
                    case ItemType.Crystal:
                        canBuy = Crystal >= Mathf.Abs(data.Quantity);
                        text = GlobalFunction.GetText("worldmap/require_buy_crystal");
                        break;
                }
                // If the player confirms the popup, the shop opens with -1 as its argument.
                GlobalFunction.ShowRequirePopup(
                    text, result =>
                    {
                        if (result)
                        {
                            GlobalFunction.GoToShop(-1);
                        }
                    });
            }

            return canBuy;
        }

        /// <summary>
        /// Loaded gem and crystal balances are clamped at zero, so a saved gem value of -5 loads as
        /// 0. The rune-key count is copied unchanged.
        /// </summary>
        public override void InsertData(IChildrenData data)
        {
            var temp = data as Money;
            if (temp == null) return;
            Gem = Mathf.Max(temp.Gem, 0);
            crystal = Mathf.Max(temp.Crystal, 0);
            runeKeyNumber = temp.runeKeyNumber;
            isInitRuneKey = temp.isInitRuneKey;
            // When the loaded save has not had the first rune-key grant, the configured starting
            // count replaces the loaded one and the flag is set.
            if (!isInitRuneKey)
            {
                isInitRuneKey = true;
                runeKeyNumber = BaseData.Instance.config.RuneKeyFirstInitNumber;
            }
        }

        public override string LoadData()
        {
            return PlayerPrefs.GetString("money");
        }

        public override void ClearData()
        {
            PlayerPrefs.DeleteKey("money");
        }

        /// <summary>
        /// Only the fields marked JsonProperty are written (gems, crystals, rune keys and the grant
        /// flag), so the star counts are rebuilt rather than saved.
        /// </summary>
        public override void SaveData()
        {
            PlayerPrefs.SetString("money", JsonConvert.SerializeObject(this));
        }

        /// <summary>
        /// Stars are counted over the first LimitNumberMap maps, each capped at MaxNumberStar. With
        /// a cap of 3 and maps holding 3, 5 and 1 stars, Star is 3+3+1 = 7 and MaxStar is 9. The
        /// loop then totals the stars spent on upgrades, and StarUpgrade becomes Star minus that
        /// spend.
        /// </summary>
        public override void RefreshData()
        {
            int countStar = 0;
            int countMaxStar = 0;
            int countMapStarMax = BaseData.Instance.configMap.MaxNumberStar;
            int numberMap = SingletonMonoBehaviour<LockScene>.Instance.LimitNumberMap;
            List<MapItem> lstMap = BaseUser.Instance.InfoData.Maps;
            // Limits the loop to the number of maps actually stored, which keeps lstMap[i] within
            // range.
            numberMap = Math.Min(numberMap, lstMap.Count);

            var lstUpgrade = BaseUser.Instance.InfoData.Upgrades;
            for (int i = 0; i < numberMap; i++)
            {
                countMaxStar += countMapStarMax;
                countStar += Mathf.Min(lstMap[i].Star, countMapStarMax);
            }
            // The totals are written to the shared user's money record, and Star is read back from
            // this instance further down.
            BaseUser.Instance.MoneyData.MaxStar = countMaxStar;
            BaseUser.Instance.MoneyData.Star = countStar;

            // The counter is reused here to hold the stars spent on upgrades.
            countStar = 0;
            for (int i = 0; i < lstUpgrade.Count; i++)
            {
                // Each level up to and including level Level-1 of upgrade i adds that level's star
                // cost from the local config. If no config exists for an upgrade, it adds nothing.
                var localData = BaseData.Instance.GetLocalData<UpgradeItemData>(LocalDataType.UpgradeStar, i);
                for (int j = 0; j < lstUpgrade[i].Level; j++)
                {
                    if (localData != null)
                        countStar += localData.GetStarFromIndex(j);
                }
            }
            
            StarUpgrade = Star - countStar;
            // A negative remainder means the upgrades cost more than the stars earned. Upgrade
            // data is cleared and saved, and the method runs again on the cleared state.
            if (StarUpgrade < 0)
            {
                Log.Info("[Upgrade] Clear  Star upgrade remain: " + StarUpgrade + "\n" + "Count star: " + countStar);
                Data.ClearData.ClearUpgradeData();
                BaseUser.Instance.InfoData.SaveData();
                RefreshData();
            }
        }

        /// <summary>
        /// Assigns through the property, so the update notification is posted.
        /// </summary>
        internal void SetRuneKeyNumber(ObscuredFloat number)
        {
            RuneKeyNumber = number;
        }
    }
}
