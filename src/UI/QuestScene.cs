/*
 * Screen that lists all quests in a scroller. Each show fetches the quests from QuestManager,
 * sorts them and sets itself as the scroller's data source, which then asks for the cell count and
 * the cells. Hiding detaches it. A data-restore event makes the next show run Start again before
 * loading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Data;
using System;
using Quest;
using EnhancedUI.EnhancedScroller;

namespace UI
{
    public class QuestScene : SSController, IEnhancedScrollerDelegate
    {
        private List<Quest.BaseQuest> listQuest;

        public EnhancedScroller scroller;
        public EnhancedScrollerCellView cellview;
        /// <summary>
        /// Set by the restore event and cleared on the next OnShow.
        /// </summary>
        bool isRefreshData;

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
            // Removing the handler first keeps it attached only once when OnShow calls Start
            // again.
            EventManager.OnRestoreData -= HandleOnRestoreData;
            EventManager.OnRestoreData += HandleOnRestoreData;
        }

        public override void OnShow()
        {
            base.OnShow();
            if (isRefreshData)
            {
                isRefreshData = false;
                Start();
            }
            SetData();
            LoadUI();
        }

        public override void OnHide()
        {
            base.OnHide();
            scroller.Delegate = null;
        }

        private void SetData()
        {
            listQuest = SingletonMonoBehaviour<QuestManager>.Instance.GetQuests();
            QuestScene.SortOder so = new SortOder();
            listQuest.Sort(so);
        }

        private void LoadUI()
        {
            scroller.Delegate = this;
            // Resets the scroll position to the top on every show.
            scroller.ScrollRect.content.localPosition = Vector3.zero;
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            if (listQuest == null)
                return 0;
            return listQuest.Count;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Every quest row has the same height, 140.
            return 140;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // The cellview prefab must carry QuestItemUI, otherwise the cast gives null and
            // SetData throws.
            QuestItemUI cellView = scroller.GetCellView(cellview) as QuestItemUI;
            cellView.SetData(listQuest[dataIndex], OnReceiveFinish);
            return cellView;
        }

        void OnReceiveFinish(bool finish)
        {
            if (finish)
            {

            }
        }

        /// <summary>
        /// Sorts quests by descending score, so the highest score comes first.
        /// </summary>
        public class SortOder : IComparer<BaseQuest>
        {
            int x;
            int y;

            int score;

            public SortOder()
            {

            }

            public int Compare(BaseQuest questX, BaseQuest questY)
            {
                x = GetScore(questX);
                y = GetScore(questY);

                if (x > y)
                    return -1;
                else if (x < y)
                    return 1;
                return 0;
            }

            /// <summary>
            /// Example: a completed, unclaimed quest with order 2 and id 5 scores 2000 + 1000 + 20
            /// - 5 = 3015, and an incomplete one with order 3 and id 1 scores 1000 + 30 - 1 = 1029.
            /// While order*10 - id stays between 0 and 999, complete-unclaimed quests sort first,
            /// then complete-claimed, then incomplete. Within a group, higher order and then lower
            /// id come first.
            /// </summary>
            public int GetScore(BaseQuest quest)
            {
                score = 0;
                if (quest.IsComplete)
                    score += 2000;
                if (!quest.IsReceive)
                    score += 1000;
                score += quest.order * 10;
                score -= quest.id;
                return score;
            }
        }

    }
}
