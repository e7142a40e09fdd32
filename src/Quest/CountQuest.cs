/*
 * Holds two kinds of quest chosen by targetType. STARS copies the user's total star count into the
 * quest count after each map completion. WAVE checks whether every early-wave call in a game
 * reported a positive value, and sets the count to 1 or 0 when that game finishes.
 */
using UnityEngine;
using Data;

namespace Quest
{
    public class CountQuest : BaseQuest
    {
        public int value = new int();
        public bool check = true;

        public CountQuest() : base()
        {

        }

        public override void Init()
        {
            base.Init();
            if (targetType == TARGET_TYPE.STARS)
            {
                EventManager.CompleteMap += OnCompleteMap;
            }
            else if (targetType == TARGET_TYPE.WAVE)
            {
                EventManager.IsNextWaveCalledEarly += OnIsNextWaveCalledEarly;
                EventManager.StartGame += HandleStartGame;
                EventManager.FinishGame += HandleFinishGame;
            }
        }

        void HandleFinishGame(bool isVictory)
        {
            // This assigns rather than adds, so a game that fails the check sets progress back to
            // 0. With a target of 1, a single passing game finishes the level.
            this.currentCount = check ? 1 : 0;
        }

        void HandleStartGame()
        {
            this.check = true;
        }

        /// <summary>
        /// Once false, check stays false until the next StartGame, because it is only recomputed
        /// while it is still true.
        /// </summary>
        void OnIsNextWaveCalledEarly(int early)
        {
            if (check)
                check = early > 0;
        }

        void OnCompleteMap(int idMap, int star)
        {
            // An absolute value, not an increment: 27 stars in total sets the count to 27,
            // whatever this map earned.
            currentCount = BaseUser.Instance.MoneyData.Star;
        }

        public override void CleanEventQuest()
        {
            base.CleanEventQuest();
            if (targetType == TARGET_TYPE.STARS)
            {
                EventManager.CompleteMap -= OnCompleteMap;
            }
            else if (targetType == TARGET_TYPE.WAVE)
            {
                EventManager.IsNextWaveCalledEarly -= OnIsNextWaveCalledEarly;
                EventManager.StartGame -= HandleStartGame;
                EventManager.FinishGame -= HandleFinishGame;
            }
        }

        public override void CompleteAllQuest()
        {
            base.CompleteAllQuest();
            if (targetType == TARGET_TYPE.STARS)
            {
                EventManager.CompleteMap -= OnCompleteMap;
            }
            else if (targetType == TARGET_TYPE.WAVE)
            {
                EventManager.IsNextWaveCalledEarly -= OnIsNextWaveCalledEarly;
                EventManager.StartGame -= HandleStartGame;
                EventManager.FinishGame -= HandleFinishGame;
            }
        }
    }

}
