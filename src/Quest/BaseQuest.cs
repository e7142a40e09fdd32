/*
 * Tracks progress of one quest that steps through levels, each level with its own target count and
 * reward. SetLocalData loads the static definition, SetData binds the saved QuestItem, and every
 * write to currentCount is copied into that record and may finish the level or move to the next
 * one. Subclasses subscribe to game events in Init and only write currentCount, while OnFinish and
 * OnIncrement let listeners react. SetLocalData must run before SetData or Init, because the
 * setter reads counts and subclasses read victims and targetType.
 */
using System.Collections.Generic;
using Data;
using System;
using LocalData;
using UnityEngine;

namespace Quest
{
    public class BaseQuest
    {
        /// <summary>
        /// Index into counts and reward, so it must stay below counts.Count.
        /// </summary>
        private int level;

        public int id;

        private int _count;
        public int currentCount
        {
            get
            {
                return _count;
            }
            // Reaching the target with the reward still unclaimed finishes the level, and reaching
            // it after claiming moves on through FindNewQuest. The check runs on every write,
            // including the load in SetData, so binding a saved quest that is finished but
            // unclaimed fires OnFinish again.
            set
            {
                _count = value;
                if (data != null)
                    data.Count = _count;
                if (OnIncrement != null)
                    OnIncrement(this);
                if (value >= counts[level])
                {
                    if (!IsReceive)
                        OnQuestFinish();
                    else
                        FindNewQuest();
                }
            }
        }

        public string description;
        public TARGET_TYPE targetType;
        public QUEST_TYPE questType;
        public int order;

        public bool isFinishAll;

        public System.Action<BaseQuest> OnFinish;
        public System.Action<BaseQuest> OnIncrement;

        protected List<int> counts;
        protected List<int> victims;
        protected List<BaseItem> reward;

        /// <summary>
        /// Target of the current level, which differs between levels.
        /// </summary>
        public int Count
        {
            get
            {
                return counts[level];
            }
        }

        public bool IsComplete
        {
            get
            {
                return _count >= counts[level];
            }
        }

        /// <summary>
        /// False when no saved record is bound.
        /// </summary>
        public bool IsReceive
        {
            get
            {
                if (data != null)
                    return data.Receive > 0;
                return false;
            }
        }

        public BaseItem gifts
        {
            get
            {
                return reward[level];
            }
        }

        public bool IsQuestAchievement;

        private QuestItem data;

        /// <summary>
        /// Level is assigned before currentCount so the setter compares against the saved level's
        /// target rather than the previous one.
        /// </summary>
        public virtual void SetData(QuestItem data)
        {
            this.data = data;
            level = data.Level;
            currentCount = data.Count;
            this.RefreshLocalize();
        }

        public virtual void RefreshLocalize()
        {

        }

        public virtual void Init()
        {

        }

        public void SetLocalData(QuestItemData data)
        {
            if (data == null)
                return;
            id = data.Id;
            description = data.Description;
            questType = data.QuestType;
            targetType = data.TargetType;
            counts = data.Counts;
            victims = data.Victims;
            reward = data.GetRewardsConvertBaseItem();
            order = data.Order;
        }

        public virtual void OnQuestFinish()
        {
            UpdateData();
            if (OnFinish != null)
                OnFinish(this);
        }

        public virtual void CompleteAllQuest()
        {
            isFinishAll = true;
        }

        public virtual void CleanEventQuest()
        {
            OnFinish = null;
            OnIncrement = null;
        }

        /// <summary>
        /// Example with counts [5, 10, 20]: from level 0 it clears Receive, moves to level 1 and
        /// resets the count to 0, which stays below 10. From level 2 it calls CompleteAllQuest and
        /// stays on level 2.
        /// </summary>
        void FindNewQuest()
        {
            if (level < counts.Count - 1)
            {
                if (data != null)
                    data.Receive = 0;
                level++;
                currentCount = 0;
            }
            else if (level >= (counts.Count - 1))
                CompleteAllQuest();
            UpdateData();
        }

        /// <summary>
        /// Writes the level and count back to the saved record, and does nothing when no record is
        /// bound.
        /// </summary>
        void UpdateData()
        {
            if (data != null)
            {
                data.Level = level;
                data.Count = currentCount;
            }
        }
    }
}
