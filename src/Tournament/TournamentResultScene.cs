/*
 * Shows the stats of a finished tournament run and pauses the game while they are on screen. OnSet
 * keeps the passed TournamentResultSceneData and sets three labels to 0. OnShow fills all four
 * labels from that data and then sets time scale to 0. OnDisable sets time scale back to 1 and
 * sends the player home. IShowEffectScore is a coroutine that counts a label up to a value in
 * steps of 0.1 seconds.
 */
using Gameplay;
using System.Collections;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Tournament
{
    public class TournamentResultScene : SSController
    {
        private TournamentResultSceneData data;
        public Text WaveLb;
        public Text EnemiesKilledLb;
        public Text ScoreLb;
        public Text BestScoreLb;

        public override void OnSet(object data)
        {
            base.OnSet(data);
            // The `as` cast gives null when the argument is of another type, so LoadUI returns
            // early and the zeroed labels stay. BestScoreLb is not zeroed here.
            this.data = data as TournamentResultSceneData;
            ScoreLb.text = WaveLb.text = EnemiesKilledLb.text = 0.ToString();
        }

        public override void OnShow()
        {
            base.OnShow();
            LoadUI();
        }

        public override void OnDisable()
        {
            base.OnDisable();
            // Time scale is restored before going home because LoadUI set it to 0; without this
            // step, the screens that follow would run frozen.
            GlobalFunction.SetTimeScale(1f);
            SSSceneManager.Instance.GoHome();
        }

        public void OnClickBtn()
        {
            SSSceneManager.Instance.Close(false);
        }

        private void LoadUI()
        {
            if (data == null)
            {
                return;
            }
            WaveLb.text = data.Wave.ToString();
            EnemiesKilledLb.text = data.EnemiesKilled.ToString();
            ScoreLb.text = data.Score.ToString();
            BestScoreLb.text = data.BestScore.ToString();
            // Pausing comes after the labels are filled, so the run stays stopped for as long as
            // this screen is shown.
            GlobalFunction.SetTimeScale(0f);
        }

        /// <summary>
        /// The label first shows a running total, then the exact value. For value 250 with no
        /// delay, deltaGem = (int)(250 * 0.1 / 1) = 25, so the label reads 0, 25, 50 and so on
        /// every 0.1 s, then "250". When value is 0 or less, the label is only activated and the
        /// sound played.
        /// </summary>
        private IEnumerator IShowEffectScore(float value, Text gemLb, float timeDelay)
        {
            if (timeDelay > 0)
            {
                yield return new WaitForSeconds(timeDelay);
            }
            float time = 1f;
            float deltaTime = 0.1f;
            int deltaGem = 0;
            gemLb.gameObject.SetActive(true);
            SingletonMonoBehaviour<SoundManager>.Instance.PlayUISound(SoundManager.UI_SOUND.GEM_COUNT);
            float gem = value;
            if (gem > 0)
            {
                // The int cast drops fractions, so the steps can fall short of the value; the
                // assignment after the loop always ends on the exact amount.
                deltaGem = (int)(gem * deltaTime / time);
                for (int i = 0; i < time / deltaTime; i++)
                {
                    gemLb.text = (deltaGem * i).ToString();
                    yield return new WaitForSeconds(deltaTime);
                }
                gemLb.text = gem.ToString();
            }
        }
    }
}
