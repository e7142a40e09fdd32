/*
 * Drives the Facebook rewards screen. Each visit waits for a connection through CheckWaitConnect,
 * and then CheckReceive collects any pending like, join, invite and share rewards, grants them and
 * marks them received. Button handlers call FacebookService, and on success they raise the action
 * counters through SetDataCanReceive. Share and invite can grant their reward at once, while like
 * and join wait for the next CheckReceive, which runs on show or on resume. Like and join counters
 * live in persistent social data and share and invite counters in daily data, and each change is
 * saved immediately.
 */
using Data;
using UI;
using UnityEngine;
using System.Collections.Generic;
using System;

namespace SocialTD2
{
    public class FacebookScene : SSController
    {
        /// <summary>
        /// Indexed by the int value of FBType: Start gives Items[i] the type i and UpdateReward
        /// uses Items[(int)type], so the list order must follow the enum values.
        /// </summary>
        public List<UI.FBItemUI> Items;
        public CheckWaitConnect checkWaitConnect;

        FacebookData data;
        DailyFacebook daily;
        FacebookService facebook;

        /// <summary>
        /// Set by the restore event so that the next OnShow runs Start again and rebinds data and
        /// daily to the restored objects.
        /// </summary>
        bool isRefreshData;

        /// <summary>
        /// Parallel lists that CheckReceive refills on each call: types[k] names the action that
        /// earned gifts[k].
        /// </summary>
        List<FBType> types = new List<FBType>();
        List<RewardItem> gifts = new List<RewardItem>();

        void OnDestroy()
        {
            EventManager.OnRestoreData -= HandleOnRestoreData;
        }

        void HandleOnRestoreData()
        {
            isRefreshData = true;
        }

