/*
 * For PLAY target quests, adds one to the count at every finished game, won or lost, and shows the
 * current level's target in the localized description.
 */
namespace Quest
{
    public class PlayQuest : BaseQuest
    {
        public PlayQuest()
            : base()
        {

        }

        public override void Init()
        {
            base.Init();
            if (targetType == TARGET_TYPE.PLAY)
            {
                EventManager.FinishGame += HandleFinishGame;
            }
        }

        void HandleFinishGame(bool obj)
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
            if (targetType == TARGET_TYPE.PLAY)
            {
                description = string.Format(GlobalFunction.GetText("quest/play_game"), this.Count);
            }
        }

        public override void CleanEventQuest()
        {
            base.CleanEventQuest();
            if (targetType == TARGET_TYPE.PLAY)
            {
                EventManager.FinishGame -= HandleFinishGame;
            }
        }

        /// <summary>
        /// Detaches the handler after the last level. A later CleanEventQuest removes it again,
        /// which does nothing.
        /// </summary>
        public override void CompleteAllQuest()
        {
            base.CompleteAllQuest();
            if (targetType == TARGET_TYPE.PLAY)
            {
                EventManager.FinishGame -= HandleFinishGame;
            }
        }
    }

}
