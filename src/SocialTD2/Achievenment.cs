/*
 * Keeps a local table of achievement records keyed by id, filled either from the achievements the
 * social platform loads or, through reflection, from the achievement fields of GPGSIds. Unlocks
 * report progress to the platform and mark a record only after a successful reply. Increments only
 * add to a record's step count, and FlushAchievements later sends them to Play Games and clears
 * each step when the reply arrives. Most platform calls run only while SocialManager reports the
 * local user as authenticated, and a successful ResetAllAchievement rebuilds the table from the
 * platform.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Quest;

namespace SocialTD2
{
    [Serializable]
    public class AchievementData
    {
        public string id;

        /// <summary>
        /// Set from the platform's completed flag or after a successful ReportProgress;
        /// FlushAchievements skips records where this is true.
        /// </summary>
        public bool unlock = false;

        /// <summary>
        /// Pending increment count: loaded from percentCompleted, grown by IncrementAchievement,
        /// then sent and set back to zero by FlushAchievements.
        /// </summary>
        public int step = 0;
    }

    public class TDAchievements
    {
        private int totalScore;

        private int totalStars;

        public bool IsOpen;

        public int TotalScore { get { return totalScore; } }

        public int TotalStars { get { return totalStars; } }


        /// <summary>
        /// Progress value passed to Social.ReportProgress when unlocking.
        /// </summary>
        float exp = 100;

        /// <summary>
        /// Values are records held by reference, so callbacks that change a record's fields update
        /// the table without writing to the dictionary again.
        /// </summary>
        Dictionary<string, AchievementData> mAchievements = new Dictionary<string, AchievementData>();

        public Dictionary<string, AchievementData> Achievements { get { return mAchievements; } }

        public void ShowAchievementsUI()
        {
            if (SocialManager.Instance.Authenticated)
                Social.ShowAchievementsUI();
            else
                Log.Info("[Achievement] Not Autheticated");
        }

        internal void Init()
        {
            IsOpen = SingletonMonoBehaviour<LockScene>.Instance.IsTest == false && SingletonMonoBehaviour<LockScene>.Instance.OpenAchievements;
            Log.Error("[Achievenment] Close achievement");
            IsOpen = false;
            if (IsOpen)
                AddKeyAchievement(() =>
                {
                    //load du lieu tu tren google
                    SingletonMonoBehaviour<QuestManager>.Instance.ReadAchievementData();
                });



        }

        /// <summary>
        /// The table is cleared at once but refilled only when the asynchronous load replies, so it
        /// stays empty in between. The callback runs even when the result is null. A repeated id
        /// keeps the last record.
        /// </summary>
        public void AddKeyAchievement(System.Action callback)
        {
            mAchievements.Clear();
            Social.LoadAchievements(result =>
            {
                if (result != null)
                {
                    foreach (var achievement in result)
                    {
                        AchievementData data = new AchievementData();
                        data.id = achievement.id;
                     
                        // The cast truncates, so 42.7 percent becomes a step of 42.
                        data.step = (int)achievement.percentCompleted;

                        data.unlock = achievement.completed;
                        mAchievements[achievement.id] = data;

                    }
                }
                if (callback != null)
                    callback();

            });
        }

        /// <summary>
        /// Needs no platform: each public static GPGSIds field whose name contains "achievement_"
        /// adds a locked record whose id is the field's value.
        /// </summary>
        public void AddKeyAchievementEditor()
        {
            mAchievements.Clear();
            Type type = typeof(GPGSIds);

            foreach (var fi in type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            {
                var key = fi.Name;
                if (key != null && key.ToString().Contains("achievement_"))
                {
                    object value = fi.GetValue(null);
                    AchievementData data = new AchievementData();
                    data.id = value.ToString();
                    data.unlock = false;
                    mAchievements[value.ToString()] = data;
                }
            }
        }

        /// <summary>
        /// An id missing from the table, or an unauthenticated user, makes this a no-op apart from
        /// the log line. The record is marked unlocked only in the success callback.
        /// </summary>
        public void UnlockAchievement(string achId)
        {
            Log.Info("UNLOCK achievement: " + achId);
            if (SocialManager.Instance.Authenticated && mAchievements.ContainsKey(achId))
            {
                Social.ReportProgress(achId, exp, success => {
                    if (success)
                    {
                        mAchievements[achId].unlock = true;
                        Log.Info("Unlock achievenment complete");
                    }
                });
            }
            return;
        }

        public void UnlockallAchievement()
        {
            foreach (var item in mAchievements)
            {
                UnlockAchievement(item.Key);
            }
        }

        /// <summary>
        /// Changes only the local record: a step of 3 plus 2 steps gives 5. Ids not in the table
        /// are ignored.
        /// </summary>
        public void IncrementAchievement(string achId, int steps)
        {
            if (mAchievements.ContainsKey(achId))
            {
                steps += mAchievements[achId].step;
                mAchievements[achId].step=steps;
            }

            return;
      
        }

        /// <summary>
        /// Casts Social.Active to PlayGamesPlatform, so that platform must be the active one. Only
        /// locked records with a positive step are sent.
        /// </summary>
        public void FlushAchievements()
        {
            if (SocialManager.Instance.Authenticated)
            {
                PlayGamesPlatform gpg = (PlayGamesPlatform)Social.Active;
                foreach (string key in mAchievements.Keys)
                {
                    AchievementData data = mAchievements[key];
                    if (data.unlock == false && data.step > 0)
                    {
                        gpg.IncrementAchievement(key, data.step, success =>
                        {
                            // The reply zeroes the step, so a later flush does not send the same
                            // increment again.
                            data.step = 0;
                        });
                    }
                }
            }
        }

        public void ResetAllAchievement()
        {
            if (SocialManager.Instance.Authenticated)
            {
                // On success the table is cleared and reloaded from the platform with no follow-up
                // callback.
                UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ResetAllAchievements(result =>
                {
                    Log.Info("[Achievement] Reset all achievement: " + result);
                    if (result)
                    {
                        mAchievements.Clear();
                        AddKeyAchievement(null);
                    }
                });
            }
        }
    }
}
