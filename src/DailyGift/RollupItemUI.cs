/*
 * One day slot in the daily gift grid. SetData stores the entry, its gift object and its absolute
 * day index, fills in the labels and icon, and then asks the user's rollup state whether that day
 * can be claimed or has already been claimed. Clicking a claimable slot calls the owner's
 * callback, writes the claim into the rollup state and inventory, and then reads the state again
 * to redraw. A claim is handled only if a callback was passed through SetData.
 */
using UnityEngine;
using Data;
using LocalData;
using UnityEngine.UI;
using UI;
using DG.Tweening;
using System;

namespace DailyGift
{
    public class RollupItemUI : BaseButtonUI
    {
        public Text lbQuantity;
        public Text lbDay;
        public Image imgType;
        public Image BadgeImg;
        public GameObject check;
        public Action<bool> OnReceived;
        int index;
        bool canReceive;
        bool isReceived;
        string day;
        DailyGiftLocalData data;
        BaseItem gift;
        public override void Start()
        {
            base.Start();
        }

        public void SetData(DailyGiftLocalData data, int index, Action<bool> OnReceived)
        {
            this.data = data;
            // When data is null, the earlier gift, index, callback and labels stay as they were.
            if (data == null) { return; }
            gift = data.GetGift();
            this.index = index;
            this.OnReceived = OnReceived;

            lbQuantity.text = data.Quantity.ToString();
            day = GlobalFunction.GetText("social/day");
            // The label counts from one, so day index 0 reads as day 1.
            lbDay.text = day + " " + (index + 1);
            imgType.sprite = GetSprite((ItemType)data.Type, data.Id);
            canReceive = BaseUser.Instance.Daily.Rollup.CheckCanReceive(index);
            isReceived = BaseUser.Instance.Daily.Rollup.CheckReceived(index);
            SetStateUI(isReceived, canReceive);
        }

        void SetStateUI(bool isReceive, bool isShowNotify)
        {
            imgType.color = isReceive ? Color.gray : Color.white;
            check.SetActive(isReceive);
            BadgeImg.gameObject.SetActive(isShowNotify);
            // Existing tweens on the badge are killed first so that repeated calls do not pile up
            // rotations; the new tween turns the badge 180 degrees on z, looping forever with
            // linear easing.
            if (BadgeImg.gameObject.activeSelf)
            {
                DOTween.Kill(BadgeImg.transform);
                var rotation = BadgeImg.transform.localRotation.eulerAngles;
                rotation.z -= 180;
                BadgeImg.transform.DOLocalRotate(rotation, 1, RotateMode.Fast)
                    .SetLoops(-1)
                    .SetEase(Ease.Linear)
                    .Play();
            }

        }

        public Sprite GetSprite(ItemType typeItem, int id)
        {
            var sprite = (Sprite)null;
            if (typeItem == ItemType.Rune)
            {
                // Rune icons are built from the rune's id and star when the cached gift is a
                // RuneItem; otherwise the generic icon lookup is used.
                var g = gift as RuneItem;
                if (g != null) sprite = Singleton<BaseData>.Instance.GetImageFromResources(Constant.ImagePath.RuneIcon(g.Id, g.Star));
                else sprite = GlobalFunction.GetIcon(typeItem, id);
            }
            else
            {
                sprite = GlobalFunction.GetIcon(typeItem, id);
            }
            return sprite;
        }

        public override void OnClickBtn()
        {
            base.OnClickBtn();

            if (canReceive)
            {
                if (OnReceived != null)
                {
                    // The callback runs before the rollup state changes, so the owner sees the
                    // state as it was before the claim; UpdateReceiveUI later reads the updated
                    // state.
                    OnReceived(true);
                    UpdateReceivedData(gift);
                    UpdateReceiveUI(gift);
                }
            }            
           
        }

        void UpdateReceiveUI(BaseItem gift)
        {

            SingletonMonoBehaviour<SoundManager>.Instance.PlayUISound(SoundManager.UI_SOUND.POPUP_OPEN);
            SingletonMonoBehaviour<HudTextManager>.Instance.ShowGiftText(gift);

            canReceive = BaseUser.Instance.Daily.Rollup.CheckCanReceive(index);
            isReceived = BaseUser.Instance.Daily.Rollup.CheckReceived(index);
            SetStateUI(isReceived, canReceive);

            // The badge rotation is stopped after a claim, even if the slot can still be claimed.
            DOTween.Kill(BadgeImg.transform);

            GlobalFunction.PostNotificationUpdateData();
        }

        void UpdateReceivedData(BaseItem gift)
        {
            // With a null gift, nothing is saved or added, but UpdateReceiveUI still runs
            // afterwards.
            if (gift == null) return;
            var daily = BaseUser.Instance.Daily;

            if (daily != null)
            {
                daily.Rollup.received = true;
                // day_rollup stores the number of the day claimed, counting from one; claiming
                // index 6 stores 7, which the content view divides by the week length to choose
                // tab 1.
                daily.Rollup.day_rollup = index + 1;
                BaseUser.Instance.Daily.SaveData();
            }
          
            BaseUser.Instance.InfoData.AddData(gift);
        }
    }
}
