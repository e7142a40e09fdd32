/*
 * Wraps shop actions with analytics logging and reports each outcome through a callback. Gem and
 * sale-bundle purchases log a click, run a store purchase through IAPManager, and on success log
 * the buy. The first such success also logs a first-purchase event and saves a flag into the
 * user's analytics data. Power, hero-level, hero-unlock and skill-reset actions make no store
 * call: they record the gem spend in analytics and always report true.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Security.Cryptography;
using System;
using IAPTD2;
using UI;

namespace Data
{
    public class ShopService : Singleton<ShopService>
    {
        /// <summary>
        /// Only a successful purchase logs the buy. The callback gets the store's result either
        /// way, and a null callback is skipped.
        /// </summary>
        public void BuyGem(int id, string productId, string name, Action<bool> callback)
        {
            SocialTD2.TDAnalytics analytic = SocialTD2.SocialManager.Instance.Analytics;
            AnalyticsData analyticsData = BaseUser.Instance.AnalyticData;

            analytic.ClickItem(id, ItemType.Gem.ToString());
            Buy(productId, delegate(bool result)
            {
                if(result)
                {
                    analytic.BuyItem(id, ItemType.Gem.ToString());
                    // The first-purchase flag is set and saved before the event is logged, so
                    // later purchases skip this block. The name becomes the event's item value.
                    if (!analyticsData.CheckFirstOpenIAP())
                    {
                        analyticsData.SetFirstOpenIAP();
                        analyticsData.SaveData();
                        analytic.LogEvent("purchase_first_open", "item", name);
                    }
                }

                if(callback != null)
                {
                    callback(result);
                }
            });
        }

        /// <summary>
        /// Same flow as BuyGem, tagged with the sale-bundle item type instead of gem.
        /// </summary>
        public void BuySaleBundle(int id, string productId, string name, Action<bool> callback)
        {
            SocialTD2.TDAnalytics analytic = SocialTD2.SocialManager.Instance.Analytics;
            AnalyticsData analyticsData = BaseUser.Instance.AnalyticData;

            analytic.ClickItem(id, ItemType.SaleBundle.ToString());
            Buy(productId, delegate (bool result)
            {
                if (result)
                {
                    analytic.BuyItem(id, ItemType.SaleBundle.ToString());
                    if (!analyticsData.CheckFirstOpenIAP())
                    {
                        analyticsData.SetFirstOpenIAP();
                        analyticsData.SaveData();
                        analytic.LogEvent("purchase_first_open", "item", name);
                    }
                }

                if (callback != null)
                {
                    callback(result);
                }
            });
        }

        /// <summary>
        /// Logs the buy under the power-item image type rather than an ItemType, then logs the gem
        /// amount. The callback always receives true.
        /// </summary>
        public void BuyPower(int id, float gem, Action<bool> callback)
        {
            SocialTD2.TDAnalytics analyticService = SocialTD2.SocialManager.Instance.Analytics;
            analyticService.BuyItem(id, ImageType.PowerItem.ToString());
            analyticService.UseGem(gem);

            if (callback != null)
            {
                callback(true);
            }
        }

        public void UpLevelHero(int id, float gem, Action<bool> callback)
        {
            SocialTD2.SocialManager.Instance.Analytics.UseGem(gem);

            AnalyticsData analyticAware = BaseUser.Instance.AnalyticData;

            // Unlike the purchase methods, this logs the event when the check returns true. The
            // hero's level is logged only if the hero is found in the user's info data.
            if (analyticAware.CheckseGemUplevelHeroFirstOpen())
            {
                analyticAware.SetUseGemUplevelHeroFirstOpen();
                analyticAware.SaveData();

                SocialTD2.TDAnalytics analytic = SocialTD2.SocialManager.Instance.Analytics;

                HeroItem logData = BaseUser.Instance.InfoData.GetHeroItem(id);

                if (logData != null)
                {
                    analytic.LogEvent("hero_first_up_level", "level", (long)logData.Level);
                }
            }

            if (callback != null)
            {
                callback(true);
            }
        }

        public void UnlockHero(int id, float gem, Action<bool> callback)
        {
            SocialTD2.SocialManager.Instance.Analytics.UseGem(gem);
            if (callback != null)
            {
                callback(true);
            }
        }

        public void ResetSkill(int id, float gem, Action<bool> callback)
        {
            SocialTD2.SocialManager.Instance.Analytics.UseGem(gem);
            if (callback != null)
            {
                callback(true);
            }
        }

        /// <summary>
        /// Forwards the product ID to IAPManager and passes its boolean result on, tolerating a
        /// null callback.
        /// </summary>
        private void Buy(string productId, Action<bool> callback)
        {
            IAPManager.Instance.Buy(productId, delegate (bool result)
                {
                    if (callback != null)
                    {
                        callback(result);
                    }
                });
        }
    }
}