        public override void Start()
        {
            base.Start();

            // Removing before adding keeps a single subscription when Start is run again from
            // OnShow.
            EventManager.OnRestoreData -= HandleOnRestoreData;
            EventManager.OnRestoreData += HandleOnRestoreData;

            data = Data.BaseUser.Instance.SocialData.facebook;
            daily = Data.BaseUser.Instance.Daily.Facebook;
            facebook = SingletonMonoBehaviour<SocialManager>.Instance.Facebooks;
            facebook.InitFB();

            // With no social data the scene closes and the error popup appears after the close
            // finishes.
            if (data == null)
            {
                // Cannot get data
                SSSceneManager.Instance.Close(false, () =>
                    {
                        GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/error"));
                    });
            }

            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].SetData((FBType)i);
            }
        }

        public override void OnShow()
        {
            base.OnShow();

            // Start is rerun before the connection check so that CheckReceive reads the restored
            // data.
            if (isRefreshData)
            {
                isRefreshData = false;
                Start();
            }

            checkWaitConnect.CheckConnect((result) =>
                {
                    // True means connected with time initialised, so rewards can be evaluated.
                    // False closes the scene.
                    if (result)
                    {
                        CheckReceive();
                    }
                    else
                    {
                        SSSceneManager.Instance.Close(false, null);
                    }

                });
        }

        #region Event Onclick
        public void OnClickLikeButton()
        {
            TDAnalytics analytics = SingletonMonoBehaviour<SocialManager>.Instance.Analytics;
            analytics.LogEvent("facebook_like_click");

            facebook.LikeFB((type, success) =>
                {
                    if (success)
                    {
                        if (type == FBType.LIKE)
                        {
                            // A like only raises the counter here; its reward is granted by
                            // CheckReceive on the next show or resume.
                            SetDataCanReceive(type);
                        }
                    }
                    else
                    {
                        GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/error"));
                    }
                });
        }

        public void OnClickJoinGroupButton()
        {

            TDAnalytics analytics = SingletonMonoBehaviour<SocialManager>.Instance.Analytics;
            analytics.LogEvent("facebook_like_join");

            facebook.JoinGroupFB((type, success) =>
                {
                    if (success)
                    {
                        if (type == FBType.JOIN)
                        {
                            SetDataCanReceive(type);
                        }
                    }
                    else
                    {
                        GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/error"));
                    }
                });
        }

        public void OnClickShareButton()
        {
            TDAnalytics analytics = SingletonMonoBehaviour<SocialManager>.Instance.Analytics;
            analytics.LogEvent("facebook_like_share");

            facebook.ShareFB((type, success) =>
                {
                    if (success)
                    {
                        if (type == FBType.SHARE)
                        {
                            LocalData.FBItemData item = Data.BaseData.Instance.GetLocalData<LocalData.FBItemData>(LocalDataType.Facebook, (int)type);
                            RewardItem gift = new RewardItem()
                            {
                                Type = item.Type
                            };
                            // The tier is read from daily.share before SetDataCanReceive
                            // increments it. The first share of the day (share = 0) uses Gifts[0],
                            // which matches CheckReceive's share - 1 after the increment.
                            gift.Quantity = item.GetQuantityGift(daily.share, true);

                            SetDataCanReceive(type);

                            // Checked after the counter update, so the grant uses the updated
                            // received flag.
                            if (CheckCanReceive(type))
                            {
                                SetDataReceived(type);
                                UpdateReward(type, gift);
                            }
                        }
                    }
                    else
                    {
                        GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/error"));
                    }
                });
        }

        public void OnClickInviteButton()
        {
            TDAnalytics analytics = SingletonMonoBehaviour<SocialManager>.Instance.Analytics;
            analytics.LogEvent("facebook_like_invite");

            facebook.InviteFB((type, success) =>
                {
                    if (success)
                    {
                        if (type == FBType.INVITE)
                        {

                            LocalData.FBItemData item = Data.BaseData.Instance.GetLocalData<LocalData.FBItemData>(LocalDataType.Facebook, (int)type);
                            RewardItem gift = new RewardItem()
                            {
                                Type = item.Type
                            };
                            // The reward scales with how many friends were invited. With Gifts
                            // [5,10], daily.invite = 1 and 3 invites, the quantity is 10 * 3 = 30.
                            int tmpCount = facebook.GetNumberInvite();
                            gift.Quantity = item.GetQuantityGift(daily.invite, true) * tmpCount;

                            // A zero quantity, for example from zero invites, leaves the counters
                            // untouched.
                            if (gift.Quantity > 0)
                            {
                                SetDataCanReceive(type, tmpCount);
                                if (CheckCanReceive(type))
                                {
                                    SetDataReceived(type);
                                    UpdateReward(type, gift);
                                }
                            }
                        }
                    }
                    else
                    {
                        GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/error"));
                    }
                });
        }

        public void OnClickLoginFacebook()
        {
            facebook.Login((type, success) =>
                {
                    if (type == FBType.LOGIN)
                    {
                        Log.Info("login finish");
                    }
                });
        }
        #endregion

        #region ReceiveReward
        /// <summary>
        /// On resume, the pending Invoke is cancelled before a new one is scheduled 0.2 seconds
        /// later, so repeated resumes produce one CheckReceive. This catches rewards earned while
        /// the Facebook app was in front. The string must match the method name.
        /// </summary>
        void OnApplicationPause(bool isPause)
        {
            SSSceneManager.Instance.HideLoading(false);
            if (!isPause)
            {
                if (GlobalFunction.IsSceneActive(Constant.SceneName.FacebookScene))
                {
                    CancelInvoke("CheckReceive");
                    Invoke("CheckReceive", 0.2f);
                }
            }

            if (!isPause)
            {
                facebook.InitFB();
            }
        }

        void OnApplicationFocus(bool focus)
        {
            if (!focus)
            {
                // Tells the service the app lost focus, which happens when a Facebook dialog or
                // app takes over.
                facebook.SetLeaveApp(true);
            }
        }

        /// <summary>
        /// For each of like, join, invite and share in that order, it builds a gift when
        /// CheckCanReceive allows it and the tier amount is positive. It then grants them together
        /// and marks only the types that produced a gift as received.
        /// </summary>
        void CheckReceive()
        {
            Log.Info("[Tournament] Check receive");
            FBType type = FBType.NONE;

            gifts.Clear();
            this.types.Clear();

            LocalData.FBItemData item = null;

            //LIKE PAGE
            type = FBType.LIKE;
            bool canReceive = CheckCanReceive(type);
            if (canReceive)
            {
                item = Data.BaseData.Instance.GetLocalData<LocalData.FBItemData>(LocalDataType.Facebook, (int)type);
                if (item != null)
                {
                    RewardItem gift = new RewardItem()
                    {
                        Type = item.Type
                    };
                    // Like and join use the counter minus one without a fallback to the last tier.
                    // With data.like = 1 this reads Gifts[0], and past the end of Gifts the
                    // quantity is 0, so nothing is added.
                    gift.Quantity = item.GetQuantityGift(data.like - 1);
                    if (gift.Quantity > 0)
                    {
                        gifts.Add(gift);
                        this.types.Add(type);
                    }
                }
            }

            //JOIN GROUP
            type = FBType.JOIN;
            canReceive = CheckCanReceive(type);
            if (canReceive)
            {
                item = Data.BaseData.Instance.GetLocalData<LocalData.FBItemData>(LocalDataType.Facebook, (int)type);
                if (item != null)
                {
                    RewardItem gift = new RewardItem()
                    {
                        Type = item.Type
                    };
                    gift.Quantity = item.GetQuantityGift(data.join - 1);
                    if (gift.Quantity > 0)
                    {
                        gifts.Add(gift);
                        this.types.Add(type);
                    }
                }
            }

            //INVITE
            type = FBType.INVITE;
            canReceive = CheckCanReceive(type);
            if (canReceive)
            {
                item = Data.BaseData.Instance.GetLocalData<LocalData.FBItemData>(LocalDataType.Facebook, (int)type);
                if (item != null)
                {
                    RewardItem gift = new RewardItem()
                    {
                        Type = item.Type
                    };
                    // Invite and share fall back to the last tier, so counts beyond the list keep
                    // paying the final amount.
                    gift.Quantity = item.GetQuantityGift(daily.invite - 1, true);
                    if (gift.Quantity > 0)
                    {
                        gifts.Add(gift);
                        this.types.Add(type);
                    }
                }
            }

            //SHARE
            type = FBType.SHARE;
            canReceive = CheckCanReceive(type);
            if (canReceive)
            {
                item = Data.BaseData.Instance.GetLocalData<LocalData.FBItemData>(LocalDataType.Facebook, (int)type);
                if (item != null)
                {
                    RewardItem gift = new RewardItem()
                    {
                        Type = item.Type
                    };
                    gift.Quantity = item.GetQuantityGift(daily.share - 1, true);

                    if (gift.Quantity > 0)
                    {
                        gifts.Add(gift);
                        this.types.Add(type);
                    }
                }
            }

            // Rewards are granted before they are marked received. An empty list grants nothing,
            // and the marking loop does nothing.
            UpdateReward(this.types, gifts);

            SetDataReceived(this.types);
        }

        /// <summary>
        /// Grants one gift from a button flow. It passes true to AddData and does not call
        /// SaveDataGiftReceive, then refreshes the matching item tile after the gift popup closes.
        /// </summary>
        void UpdateReward(FBType type, RewardItem gift)
        {
            SSSceneManager.Instance.HideLoading(false);

            Debug.Log("reward finish: " + type + " gift: " + gift.Quantity);
            if (gift != null)
            {
                Data.Info info = Data.BaseUser.Instance.InfoData;

                info.AddData(new RewardItemData() { Type = gift.Type, Quantity = gift.Quantity, Id = 0 }, true);

                GlobalFunction.ShowGiftPopup(gift, null, () =>
                    {
                        Items[(int)type].SetData(type);
                        GlobalFunction.PostNotificationUpdateData(null);
                    });
            }
        }

        /// <summary>
        /// Grants a batch from CheckReceive. Each AddData passes false, money data is saved once
        /// afterwards, and every listed type's tile is refreshed when the popup closes.
        /// </summary>
        void UpdateReward(List<FBType> types, List<RewardItem> gifts)
        {
            SSSceneManager.Instance.HideLoading(false);

            if (gifts != null && gifts.Count > 0)
            {
                foreach (var item in gifts)
                {
                    Data.Info info = Data.BaseUser.Instance.InfoData;

                    info.AddData(new RewardItemData() { Type = item.Type, Quantity = item.Quantity, Id = 0 }, false);
                }

                SaveDataGiftReceive();

                GlobalFunction.ShowGiftPopup(gifts, null, () =>
                    {
                        if (types != null)
                        {
                            foreach (var type in types)
                            {
                                Items[(int)type].SetData(type);
                            }
                        }

                        GlobalFunction.PostNotificationUpdateData(null);
                    });
            }
        }

        void SetDataReceived(List<FBType> types)
        {
            if (types != null)
            {
                foreach (var type in types)
                {
                    SetDataReceived(type);
                }
            }
        }

        /// <summary>
        /// Like and join flags go to social data and share and invite flags go to daily data, each
        /// followed by a save of that store. Other types change nothing.
        /// </summary>
        void SetDataReceived(FBType type)
        {
            Log.Info("Set Receive Data: " + type);
            if (type == FBType.LIKE)
            {
                data.received_like = true;
                SaveDataSocial();
            }
            else if (type == FBType.JOIN)
            {
                data.received_join = true;
                SaveDataSocial();
            }
            else if (type == FBType.SHARE)
            {
                daily.received_share = true;
                SaveDataDaily();
            }
            else if (type == FBType.INVITE)
            {
                daily.received_invite = true;
                SaveDataDaily();
            }
        }

        /// <summary>
        /// Adds count to the action's counter and then sets its received flag from CheckLimitCount.
        /// Below or at the limit the flag is cleared, reopening a reward; past the limit it is set.
        /// With Quantity 5 and like going from 5 to 6, received_like becomes true.
        /// </summary>
        void SetDataCanReceive(FBType type, int count = 1)
        {
            Log.Info("Set Count Data: " + type);
            if (type == FBType.LIKE)
            {
                data.like += count;
                data.received_like = CheckLimitCount(type);
                SaveDataSocial();
            }
            else if (type == FBType.JOIN)
            {
                data.join += count;
                data.received_join = CheckLimitCount(type);
                SaveDataSocial();
            }
            else if (type == FBType.SHARE)
            {
                daily.share += count;
                daily.received_share = CheckLimitCount(type);
                SaveDataDaily();
            }
            else if (type == FBType.INVITE)
            {
                daily.invite += count;
                daily.received_invite = CheckLimitCount(type);
                SaveDataDaily();
            }
        }

        /// <summary>
        /// The limit is the item's Quantity, or 0 when the item is missing. The per-type data
        /// methods decide, and any non-positive result counts as no reward. Types other than the
        /// four actions return false.
        /// </summary>
        bool CheckCanReceive(FBType type)
        {
            LocalData.FBItemData item = Data.BaseData.Instance.GetLocalData<LocalData.FBItemData>(LocalDataType.Facebook, (int)type);

            int limitCount = 0;
            if (item != null)
            {
                limitCount = item.Quantity;
            }

            if (type == FBType.LIKE)
            {
                return data.CheckCanReceiveLike(limitCount) > 0;
            }
            else if (type == FBType.JOIN)
            {
                return data.CheckCanReceiveJoin(limitCount) > 0;
            }
            else if (type == FBType.SHARE)
            {
                return daily.CheckCanReceiveShare(limitCount) > 0;
            }
            else if (type == FBType.INVITE)
            {
                return daily.CheckCanReceiveInvite(limitCount) > 0;
            }

            return false;
        }

        /// <summary>
        /// The comparison is strictly greater than Quantity, so reaching the limit exactly still
        /// allows a reward. A missing item returns false.
        /// </summary>
        bool CheckLimitCount(FBType type)
        {
            LocalData.FBItemData item = Data.BaseData.Instance.GetLocalData<LocalData.FBItemData>(LocalDataType.Facebook, (int)type);
            if (item == null) return false;

            if (type == FBType.LIKE)
            {
                return data.like > item.Quantity;
            }
            else if (type == FBType.JOIN)
            {
                return data.join > item.Quantity;
            }
            else if (type == FBType.SHARE)
            {
                return daily.share > item.Quantity;
            }
            else if (type == FBType.INVITE)
            {
                return daily.invite > item.Quantity;
            }

            return false;
        }

        void SaveDataDaily()
        {
            BaseUser.Instance.Daily.SaveData();
        }

        void SaveDataSocial()
        {
            BaseUser.Instance.SocialData.SaveData();
        }

        void SaveDataGiftReceive()
        {
            BaseUser.Instance.MoneyData.SaveData();
        }

        #endregion
    }

	
}
