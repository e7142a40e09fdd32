using System;
using Data;
using LocalData;
using UnityEngine;

namespace Rune
{
    /// <summary>
    /// The rune screen: the hero list shows a hero's slots through the controller, and a rune picked
    /// in the bag list opens its menu. The statics give the rune value texts and the bag expansion.
    /// </summary>
    public class RuneScene : SSController
    {
        public RuneListHero runeListHero;
        public RuneListItem runeListItem;
        public RuneComposeController controller;

        public override void OnShow()
        {
            base.OnShow();
            runeListHero.SetData(controller.SetData);
            runeListItem.SetData(item => controller.SetData(RuneCallbackType.Menu, item));
            var heros = BaseUser.Instance.InfoData.GetListHero();
            if (heros.Count > 0)
            {
                controller.SetData(heros[0].Id);
            }
        }

        public override void OnDisable()
        {
            base.OnDisable();
            BaseData.Instance.UpdateCacheHero(-1);
        }

        public void OnClickCloseBtn()
        {
            SSSceneManager.Instance.Close(false);
        }

        /// <summary>
        /// A stat value: a ratio as a percentage ("+12%"), else the number ("+6"), in the colour given.
        /// </summary>
        public static string GetDetails(RuneType type, bool isRatio, float value, string color = "")
        {
            string text = isRatio ? "+" + (value * 100f).ToString("0.#") + "%" : "+" + value.ToString("0.#");
            return Colored(text, color);
        }

        /// <summary>
        /// The set bonus, always a ratio.
        /// </summary>
        public static string GetDetailsSet(RuneType type, float bonus, string color = "")
        {
            return Colored("+" + (bonus * 100f).ToString("0.#") + "%", color);
        }

        static string Colored(string text, string color)
        {
            return string.IsNullOrEmpty(color) ? text : "<color=" + color + ">" + text + "</color>";
        }

        /// <summary>
        /// Buys more bag slots after a confirmation: price and number of slots come from rune summon
        /// row summonIndex (GetExpandSpentItem, ExpandReward), and the bag stops at RuneMaxNumberBag.
        /// isNotifyFull starts the question with the limit notice. callback(true) once the bag grew.
        /// </summary>
        public static void ExpandRuneBag(Action<bool> callback = null, bool isNotifyFull = true, int summonIndex = 0)
        {
            var runeData = BaseUser.Instance.AssetsoryData.RuneData;
            var summon = BaseData.Instance.GetLocalData<RuneSummomItemData>(LocalDataType.RuneSummon, summonIndex);
            int max = BaseData.Instance.config.RuneMaxNumberBag;
            RewardItemData spent = summon != null ? summon.GetExpandSpentItem(runeData.LimitNumber) : null;
            if (spent == null || runeData.LimitNumber >= max)
            {
                GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("worldmap/max_number"));
                callback?.Invoke(false);
                return;
            }
            int number = summon.ExpandReward.Quantity;
            string question = GlobalFunction.GetTextFormat("worldmap/rune_expand", number);
            if (isNotifyFull)
            {
                question = GlobalFunction.GetText("worldmap/max_number") + "\n" + question;
            }
            GlobalFunction.ShowRequireBuyItemPopup(question, spent, result =>
            {
                if (!result || !BaseUser.Instance.MoneyData.CheckCanBuyItem(spent, true))
                {
                    callback?.Invoke(false);
                    return;
                }
                runeData.LimitNumber = Mathf.Min(runeData.LimitNumber + number, max);
                BaseUser.Instance.AssetsoryData.SaveData();
                BaseUser.Instance.InfoData.AddData(spent);
                callback?.Invoke(true);
            });
        }
    }
}
