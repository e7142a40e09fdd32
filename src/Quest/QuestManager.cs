/*
 * Builds the quest and achievement objects and keeps them counting progress through static
 * EventManager events. QuestManager makes each quest from its type name with GetItemFromType,
 * gives it its local definition, calls Init so it subscribes, and stores it by id in one of two
 * dictionaries. Before a rebuild, the old quests' CleanEventQuest removes their handlers so they
 * stop counting. Normal quests get saved user progress in UpdateListQuest and are pruned by a
 * check that repeats every 60 seconds. Achievements take their step from the social service and
 * report increments and unlocks back to it. Each subclass shown subscribes only for its own target
 * type and unsubscribes in both CleanEventQuest and CompleteAllQuest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SocialTD2;
using Data;
using LocalData;
using static Constant;

namespace Quest
{
    /// <summary>
    /// Counts tower sales for quests whose target is TOWER; the count goes back to 0 at every game
    /// start, so the goal has to be reached within a single game.
    /// </summary>
    public class SellQuest : BaseQuest
    {
        public SellQuest() : base()
        {

        }

        public override void Init()
        {
			base.Init();
            // Handlers are attached only for TOWER targets, and CleanEventQuest and
            // CompleteAllQuest detach them under the same check, so the three checks must stay in
            // step.
            if (this.targetType == TARGET_TYPE.TOWER)
            {
                EventManager.SellTower += OnSellTower;
                EventManager.StartGame += HandleStartGame;
            }
        }
        private void HandleStartGame()
        {
            this.currentCount = 0;
        }
        private void OnSellTower(Unit.BaseTower tower)
        {
            // A sale counts only when this quest's order is 10 or more; with a lower order the
            // handler still runs but leaves the count unchanged.
            if (this.order >= 10)
            {
                this.currentCount++;
            }
        }
        public override void CleanEventQuest()
        {
            base.CleanEventQuest();
            if (this.targetType == TARGET_TYPE.TOWER)
            {
                EventManager.SellTower -= OnSellTower;
                EventManager.StartGame -= HandleStartGame;
            }
        }
        public override void CompleteAllQuest()
        {
            base.CompleteAllQuest();
            if (this.targetType == TARGET_TYPE.TOWER)
            {
                EventManager.SellTower -= OnSellTower;
                EventManager.StartGame -= HandleStartGame;
            }
        }
    }
    /// <summary>
    /// Tracks a streak of won games in which no hero was killed, mirrored in the analytics counter
    /// PassMapHeroNotDeads so the streak survives a rebuild of the quest.
    /// </summary>
    public class SurvivalQuest : BaseQuest
    {
        /// <summary>
        /// True during a game that started with at least one hero and has had no hero killed since.
        /// </summary>
        private bool check = false;
        public SurvivalQuest() : base()
        {

        }

        public override void Init()
        {
			base.Init();
            if (this.targetType == TARGET_TYPE.HERO)
            {
                // Seeds the count from the saved streak so a rebuilt quest resumes where it
                // stopped instead of at 0.
                this.currentCount = BaseUser.Instance.AnalyticData.PassMapHeroNotDeads;
                EventManager.KillAnHero += OnKillAnHero;
                EventManager.StartGame += HandleStartGame;
                EventManager.FinishGame += HandleFinishGame;
            }
        }

        /// <summary>
        /// The streak grows on a won game while the flag is still set; any other finish resets it.
        /// </summary>
        private void HandleFinishGame(bool isVictory)
        {
            // Example: with a streak of 2, a third game won with no hero death makes both the
            // count and the saved counter 3; a hero death clears check, so even a win then resets
            // both to 0. Either branch saves right away.
            if (check && isVictory)
            {
                this.currentCount++;
                BaseUser.Instance.AnalyticData.PassMapHeroNotDeads++;
                BaseUser.Instance.AnalyticData.SaveData();
            }
            else
            {
                this.currentCount = 0;
				BaseUser.Instance.AnalyticData.PassMapHeroNotDeads = 0;
                BaseUser.Instance.AnalyticData.SaveData();
            }
        }
        private void HandleStartGame()
        {
            // Re-evaluated at every start, so a game played without heroes can never extend the
            // streak.
            check = Gameplay.GameData.Instance.listIdHero.Count > 0;
        }
        private void OnKillAnHero(Unit.BaseUnit hero)
        {
            // The first hero kill ends the chance for this game; only the next StartGame can set
            // the flag again.
            if (check)
            {
                check = false;
            }
        }
        public override void CleanEventQuest()
        {
            base.CleanEventQuest();
            if (this.targetType == TARGET_TYPE.HERO)
            {
                EventManager.KillAnHero -= OnKillAnHero;
                EventManager.StartGame -= HandleStartGame;
                EventManager.FinishGame -= HandleFinishGame;
            }
        }
        public override void CompleteAllQuest()
        {
            base.CompleteAllQuest();
            if (this.targetType == TARGET_TYPE.HERO)
            {
                EventManager.KillAnHero -= OnKillAnHero;
                EventManager.StartGame -= HandleStartGame;
                EventManager.FinishGame -= HandleFinishGame;
            }
        }
    }
    /// <summary>
    /// Counts item-use events for ITEM quests, either for one item id or for any item.
    /// </summary>
    public class UseQuest : BaseQuest
    {
        /// <summary>
        /// Item id taken from the first victim, or -1, which means that every item use counts.
        /// </summary>
        private int value;
        public UseQuest() : base()
        {

        }

        public override void Init()
        {
			base.Init();
            if (this.targetType == TARGET_TYPE.ITEM)
            {
                if (this.victims.Count > 0)
                {
                    value = this.victims[0];
                }
                else
                {
                    value = -1;
                }
                EventManager.UseItem += OnUseItem;
            }
        }
        /// <summary>
        /// Each event adds 1 whatever the quantity. Example: using 3 of item 7 in one event while
        /// value is 7 adds 1; with value -1 an event for any id adds 1.
        /// </summary>
        private void OnUseItem(int id, int quantity)
        {
            if (value >= 0)
            {
                if (value == id)
                {
                    this.currentCount++;
                }
            }
            else
            {
                this.currentCount++;
            }
        }
        public override void SetData(QuestItem data)
        {
			base.SetData(data);
        }
        public override void RefreshLocalize()
        {
            base.RefreshLocalize();
            if (this.targetType == TARGET_TYPE.ITEM)
            {
                // A specific item gets text that names it through "shop/item_name" plus its id;
                // the -1 case uses the generic text. Both are formatted with this.Count.
                if (value >= 0)
                {
                    this.description = string.Format(GlobalFunction.GetText("quest/use_power_item_"), GlobalFunction.GetText("shop/item_name" + value), this.Count);
                }
                else
                {
                    this.description = string.Format(GlobalFunction.GetText("quest/use_power_item"), this.Count);
                }
            }
        }

        public override void CleanEventQuest()
        {
            base.CleanEventQuest();
            if (this.targetType == TARGET_TYPE.ITEM)
            {
                EventManager.UseItem -= OnUseItem;
            }
        }
        public override void CompleteAllQuest()
        {
            base.CompleteAllQuest();
            if (this.targetType == TARGET_TYPE.ITEM)
            {
                EventManager.UseItem -= OnUseItem;
            }
        }
    }

    #region Achievement
    /// <summary>
    /// Unity singleton that owns both quest maps. It only builds or refreshes normal quests while
    /// the quest feature is open.
    /// </summary>
    public class QuestManager : SingletonMonoBehaviour<QuestManager>
    {
        public TextAsset questData;
        public TextAsset achievementData;
        /// <summary>
        /// Keyed by quest id; a later definition with the same id replaces the earlier entry.
        /// </summary>
        Dictionary<int, BaseQuest> mapQuest = new Dictionary<int, BaseQuest>();
        Dictionary<int, BaseQuest> mapAchievement = new Dictionary<int, BaseQuest>();

        /// <summary>
        /// Kept outside both maps and replaced on every UpdateListQuest call.
        /// </summary>
        private NewEnemyQuest newEnemyQuest;
        /// <summary>
        /// Copy of LockScene.OpenQuest taken in Init. While false, quest building, progress updates
        /// and localisation refresh are skipped.
        /// </summary>
        bool isOpen;

        #region init
        public void Init()
        {
            isOpen = LockScene.Instance.OpenQuest;
            if (isOpen)
            {
                // ReadQuestData has to run first, because UpdateListQuest only applies saved
                // progress to quests already in mapQuest.
                ReadQuestData();
                this.UpdateListQuest();
            }
        }
        #endregion

        private void Start()
        {
            // Removing before adding keeps each handler registered at most once on these static
            // events.
            EventManager.OnLanguageChange -= HandleOnLanguageChange;
            EventManager.OnLanguageChange += HandleOnLanguageChange;

            EventManager.OnRestoreData -= HandleOnRestoreData;
            EventManager.OnRestoreData += HandleOnRestoreData;

        }

        private void HandleOnRestoreData()
        {
            // Restored user data rebuilds the whole quest set, so quests pick up the restored
            // progress.
            Init();
        }

        private void OnDestroy()
        {
            // Detaches from the static events, which would otherwise keep calling into this
            // destroyed component.
            EventManager.OnLanguageChange -= HandleOnLanguageChange;
            EventManager.OnRestoreData -= HandleOnRestoreData;
        }
        private void HandleOnLanguageChange()
        {
            // Only quests that appear both in the saved list and in mapQuest are refreshed;
            // finished quests already pruned from the map are skipped.
            if (isOpen)
            {
                Data.Quest quest = BaseUser.Instance.QuestData;
                if (quest != null && quest.List != null)
                {
                    Log.Info("[Quest] Update localize quest");
                    foreach (var item in quest.List)
                    {
                        int idQuest = item.Value.Id;
                        if (mapQuest.ContainsKey(idQuest))
                        {
                            if (mapQuest[idQuest] != null)
                            {
                                mapQuest[idQuest].RefreshLocalize();
                            }
                        }
                    }
                }
            }
        }

        #region read data achievement & quest

        /// <summary>
        /// Rebuilds the achievement map. The old achievement quests are detached before Clear, so
        /// dropped instances stop counting.
        /// </summary>
        public void ReadAchievementData()
        {
            foreach (var item in this.mapAchievement)
            {
                item.Value.CleanEventQuest();
            }

            this.mapAchievement.Clear();
            List<QuestItemData> questItemDatas = Singleton<BaseData>.Instance.GetAllLocalData<QuestItemData>(LocalDataType.QuestAchievement);
            if (questItemDatas != null)
            {
                for (int j = 0; j < questItemDatas.Count; j++)
                {
                    QuestItemData questItemData = questItemDatas[j];
                    if (questItemData != null)
                    {
                        string type = questItemData.QuestType.ToString();
                        BaseQuest quest = GetItemFromType(type);
                        Dictionary<string, AchievementData> achivements = SocialManager.Instance.Achievements.Achievements;

                        string description = questItemData.Description;
                        // The definition's Description is the achievement key in the social
                        // service. Definitions with an unmapped type or an unknown key are
                        // dropped, and unlocked achievements are skipped, so only open ones listen
                        // for events.
                        if (quest != null && achivements.ContainsKey(description))
                        {
                            if (achivements[description].unlock == false)
                            {
                                quest.SetLocalData(questItemData);
                                quest.Init();
                                // Set after Init. CompleteAchievement and IncrementAchievement
                                // pass this field to the social service as the achievement key.
                                quest.description = description;
                                quest.OnFinish = CompleteAchievement;
                                quest.OnIncrement = IncrementAchievement;
                                quest.IsQuestAchievement = true;
                                // Progress resumes from the step stored by the social service
                                // instead of starting at 0.
                                quest.currentCount = achivements[description].step;
                                this.mapAchievement[quest.id] = quest;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches the type name against enum names and returns a new instance. Any unlisted name
        /// gives null, which both readers skip. Note that CAST builds a CaseQuest.
        /// </summary>
        private BaseQuest GetItemFromType(string type)
        {
            BaseQuest quest = null;
            if (type == QUEST_TYPE.KILL.ToString())
            {
                quest = new KillQuest();
            }
            else if (type == QUEST_TYPE.PLAY.ToString())
            {
                quest = new PlayQuest();
            }
            else if (type == QUEST_TYPE.USE.ToString())
            {
                quest = new UseQuest();
            }
            else if (type == QUEST_TYPE.BUY.ToString())
            {
                quest = new BuyQuest();
            }
            else if (type == QUEST_TYPE.CAST.ToString())
            {
                quest = new CaseQuest();
            }
            else if (type == QUEST_TYPE.COMPLETE.ToString())
            {
                quest = new CompleteQuest();
            }
            else if (type == QUEST_TYPE.KILL_BY.ToString())
            {
                quest = new KillByQuest();
            }
            else if (type == QUEST_TYPE.COUNT.ToString())
            {
                quest = new CountQuest();
            }
            else if (type == QUEST_TYPE.SELL.ToString())
            {
                quest = new SellQuest();
            }
            else if (type == QUEST_TYPE.SURVIVAL.ToString())
            {
                quest = new SurvivalQuest();
            }
            return quest;
        }

        /// <summary>
        /// Unlocks the achievement, reports the final count, then calls CompleteAllQuest; in the
        /// subclasses shown that detaches the handlers, so nothing counts afterwards.
        /// </summary>
        void CompleteAchievement(BaseQuest quest)
        {
            SocialManager.Instance.Achievements.UnlockAchievement(quest.description);
            IncrementAchievement(quest);

            quest.CompleteAllQuest();
        }

        void IncrementAchievement(BaseQuest quest)
        {
            // Sends the running total currentCount, not the amount added since the last report.
            SocialManager.Instance.Achievements.IncrementAchievement(quest.description, quest.currentCount);
        }
        #endregion

        #region updata list quest

        /// <summary>
        /// Copies saved progress into matching quests; saved entries without a built quest are
        /// ignored.
        /// </summary>
        public void UpdateListQuest()
        {
            if (isOpen)
            {
                Data.Quest quest = BaseUser.Instance.QuestData;
                if (quest != null && quest.List != null)
                {
                    Log.Info("[Quest] Update list quest");
                    foreach (var item in quest.List)
                    {
                        if (this.mapQuest.ContainsKey(item.Value.Id))
                        {
                            this.mapQuest[item.Value.Id].SetData(item.Value);
                        }
                    }
                    // CancelInvoke first so repeated calls don't stack timers. The prune then runs
                    // right away and every 60 seconds after.
                    CancelInvoke("IEUpdateListQuest");
                    InvokeRepeating("IEUpdateListQuest", 0, 60);
                }
            }
            // Runs even while quests are locked. The previous new-enemy quest is detached before
            // it is replaced, so only one instance listens.
            if (this.newEnemyQuest != null)
            {
                this.newEnemyQuest.CleanEventQuest();
            }
            this.newEnemyQuest = new NewEnemyQuest();
            this.newEnemyQuest.Init();
        }
        void IEUpdateListQuest()
        {
            // The keys are copied because removing from a Dictionary while enumerating it throws.
            List<int> keys = new List<int>(mapQuest.Keys);
            foreach (var key in keys)
            {
                if (mapQuest[key].isFinishAll)
                {
                    mapQuest.Remove(key);
                }
            }
        }
        private void ReadQuestData()
        {
            foreach (var item in this.mapQuest)
            {
                // Old quests are detached before Clear; otherwise they would keep receiving events
                // and counting while unreachable.
                item.Value.CleanEventQuest();
            }
            if (this.newEnemyQuest != null)
            {
                // The new-enemy quest is detached here as well; UpdateListQuest creates its
                // replacement.
                this.newEnemyQuest.CleanEventQuest();
            }
            mapQuest.Clear();
            List<QuestItemData> questItemDatas = Singleton<BaseData>.Instance.GetAllLocalData<QuestItemData>(LocalDataType.QuestNormal);
            if (questItemDatas != null)
            {
                for (int j = 0; j < questItemDatas.Count; j++)
                {
                    QuestItemData questItemData = questItemDatas[j];
                    if (questItemData != null)
                    {
                        string type = questItemData.QuestType.ToString();
                        BaseQuest quest = GetItemFromType(type);
                        if (quest != null)
                        {
                            quest.SetLocalData(questItemData);
                            quest.Init();
                            mapQuest[quest.id] = quest;
                        }
                    }
                }
            }
        }

        public List<BaseQuest> GetQuests()
        {
            // Builds a new list on each call, holding only unfinished quests.
            List<BaseQuest> list = new List<BaseQuest>();
            foreach (var item in this.mapQuest)
            {
                if (!item.Value.isFinishAll)
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }
        #endregion
        public int GetNumberQuest()
        {
            if (this.mapQuest == null)
            {
                return 0;
            }
            // Counts every quest in the map, including finished ones the 60-second prune hasn't
            // removed yet, so it can exceed GetQuests().Count.
            return this.mapQuest.Count;
        }
        /// <summary>
        /// Does the same walk as HandleOnLanguageChange, refreshing text only for quests present in
        /// both the saved list and mapQuest.
        /// </summary>
        void RefreshLocalize()
        {
            if (isOpen)
            {
                Data.Quest quest = BaseUser.Instance.QuestData;
                if (quest != null && quest.List != null)
                {
                    Log.Info("[Quest] Update localize quest");
                    foreach (var item in quest.List)
                    {
                        int idQuest = item.Value.Id;
                        if (mapQuest.ContainsKey(idQuest))
                        {
                            if (mapQuest[idQuest] != null)
                            {
                                mapQuest[idQuest].RefreshLocalize();
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion
}
