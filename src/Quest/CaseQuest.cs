/*
 * For HERO target quests, adds one to the count each time a HeroSkill event is raised, and shows
 * the current level's target in the localized description. The handler is removed on cleanup or
 * once all levels are done.
 */
using UnityEngine;
using System;

namespace Quest
{
    public class CaseQuest : BaseQuest
    {
        public CaseQuest()
            : base()
        {

        }

        public override void Init()
        {
            base.Init();
            if (targetType == TARGET_TYPE.HERO)
            {
                EventManager.HeroSkill += OnHeroSkill;
            }
        }

        /// <summary>
        /// The event argument is not read, so every cast counts.
        /// </summary>
        void OnHeroSkill(int arg)
        {
            currentCount++;
        }

        public override void SetData(Data.QuestItem data)
        {
            base.SetData(data);
        }

        public override void RefreshLocalize()
        {
            base.RefreshLocalize();
            if (targetType == TARGET_TYPE.HERO)
            {
                description = string.Format(GlobalFunction.GetText("quest/case_ulti_hero"), this.Count);
            }
        }

        public override void CleanEventQuest()
        {
            base.CleanEventQuest();
            if (targetType == TARGET_TYPE.HERO)
            {
                EventManager.HeroSkill -= OnHeroSkill;
            }
        }
        public override void CompleteAllQuest()
        {
            base.CompleteAllQuest();
            if (targetType == TARGET_TYPE.HERO)
            {
                EventManager.HeroSkill -= OnHeroSkill;
            }
        }
    }

}
