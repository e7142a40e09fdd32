/*
 * Scores a tournament match from game events: each kill adds that enemy id's points from config,
 * and each early wave call adds a per-second bonus. A one-second InvokeRepeating counts play time.
 * Init must run first with isActive true: it finds the score label, subscribes the event handlers
 * and sizes the per-enemy lists. HandleStartGame resets the counters and tells the service the
 * match began. HandleFinishGame sends the result once per start, and only when at least one enemy
 * was killed.
 */
using Data;
using SocialTD2;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;

namespace Tournament
{
    public class TournamentGamePlay : SingletonMonoBehaviour<TournamentGamePlay>
    {
        //Tournament
        public List<int> listHero = new List<int>();
        /// <summary>
        /// Both lists are indexed by enemy id and hold MaxNumberEnemy entries, filled by Init.
        /// </summary>
        private List<int> listScore = new List<int>();
        private List<int> listEnemyKill = new List<int>();
        private ObscuredFloat score;
        private ObscuredInt timeNextWaveCalledEarly;
        private Text scoreLb;
        private ObscuredInt playTime;
        private ObscuredInt wave;
        private ObscuredFloat scoreCallWaveEarly;
        private bool canUpdateData;
        private UserInfo info;

        /// <summary>
        /// The setter also refreshes the label, so it needs scoreLb from Init.
        /// HandleIsNextWaveCalledEarly writes the field directly, so the label is not refreshed
        /// there.
        /// </summary>
        public ObscuredFloat Score
        {
            get { return score; }
            set
            {
                score = value;
                scoreLb.text = score.ToString();
            }
        }

        public void Init(bool isActive)
        {
            info = BaseUser.Instance.UserInfoData;
            // The label is found by tag. If it is missing, no handlers are subscribed and the
            // lists stay empty.
            GameObject go = GameObject.FindGameObjectWithTag("TournamentScore");
            if (go)
            {
                scoreLb = go.GetComponent<Text>();
            }
            if (scoreLb != null)
            {
                scoreLb.transform.parent.gameObject.SetActive(isActive);
                if (isActive)
                {
                    // Handle event
                    EventManager.UnitKillAnEnemy += HandleUnitKillAnEnemy;
                    EventManager.IsNextWaveCalledEarly += HandleIsNextWaveCalledEarly;
                    EventManager.FinishGame += HandleFinishGame;
                    EventManager.StartGame += HandleStartGame;
                    
                    var dicScore = Singleton<TournamentService>.Instance.Config.score.enemy_score;
                    this.scoreCallWaveEarly = Singleton<TournamentService>.Instance.Config.score.score_per_second_call_wave_early;

                    listScore.Clear();
                    listEnemyKill.Clear();
                    scoreLb.text = 0.ToString();
                    // Enemy ids absent from enemy_score are worth 0. With MaxNumberEnemy 3 and
                    // enemy_score {0:10, 2:5}, listScore becomes [10, 0, 5] and listEnemyKill
                    // becomes [0, 0, 0].
                    for (int i = 0; i < Singleton<BaseData>.Instance.configGuide.MaxNumberEnemy; i++)
                    {
                        if (dicScore.ContainsKey(i))
                        {
                            this.listScore.Add(dicScore[i]);
                        }
                        else
                        {
                            this.listScore.Add(0);
                        }
                        
                        this.listEnemyKill.Add(0);
                    }
                }            
            }
        } 
        
        public TournamentResultSceneData GetResultEndGameData()
        {        
            var data = new TournamentResultSceneData();
            data.Wave = wave;
            data.Score = score;
            data.BestScore = Singleton<TournamentService>.Instance.Data.BestScore;
            // EnemiesKilled is the total across all enemy ids.
            for (int i = 0; i < listEnemyKill.Count; i++)
            {
                data.EnemiesKilled += listEnemyKill[i];
            }
            
            return data;
        }

        /// <summary>
        /// Once set, the kill and wave handlers stop counting until the next HandleStartGame.
        /// </summary>
        bool isEndGame = false;
        
