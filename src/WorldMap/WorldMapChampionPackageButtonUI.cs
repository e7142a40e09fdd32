/*
 * Shows the champion package's remaining time as its end in seconds minus TimeManager's current
 * UTC seconds.
 */
using UI;

namespace WorldMap
{
    public class WorldMapChampionPackageButtonUI : BaseButtonUI
    {
        public TimeRemainUI Time;

        public void UpdateTimeRemainUI(long timeEndSeconds)
        {
            this.Time.SetTimeRemain(timeEndSeconds - Singleton<TimeManager>.Instance.TimeSecondsUTC);
        }
    }
}
