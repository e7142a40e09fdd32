/*
 * Runs the rune summon tab, where one shop entry opens a single rune and another opens a batch. A
 * rune can be paid for with a timed free open, a key item or gems. A click handler checks bag room
 * and the chosen payment, rolls runes with SummonRune, writes them and the cost into the user's
 * data, then plays a Spine chest animation. The animation's first event reveals the rolled runes
 * from the shared gifts field. Its completion lets the shield overlay be clicked, which hides
 * everything again. SetData must run before any click, because it wires the two entries' open
 * callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Spine.Unity;
using Data;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Shop
{
    public class ContentRune : ContentShopTab
    {
        /// <summary>
        /// Index 0 is wired to the single open and index 1 to the batch open, so at least two
        /// entries are needed.
        /// </summary>
        public RuneShopItemUI[] Items;
        public SkeletonGraphic skeletonGrapphic;
        /// <summary>
        /// Follows bone card_1 for the single open. In the batch open, bones follow card_1, card_2
        /// and onward in array order.
        /// </summary>
        public BoneFollowerGraphic bone;
        public BoneFollowerGraphic[] bones;
        public RuneItemUI rune;
        /// <summary>
        /// Batch cards; they are filled only when their count equals the number of rolled runes.
        /// </summary>
        public List<RuneItemUI> runes;
        public GameObject runesGo;
        public RuneShieldClaim shield;
        public AudioClip s_open;

        /// <summary>
        /// Runes rolled by the latest open. The data step sets this field and the animation event
        /// handlers read it, so the data step must run before the animation raises its event.
        /// </summary>
        private List<RuneItem> gifts;
        /// <summary>
        /// Resets the tab to its idle look each time it is shown: chest hidden, no rune cards, and
        /// the shield closed and unclickable.
        /// </summary>
        private void OnEnable()
        {
            skeletonGrapphic.enabled = false;
            SetRuneActive(RuneItemType.None);
            shield.Init();
        }

        public override void SetData(IList list)
        {
            // A null list hides every entry.
            if (list == null)
            {
                for (int i = 0; i < Items.Length; i++)
                {
                    Items[i].gameObject.SetActive(false);
                }
                return;
            }

            // Entries past the end of the list, or holding another type, keep whatever they showed
            // before.
            for (int i = 0; i < Items.Length; i++)
            {
                if (i < (list as IList).Count && list[i] is LocalData.ShopItemData)
                {
                    Items[i].SetData(list[i] as LocalData.ShopItemData);
                }
            }
            // Plain assignment replaces any earlier callback, so repeated SetData calls do not
            // stack handlers.
            Items[0].OnClickOpen = HandleOnClickOpenOnce;
            Items[1].OnClickOpen = HandleOnClickOpenMulti;
        }

        public override void ReloadData()
        {
            base.ReloadData();
            for (int i = 0; i < Items.Length; i++)
            {
                Items[i].ReloadData();
            }
        }

        /// <summary>
        /// Batch open, using summon config index 1. A full bag opens the bag expansion instead of
        /// summoning. A failed key check shows a generic error, while the gem branch has no else
        /// here.
        /// </summary>
        void HandleOnClickOpenMulti(RuneOpenType openType)
        {
            LocalData.RuneSummomItemData summonItemData = Singleton<BaseData>.Instance.GetLocalData<LocalData.RuneSummomItemData>(LocalDataType.RuneSummon, 1);
            if (CheckLimitBag(summonItemData.Quantity))
            {
                if (openType == RuneOpenType.Gem)
                {
                    RewardItemData spentItem = summonItemData.SummonSpent;
                    if (BaseUser.Instance.MoneyData.CheckCanBuyItem(spentItem, true))
                    {
                        var quantity = summonItemData.Quantity;
                        // The same rolled list feeds both the data update and the UI, so the cards
                        // show what was saved.
                        var items = SummonRune(quantity);
                        UpdateOpenMultiData(items, summonItemData.SummonSpent);
                        UpdateOpenMultiUI(items);
                    }
                }
                else if(openType == RuneOpenType.Key)
                {
                    RewardItemData spentItem = summonItemData.ItemChange;
                    bool canSpent = false;
                    // Keys count only when the configured change item has type RuneKeyOpen; any
                    // other type leaves canSpent false.
                    if (spentItem.ItemType == ItemType.RuneKeyOpen)
                    {
                        Money money = BaseUser.Instance.MoneyData;
                        canSpent = money.CheckCanBuyItem(spentItem, false);
                    }
                    if (canSpent)
                    {
                        var quantity = summonItemData.Quantity;
                        var items = SummonRune(quantity);
                        UpdateOpenMultiData(items, spentItem);
                        UpdateOpenMultiUI(items);
                    }
                    else
                    {
                        GlobalFunction.ShowNotifyError();
                    }
                }
            }
            else
            {
                Rune.RuneScene.ExpandRuneBag();
            }
        }

        /// <summary>
        /// Rebuilds the skeleton with the hom_vang skin, points each bone follower at its card
        /// bone, and plays open_11 once before idle_11 loops. The event handler fills the cards
        /// from gifts, and the complete handler unlocks the shield.
        /// </summary>
        private void UpdateOpenMultiUI(List<RuneItem> gifts)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(s_open);
            // Refreshes every entry so prices and free state reflect the spend just made.
            ReloadData();
            // Batch cards stay hidden until the animation event.
            runesGo.SetActive(false);
            shield.Show();
            shield.OnClick = HandleOnClickShield;
            Items[1].ReloadData();
            // The effect camera is hidden for the animation; the shield click shows it again.
            SSSceneManager.Instance.HideEffectCamera();
            skeletonGrapphic.initialSkinName = "hom_vang";
            // Initialize(true) rebuilds the skeleton so that the newly set initial skin takes
            // effect.
            skeletonGrapphic.Initialize(true);
            for (int i = 0; i < bones.Length; i++)
            {
                bones[i].SetBone("card_" + (i + 1));
            }
            SetAnimation("open_11");
            AddAnimation("idle_11");
            skeletonGrapphic.AnimationState.Event += HandleEventOpenMulti;
            skeletonGrapphic.AnimationState.Complete += HandleCompleteOpenMulti;
        }        

        /// <summary>
        /// Shield click: hides the chest and all cards, and brings back the effect camera that was
        /// hidden when the open began.
        /// </summary>
        private void HandleOnClickShield()
        {
            skeletonGrapphic.enabled = false;
            SetRuneActive(RuneItemType.None);
            SSSceneManager.Instance.ShowEffectCamera();
        }

        /// <summary>
        /// Removes itself on the first completion, because the looping idle animation would
        /// otherwise keep raising it.
        /// </summary>
        private void HandleCompleteOpenMulti(Spine.TrackEntry trackEntry)
        {
            skeletonGrapphic.AnimationState.Complete -= HandleCompleteOpenMulti;
            shield.SetCanClick();
        }

        /// <summary>
        /// Unsubscribes on the first Spine event it receives, so only that event's name is checked.
        /// Cards are filled only when that name is set_data_11 and the card count equals
        /// gifts.Count.
        /// </summary>
        private void HandleEventOpenMulti(Spine.TrackEntry trackEntry, Spine.Event e)
        {
            runesGo.SetActive(true);
            skeletonGrapphic.AnimationState.Event -= HandleEventOpenMulti;
            SetRuneActive(RuneItemType.OpenMulti);
            var name = e.Data.Name;
            if (name.Equals("set_data_11") && gifts != null && runes.Count == gifts.Count)
            {
                for (int i = 0; i < gifts.Count; i++)
                {
                    runes[i].SetData(gifts[i]);
                }
            }
        }

        /// <summary>
        /// Deducts the spend by adding the spent item with a negated quantity. It then gives the
        /// first rolled rune the configured bonus star, adds every rune to RuneData and saves.
        /// gifts is stored, and the cost deducted, before the null check.
        /// </summary>
        private void UpdateOpenMultiData(List<RuneItem> gifts, RewardItemData spentItem)
        {
            this.gifts = gifts;
            BaseUser.Instance.InfoData.AddData(new RewardItemData()
            {
                Id = spentItem.Id,
                Quantity = -spentItem.Quantity,
                Type = spentItem.Type,
            });
            if (gifts == null)
            {
                return;
            }

            // The first rune's rolled star is replaced by RuneSummonStarBonus, not raised by it.
            gifts[0].Star = Singleton<BaseData>.Instance.config.RuneSummonStarBonus;
            ShopData shopData = BaseUser.Instance.ShopData;

            RuneData runeData = BaseUser.Instance.AssetsoryData.RuneData;
            for (int i = 0; i < gifts.Count; i++)
            {
                RuneItem gift = gifts[i];
                runeData.AddRune(gift);
            }

            BaseUser.Instance.AssetsoryData.SaveData();
        }

        /// <summary>
        /// Single open, using summon config index 0. A free open needs the server time. If the time
        /// was already fetched, the rune is rolled. Otherwise, when online, the time is fetched and
        /// this handler runs again with the same type. When offline, a connect-internet popup is
        /// shown.
        /// </summary>
        void HandleOnClickOpenOnce(RuneOpenType openType)
        {
            LocalData.RuneSummomItemData itemData = Singleton<BaseData>.Instance.GetLocalData<LocalData.RuneSummomItemData>(LocalDataType.RuneSummon, 0);
            if (CheckLimitBag(itemData.Quantity))
            {
                ShopData shopData = BaseUser.Instance.ShopData;
                TimeManager timeManager = Singleton<TimeManager>.Instance;
                bool isFree = shopData.TimeFreeOpenRune < Singleton<TimeManager>.Instance.TimeSecondsUTC;

                if (openType == RuneOpenType.Free)
                {
                    if (timeManager.HadInitTime)
                    {
                        var quantity = itemData.Quantity;
                        var items = SummonRune(quantity);
                        // No spent item marks a free open, which restarts the free timer in
                        // UpdateOpenOnceData.
                        UpdateOpenOnceData(items);
                        UpdateOpenOnceUI(items);
                    }
                    else if (GlobalFunctionMonoBehaviour.Instance.IsConnect)
                    {
                        // Reruns the whole handler, bag check included, once the time request
                        // reports back.
                        GlobalFunctionMonoBehaviour.Instance.SetCurrentTime(timeManager, (result) =>
                        {
                            if (result)
                            {
                                HandleOnClickOpenOnce(openType);
                            }
                            else
                            {
                                GlobalFunction.ShowNotifyError();
                            }
                        });
                    }
                    else
                    {
                        GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/connect_internet"));
                    }
                }
                else if (openType == RuneOpenType.Gem)
                {
                    RewardItemData spentItem = itemData.SummonSpent;
                    if (BaseUser.Instance.MoneyData.CheckCanBuyItem(spentItem, true))
                    {
                        var quantity = itemData.Quantity;
                        var items = SummonRune(quantity);
                        // Passing spentItem marks a paid open, so the cost is deducted instead of
                        // the free timer being restarted.
                        UpdateOpenOnceData(items, spentItem);
                        UpdateOpenOnceUI(items);
                    }
                }
                else if (openType == RuneOpenType.Key)
                {
                    RewardItemData spentItem = itemData.ItemChange;
                    bool canSpent = false;
                    if (spentItem.ItemType == ItemType.RuneKeyOpen)
                    {
                        Money money = BaseUser.Instance.MoneyData;
                        canSpent = money.CheckCanBuyItem(spentItem, false);
                    }
                    if (canSpent)
                    {
                        var quantity = itemData.Quantity;
                        var items = SummonRune(quantity);
                        UpdateOpenOnceData(items, spentItem);
                        UpdateOpenOnceUI(items);
                    }
                    else
                    {
                        GlobalFunction.ShowNotifyError();
                    }
                }
            }
            else
            {
                Rune.RuneScene.ExpandRuneBag();
            }
        }

        /// <summary>
        /// Stores the roll for the animation, adds only the first rune and saves. With a spent
        /// item, the cost is deducted as a negative quantity. Without one, the next free open is
        /// set to now plus RuneTimeFreeOpen, but only if the free time had already passed. For
        /// example, now 1000 with RuneTimeFreeOpen 3600 gives 4600.
        /// </summary>
        private void UpdateOpenOnceData(List<RuneItem> items, RewardItemData spentItem = null)
        {
            gifts = items;
            RuneItem item = items[0];
            // A null first rune stops before any save, deduction or timer change.
            if (item == null)
            {
                return;
            }
            RuneData runeData = BaseUser.Instance.AssetsoryData.RuneData;
            runeData.AddRune(item);
            BaseUser.Instance.AssetsoryData.SaveData();
            if (spentItem != null)
            {
                BaseUser.Instance.InfoData.AddData(new RewardItemData()
                {
                    Id = spentItem.Id,
                    Quantity = -spentItem.Quantity,
                    Type = spentItem.Type,
                });
            }
            else
            {
                ShopData shopData = BaseUser.Instance.ShopData;
                long time = Singleton<TimeManager>.Instance.TimeSecondsUTC;
                if (shopData.TimeFreeOpenRune <= time)
                {
                    int FreeTime = Singleton<BaseData>.Instance.config.RuneTimeFreeOpen;
                    shopData.SetTimeFreeOpenRune(time + FreeTime);
                    shopData.SaveData();
                }
            }
        }

        /// <summary>
        /// Same flow as the batch UI, using the hom_bac skin, bone card_1 and the open_1/idle_1
        /// pair. A loading overlay is shown here and hidden when the animation completes.
        /// </summary>
        private void UpdateOpenOnceUI(List<RuneItem> items)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(s_open);
            ReloadData();
            shield.Show();
            shield.OnClick = HandleOnClickShield;
            rune.gameObject.SetActive(false);
            SSSceneManager.Instance.ShowLoading(0, 0, false, null, .5f);
            SSSceneManager.Instance.HideEffectCamera();
            Items[0].ReloadData();
            skeletonGrapphic.initialSkinName = "hom_bac";
            skeletonGrapphic.Initialize(true);
            bone.SetBone("card_1");
            SetAnimation("open_1");
            AddAnimation("idle_1");
            skeletonGrapphic.AnimationState.Event += HandleEventOpenOnce;
            skeletonGrapphic.AnimationState.Complete += HandleCompleteOpenOnce;
        }

        /// <summary>
        /// Shows the single card on the first Spine event, then unsubscribes. The card is filled
        /// only when that event is named set_data_1.
        /// </summary>
        private void HandleEventOpenOnce(Spine.TrackEntry trackEntry, Spine.Event e)
        {
            rune.gameObject.SetActive(true);
            skeletonGrapphic.AnimationState.Event -= HandleEventOpenOnce;
            SetRuneActive(RuneItemType.OpenOnce);
            var name = e.Data.Name;
            if (name.Equals("set_data_1") && gifts != null)
            {
                rune.SetData(gifts[0]);
            }
        }

        /// <summary>
        /// Removes itself after the first completion, because idle_1 loops. It also hides the
        /// loading overlay opened by UpdateOpenOnceUI.
        /// </summary>
        private void HandleCompleteOpenOnce(Spine.TrackEntry trackEntry)
        {
            shield.SetCanClick();
            skeletonGrapphic.AnimationState.Complete -= HandleCompleteOpenOnce;
            SSSceneManager.Instance.HideLoading();
        }

        /// <summary>
        /// Keeps the single card and the batch card group mutually exclusive; None hides both.
        /// </summary>
        private void SetRuneActive(RuneItemType type)
        {
            switch (type)
            {
                case RuneItemType.OpenOnce:
                    rune.gameObject.SetActive(true);
                    runesGo.SetActive(false);
                    break;
                case RuneItemType.OpenMulti:
                    rune.gameObject.SetActive(false);
                    runesGo.SetActive(true);
                    break;
                case RuneItemType.None:
                    rune.gameObject.SetActive(false);
                    runesGo.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Clears track 0 first, so an idle animation queued by a previous open does not carry
        /// over. The open animation plays once, without looping.
        /// </summary>
        void SetAnimation(string animName)
        {
            skeletonGrapphic.enabled = true;
            skeletonGrapphic.AnimationState.ClearTrack(0);
            skeletonGrapphic.AnimationState.SetAnimation(0, animName, false);
        }

        /// <summary>
        /// Queues a looping animation after the current entry on track 0, with zero delay.
        /// </summary>
        void AddAnimation(string animName)
        {
            skeletonGrapphic.AnimationState.AddAnimation(0, animName, true, 0);
        }

        /// <summary>
        /// Returns true when RuneData.CheckLimitNumber reports false for the requested count.
        /// Callers treat false as a full bag.
        /// </summary>
        private bool CheckLimitBag(int requireNumber)
        {
            var runeData = BaseUser.Instance.AssetsoryData.RuneData;
            return !runeData.CheckLimitNumber(requireNumber);
        }

        /// <summary>
        /// Rolls numberRune runes, each with a random RuneType id, quantity 1 and a star from the
        /// rate table. A count of exactly 1 reads summon config index 0, and any other count reads
        /// index 1. If that config is missing, the list comes back empty.
        /// </summary>
        private List<RuneItem> SummonRune(int numberRune)
        {
            List<RuneItem> runes = new List<RuneItem>();
            LocalData.RuneSummomItemData runeSummonItem = null;
            if (numberRune == 1)
            {
                runeSummonItem = Singleton<BaseData>.Instance.GetLocalData<LocalData.RuneSummomItemData>(LocalDataType.RuneSummon, 0);
            }
            else 
            {
                runeSummonItem = Singleton<BaseData>.Instance.GetLocalData<LocalData.RuneSummomItemData>(LocalDataType.RuneSummon, 1);
            }
            if (runeSummonItem != null)
            {
                for (int i = 0; i < numberRune; i++)
                {
                    RuneItem rune = new RuneItem()
                    {
                        Star = RandomStar(runeSummonItem.Rates),
                        Id = (int)RandomRuneType(),
                        Type = (int)ItemType.Rune,
                        Quantity = 1,
                    };
                    runes.Add(rune);
                }
            }
            return runes;
        }

        /// <summary>
        /// Draws one number in 0..999 and walks the rate list from the last entry down. Entry i
        /// matches when the draw is at least 1000 minus ten times its rate, and the result is i - 1
        /// clamped to 0..RuneMaxStar. Each entry is tested against the same draw, not a running
        /// total. With rates 100, 30 and 5, a draw of 980 meets 950 at index 2 and gives 1. A draw
        /// of 800 fails 950, meets 700 at index 1 and gives 0. A null list or no match gives 0.
        /// </summary>
        public int RandomStar(List<float> rateChange)
        {
            int maxStar = Singleton<BaseData>.Instance.config.RuneMaxStar;
            if (rateChange != null)
            {
                int max = 1000;
                int randNum = UnityEngine.Random.Range(0, max);
                float tempRate = 0;
                for (int i = rateChange.Count - 1; i >= 0; i--)
                {
                    tempRate = max - rateChange[i]*10;
                    if (randNum >= tempRate)
                    {
                        return Mathf.Clamp(i - 1, 0, maxStar);
                    }
                }
            }
            return (0);
        }

        public RuneType RandomRuneType()
        {
            return GlobalFunction.RandomEnumValue<RuneType>();
        }  
    }
}
