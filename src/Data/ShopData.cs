/*
 * Records purchases as counts per product id, along with the champion sale-bundle purchase count
 * and end time and a free rune-open time. The constructor sets the inherited key to "shop_data".
 * CheckOpenSalebundle decides whether a sale bundle may be offered. It weighs progress on a
 * required map, whether a consumable has been bought before, the champion-bundle check and whether
 * the bundle's heroes are still locked.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Data
{
    public class ShopData : IData
    {
        /// <summary>
        /// Maps a product id to the number of purchases; saved under the JSON key "0".
        /// </summary>
        [JsonProperty("0")]
        Dictionary<string, int> _items;

        [JsonIgnore]
        Dictionary<string, int> Items
        {
            get
            {
                if (_items == null) _items = new Dictionary<string, int>();
                return _items;
            }
        }

        /// <summary>
        /// Any value above 0 counts as the champion bundle having been bought.
        /// </summary>
        [JsonProperty("1")]
        int numberBuySalebundleChampion;
        [JsonIgnore]
        public bool IsSalebundleChampionPurchase
        {
            get
            {
                return numberBuySalebundleChampion > 0;
            }
        }

        /// <summary>
        /// End time of the champion offer, compared against TimeManager's UTC seconds. A value of 0
        /// or less means no end time applies.
        /// </summary>
        [JsonProperty("2")]
        long timeEndBuySaleBundleChampion;
        [JsonIgnore]
        public long TimeRemainSalebundleChampion
        {
            get
            {
                return timeEndBuySaleBundleChampion;
            }
        }

        /// <summary>
        /// Stored as given by SetTimeFreeOpenRune; nothing in this class reads it otherwise.
        /// </summary>
        [JsonProperty("3")]
        long timeFreeOpenRune;
        [JsonIgnore]
        public long TimeFreeOpenRune
        {
            get
            {
                return timeFreeOpenRune;
            }
        }


        public ShopData() : base()
        {
            key = "shop_data";
        }

        /// <summary>
        /// Config gives the required map counted from 1, so a setting of 3 looks up map index 2.
        /// That map must have at least one star before anything opens.
        /// </summary>
        public bool CheckOpenSalebundle(LocalData.SaleBundleItemData data)
        {
            if (data == null) return false;

            var map = BaseUser.Instance.InfoData.GetMap(BaseData.Instance.config.Salebundle0RequireMap - 1);
            bool isOpen = false;

            if (map != null && map.Star > 0)
            {
                // A consumable bundle opens only if its product id has never been recorded. A
                // non-consumable bundle opens as soon as the map requirement is met.
                if (data.IsConsumable)
                {
                    if (!Items.ContainsKey(data.ProductID))
                        isOpen = true;
                }
                else
                {
                    isOpen = true;
                }
            }

            if (isOpen)
            {
                // Champion and super hero bundles stay open only when CheckOpenSalebundleChampion
                // returns false and every hero they contain is still locked. If one of three
                // heroes is already unlocked, the result is false.
                if (data.Id == (int)BundleHeroType.CHAMPION || data.Id == (int)BundleHeroType.SUPER_HERO)
                {
                    isOpen = !CheckOpenSalebundleChampion();
                    if (isOpen)
                    {
                        var lstHero = data.GetHeros();
                        if (lstHero != null)
                        {
                            for (int i = 0; i < lstHero.Count; i++)
                            {
                                isOpen = isOpen && !BaseUser.Instance.InfoData.CheckUnlockHero(lstHero[i].Id);
                            }
                        }
                    }
                }
            }

            return isOpen;
        }

        /// <summary>
        /// True when the required map has a star, no champion purchase is recorded, and either no
        /// end time is set or the end time is still ahead. With an end time of 1000, the result is
        /// true at 900 and false at 1000.
        /// </summary>
        public bool CheckOpenSalebundleChampion()
        {
            bool isOpen = false;
            var map = BaseUser.Instance.InfoData.GetMap(BaseData.Instance.config.Salebundle0RequireMap - 1);
            if(map.Star > 0)
            {
                isOpen = true;
            }

            isOpen = isOpen && !IsSalebundleChampionPurchase;

            if (isOpen && TimeRemainSalebundleChampion > 0)
            {
                isOpen = isOpen && TimeRemainSalebundleChampion > TimeManager.Instance.TimeSecondsUTC;
            }
            return isOpen;
        }

        /// <summary>
        /// Clears the purchase counts and the champion purchase state.
        /// </summary>
        public override void InitData()
        {
            base.InitData();
            Items.Clear();
            numberBuySalebundleChampion = 0;
            timeEndBuySaleBundleChampion = 0;
        }

        /// <summary>
        /// Reads the loaded object's items through its getter, which turns a missing dictionary
        /// into an empty one. The dictionary is then shared by reference.
        /// </summary>
        public override void InsertData(IChildrenData data)
        {
            base.InsertData(data);
            var shop = data as ShopData;
            if (shop == null) return;

            _items = shop.Items;
            numberBuySalebundleChampion = shop.numberBuySalebundleChampion;
            timeEndBuySaleBundleChampion = shop.timeEndBuySaleBundleChampion;
            timeFreeOpenRune = shop.timeFreeOpenRune;
        }

        /// <summary>
        /// A null or empty id is ignored. A first purchase creates the entry at 0 and then raises
        /// it to 1.
        /// </summary>
        public void AddItemPurchase(string productId)
        {
            if (!string.IsNullOrEmpty(productId))
            {
                if (!Items.ContainsKey(productId))
                {
                    Items[productId] = 0;
                }
                Items[productId]++;
            }
        }

        /// <summary>
        /// Counts only a product already recorded by AddItemPurchase that also appears in the
        /// configured champion list. Calling it twice for the same id counts twice.
        /// </summary>
        public void SetSalebundleChampionPurchase(string productId)
        {
            var listProductId = BaseData.Instance.config.ListSalebundleChampion;
            if(CheckItemPurchased(productId) && listProductId.Contains(productId))
            {
                numberBuySalebundleChampion++;
            }
        }

        public bool CheckItemPurchased(string productId)
        {
            return Items.ContainsKey(productId) && Items[productId] > 0;
        }

        public void SetTimeRemainSalebundleChampion(long time)
        {
            timeEndBuySaleBundleChampion = time;
        }

        public void SetTimeFreeOpenRune(long time)
        {
            timeFreeOpenRune = time;
        }
    }
}