        private void HandleFinishGame(bool isVictory)
        {
            isEndGame = true;
            // canUpdateData is set only in HandleStartGame, so only the first finish after a start
            // goes past here.
            if (canUpdateData)
            {
                canUpdateData = false;
            }
            else
            {
                return;
            }
            
            Log.Info("[TOURNAMENT] End game tournament time: " + playTime);
            int sum = 0;
            // The loop only tests whether any kill happened and stops at the first positive count.
            foreach (var enemyKill in listEnemyKill)
            {
                sum += enemyKill;
                if (sum > 0)
                {
                    break;
                }
            }

            // A match with no kills is neither sent nor counted toward the best score.
            if (sum > 0)
            {
                var gamePlayData = new GamePlayData();
                gamePlayData.wave = wave;
                gamePlayData.time_call_wave_early = timeNextWaveCalledEarly;
                for (int i = 0; i < listEnemyKill.Count; i++)
                {
                    if (listEnemyKill[i] > 0)
                    {
                        // Only non-zero kill counts are written, keyed by enemy id.
                        gamePlayData.monster_killed[i] = listEnemyKill[i];
                    }
                }
                gamePlayData.play_time = playTime;
                gamePlayData.used_heroes = new List<int>(listHero);
                //Update best score
                Singleton<TournamentService>.Instance.Data.BestScore = Mathf.Max(Singleton<TournamentService>.Instance.Data.BestScore, score);
                Singleton<TournamentService>.Instance.Data.SaveData();

                Singleton<TournamentService>.Instance.UpdateRanking(JsonConvert.SerializeObject(gamePlayData), resultUpdateRanking =>
                {
                    if (!resultUpdateRanking)
                    {
                        // A failed ranking update is only logged.
                        Log.Error("[Tournament] Update player data fail");
                    }
                }, false);
            }

            SocialTD2.TDAnalytics analytics = SocialTD2.SocialManager.Instance.Analytics;        
            analytics.LogEvent("tournament_score_map", "score", score);
        }

        private void HandleStartGame()
        {
            Log.Info("[TOURNAMENT] Start game tournament");

            //Reset
            Score = 0;
            timeNextWaveCalledEarly = 0;
            playTime = 0;
            wave = 0;

            canUpdateData = true;
            listHero = new List<int>(Gameplay.GameData.Instance.listIdHero);
            isEndGame = false;
            
            // Cancelling first keeps a restart from running two timers at once.
            CancelInvoke("IncrementTime");
            InvokeRepeating("IncrementTime", 0f, 1f);
            
            //begin tournament
            SSSceneManager.Instance.ShowLoading(0f, 0f, false, null, 0.5f);
            Singleton<TournamentService>.Instance.StartGame(result =>
            {
                SSSceneManager.Instance.HideLoading(false);
                if (!result)
                {
                    // If the service cannot start the match, the player is sent home with an error
                    // popup.
                    SSSceneManager.Instance.GoHome();
                    GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/error"));
                }
            }, false);

            SocialTD2.TDAnalytics analytics = SocialTD2.SocialManager.Instance.Analytics;        
            analytics.LogEvent("tournament_play");
        }

        private void IncrementTime()
        {
            playTime++;
        }

        /// <summary>
        /// Each early call adds one wave and timeRemain times the per-second score; 7 seconds at
        /// 2.5 per second adds 17.5. Waves are counted only here.
        /// </summary>
        private void HandleIsNextWaveCalledEarly(int timeRemain)
        {
            if (!isEndGame)
            {
                timeNextWaveCalledEarly += timeRemain;
                wave++;
                score += timeRemain*scoreCallWaveEarly;
            }
        }

        private void HandleUnitKillAnEnemy(Unit.BaseEnemy enemy, Unit.BaseUnit ally)
        {
            if (!isEndGame)
            {
                // enemy.id indexes both lists, so it must be below MaxNumberEnemy.
                listEnemyKill[enemy.id]++;
                Score += listScore[enemy.id];
            }
        }

        void OnDestroy()
        {
            // Removing a handler that was never added has no effect.
            EventManager.UnitKillAnEnemy -= HandleUnitKillAnEnemy;
            EventManager.IsNextWaveCalledEarly -= HandleIsNextWaveCalledEarly;
            EventManager.StartGame -= HandleStartGame;
            EventManager.FinishGame -= HandleFinishGame;
        }
    }
}
