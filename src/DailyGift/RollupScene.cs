/*
 * Opens the rollup screen behind a connection check: on success it selects the week tab that holds
 * the user's current rollup day, and on failure it closes the scene.
 */
using Data;
using UnityEngine;
using UnityEngine.UI;


namespace DailyGift
{
    public class RollupScene : SSController
    {
        public CheckWaitConnect checkWait;

        public ShopTabbarWidget tabbar;

        public override void OnEnable()
        {
            base.OnEnable();
            checkWait.CheckConnect(delegate(bool result)
            {
                if (result)
                {
                    LoadData();
                }
                else
                {
                    SSSceneManager.Instance.Close(false);
                }
            });
           
        }

        private void LoadData()
        {
            var dateRollUp = BaseUser.Instance.Daily.Rollup.day_rollup;
            // The day is clamped to the last valid day and then divided by the week length using
            // integer division; day_rollup 30 with 28 days and 7-day weeks becomes 27, which
            // selects tab 3.
            dateRollUp = Mathf.Clamp(dateRollUp, 0, Singleton<BaseData>.Instance.config.DailyGiftMaxNumberDay - 1);
            dateRollUp = dateRollUp / Singleton<BaseData>.Instance.config.DailyGiftWeek;


            tabbar.SetSelected(dateRollUp);
        }

    }
}
