/*
 * Tracks map completions for MAP target quests, with settings read from victims: the first entry
 * is a map id and the second a mode flag, each -1 when absent. A plain quest counts repeated
 * completions of that one map. An achievement quest sets the count to 1 once a later map meets the
 * star condition.
 */
using Data;

namespace Quest
{
    public class CompleteQuest : BaseQuest
    {
        public int value;
        public int value1;

        public CompleteQuest() : base()
        {

        }

        public override void Init()
        {
            base.Init();
            if (targetType == TARGET_TYPE.MAP)
            {
                EventManager.CompleteMap += OnCompleteMap;
                if (victims.Count > 0)
                    value = victims[0];
                else
                    value = -1;
                if (victims.Count > 1)
                    value1 = victims[1];
                else
                    value1 = -1;
            }
        }

        /// <summary>
        /// Example with MaxNumberStar 3 and value 4: finishing map 4 with 3 or 6 stars adds one,
        /// while finishing it with 4 stars does not.
        /// </summary>
        void OnCompleteMap(int idMap, int star)
        {
            int numberStar = Singleton<BaseData>.Instance.configMap.MaxNumberStar;
            if (!IsQuestAchievement)
            {
                if (idMap == value && star % numberStar == 0)
                    currentCount++;
            }
            else
            {
                // For achievements, value1 1 requires more than the maximum stars and value1 0 at
                // most the maximum, on any map id above value. With value1 -1 nothing counts.
                // Assigning 1 instead of incrementing means the target must be 1 for the level to
                // finish.
                if (idMap > value && value1 >= 0)
                {
                    if (value1 == 1 && star > numberStar)
                        currentCount = 1;
                    else if (value1 == 0 && star <= numberStar)
                        currentCount = 1;
                }
            }
        }

        public override void SetData(QuestItem data)
        {
            base.SetData(data);
        }

        public override void RefreshLocalize()
        {
            base.RefreshLocalize();
            if (targetType == TARGET_TYPE.MAP)
            {
                // The map number shown is value + 1.
                description = string.Format(GlobalFunction.GetText("quest/complete_map"), value + 1, Singleton<BaseData>.Instance.configMap.MaxNumberStar);
            }
        }

        public override void CleanEventQuest()
        {
            base.CleanEventQuest();
            if (targetType == TARGET_TYPE.MAP)
            {
                EventManager.CompleteMap -= OnCompleteMap;
            }
        }
        public override void CompleteAllQuest()
        {
            base.CompleteAllQuest();
            if (targetType == TARGET_TYPE.MAP)
            {
                EventManager.CompleteMap -= OnCompleteMap;
            }
        }
    }

}
