/*
 * Scroller cell that shows one quest: description, progress text and bar, claim button state, the
 * first reward, and an icon chosen from the quest type. Claiming marks the saved quest as
 * received, shows a floating gift text, grants the reward and saves. It then rebinds the quest so
 * it moves to its next level, redraws the cell and reports the result through the callback.
 */
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Data;
using UnityEngine;
using EnhancedUI.EnhancedScroller;

namespace Quest
{
    public class QuestItemUI : EnhancedScrollerCellView
    {

        public Text lbDescription;
        public Text lbCount;
        public List<QuestGiftItemUI> listGiftGo;
        public Button btnReceive;
        public GameObject ReceiveGo;
        public Image IconImg;
        public Image LoadingImg;
        System.Action<bool> callback;
        BaseQuest quest;

        /// <summary>
        /// Quest and callback are stored even when the quest is null, so a later claim uses them.
        /// With a null quest nothing is drawn.
        /// </summary>
        public void SetData(BaseQuest quest, System.Action<bool> callback)
        {
            this.quest = quest;
            this.callback = callback;
            if (quest == null)
                return;
            lbDescription.text = quest.description;
            // Progress is clamped to the target, so 7 of 5 shows "5/5" with a full bar.
            int currentCount = Mathf.Min(quest.currentCount, quest.Count);
            lbCount.text = currentCount + "/" + quest.Count;
            LoadingImg.fillAmount = (float)currentCount / quest.Count;
            // The button is enabled only when the target is reached and the reward is not yet
            // taken.
            if (quest.IsComplete && !quest.IsReceive)
                GlobalFunction.SetStateButton(btnReceive, true);
            else
                GlobalFunction.SetStateButton(btnReceive, false);
            ReceiveGo.SetActive(quest.IsReceive);

            BaseItem gift = quest.gifts;
            // Only slot 0 shows the reward. Every other slot is hidden.
            for (int i = 0; i < listGiftGo.Count; i++)
            {
                if (i == 0 && gift != null)
                {
                    if (listGiftGo[i] != null)
                    {
                        listGiftGo[i].gameObject.SetActive(true);
                        listGiftGo[0].SetData(gift);
                    }
                }
                else
                    listGiftGo[i].gameObject.SetActive(false);
            }
            IconImg.sprite = Singleton<BaseData>.Instance.GetImage(ImageType.QuestIcon, (int)GetImageType(quest.questType));
        }

        /// <summary>
        /// Several quest types share an icon, and unlisted types fall back to Kill.
        /// </summary>
        public QuestImageType GetImageType(QUEST_TYPE questType)
        {
            QuestImageType iconType = QuestImageType.None;
            switch (questType)
            {
                case QUEST_TYPE.KILL:
                    iconType = QuestImageType.Kill;
                    break;
                case QUEST_TYPE.KILL_BY:
                    iconType = QuestImageType.Kill;
                    break;
                case QUEST_TYPE.BUILD:
                    iconType = QuestImageType.Play;
                    break;
                case QUEST_TYPE.UPGRADE:
                    iconType = QuestImageType.Use;
                    break;
                case QUEST_TYPE.PLAY:
                    iconType = QuestImageType.Play;
                    break;
                case QUEST_TYPE.COMPLETE:
                    iconType = QuestImageType.Play;
                    break;
                case QUEST_TYPE.USE:
                    iconType = QuestImageType.Use;
                    break;
                case QUEST_TYPE.CAST:
                    iconType = QuestImageType.Play;
                    break;
                case QUEST_TYPE.BUY:
                    iconType = QuestImageType.Use;
                    break;
                case QUEST_TYPE.COUNT:
                    iconType = QuestImageType.Kill;
                    break;
                case QUEST_TYPE.SELL:
                    iconType = QuestImageType.Play;
                    break;
                case QUEST_TYPE.SURVIVAL:
                    iconType = QuestImageType.Kill;
                    break;
                default:
                    iconType = QuestImageType.Kill;
                    break;
            }
            return iconType;
        }

        public void OnClickBtnReceive()
        {
            Data.QuestItem questData = Data.BaseUser.Instance.QuestData.GetQuest(quest.id);
            if (questData != null)
            {
                // Receive must be set before SetData below. That way the count setter sees the
                // level as claimed and calls FindNewQuest rather than OnQuestFinish.
                questData.Receive = 1;
                string text = string.Empty;
                // Type 0 shows the gem quantity and type 1 the shop item name. Other types leave
                // the text empty.
                if (quest.gifts.Type == 0)
                    text = GlobalFunction.GetText("quest/gem_name") + " x" + quest.gifts.Quantity;
                else if (quest.gifts.Type == 1)
                    text = GlobalFunction.GetText("shop/item_name" + quest.gifts.Id.ToString());
                SingletonMonoBehaviour<HudTextManager>.Instance.ShowGiftText(text, Vector3.zero, 150f, 1f);
                Data.BaseUser.Instance.InfoData.AddData(quest.gifts, true, true);
                Data.BaseUser.Instance.QuestData.SaveData();
                // Rebinding runs the count setter again. For example, counts [5, 10] at level 0
                // with count 5 moves to level 1 with count 0, which the next call draws as "0/10".
                quest.SetData(questData);
                SetData(quest, callback);
                // The callback gets true only when a saved record existed.
                if (callback != null)
                    callback(true);
            }
            else if (callback != null)
                callback(false);
        }
    }
}
