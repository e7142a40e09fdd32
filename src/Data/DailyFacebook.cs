/*
 * Per-day counters for daily features, each a child data object with short JSON keys: Facebook
 * invite and share progress with claim flags, a login streak with its rune reward, backup and
 * restore counts, and a rewarded-video allowance. Each class copies its fields from a loaded copy
 * of itself in InsertData and ignores any other type. InitData gives first-run values, and
 * RefreshNewDay resets the day's counts. Limits come from config objects read through
 * Singleton<BaseData> at call time, so that singleton must be loaded before the methods that read
 * it run.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;

namespace Data
{
    /// <summary>
    /// Dùng cho danh sách Facebook Daily
    /// </summary>
    [Serializable]
    public class DailyFacebook : IChildrenData
    {
        /// <summary>
        /// Number of invites made today, stored under JSON key "i". Together with received_invite
        /// it decides whether the invite reward can be claimed.
        /// </summary>
        [JsonProperty(PropertyName = "i")]
        public int invite;
        [JsonProperty(PropertyName = "s")]
        public int share;
        /// <summary>
        /// Set once today's invite reward has been claimed, and cleared by each reset method below.
        /// </summary>
        [JsonProperty(PropertyName = "ir")]
        public bool received_invite;
        [JsonProperty(PropertyName = "sr")]
        public bool received_share;
        public DailyFacebook()
        {
        }


        public void ClearData()
        {
            invite = share = 0;
            received_invite = received_share = false;
        }

        /// <summary>
        /// Same reset as ClearData and InitData: both counts go to zero and both claim flags are
        /// cleared, so a new day starts with nothing claimable.
        /// </summary>
        public void RefreshNewDay()
        {
            invite = share = 0;
            received_invite = received_share = false;
        }

        public override void InitData()
        {
            invite = share = 0;
            received_invite = received_share = false;

        }


        /// <summary>
        /// Copies all four fields from a loaded instance. A null or different type leaves the
        /// current values untouched.
        /// </summary>
        public override void InsertData(IChildrenData data)
        {
            DailyFacebook item = data as DailyFacebook;
            if (item != null)
            {
                invite = item.invite;
                share = item.share;
                received_invite = item.received_invite;
                received_share = item.received_share;
            }
        }

        public int CheckCanReceiveInvite(int maxInvite)
        {
            // Returns 1 or 0 rather than a bool. The reward is claimable only with at least one
            // invite, no more than maxInvite, and no claim yet. With maxInvite 5, an unclaimed
            // invite of 3 gives 1, while 6 or 0 gives 0.
            return invite > 0 && invite <= maxInvite && received_invite == false ? 1 : 0;
        }
        public int CheckCanReceiveShare(int maxShare)
        {
            // Same rule as the invite check, applied to share and received_share.
            return share > 0 && share <= maxShare && received_share == false ? 1 : 0;
        }
    }


    /// <summary>
    /// Lưu trữ điểm danh đăng nhập mỗi ngày
    /// </summary>
    [Serializable]
    public class RollupData : IChildrenData
    {
        [JsonProperty(PropertyName = "d")]
        public int day_rollup;
        [JsonProperty(PropertyName = "r")]
        public bool received;
        /// <summary>
        /// Rune chosen for the streak reward, where -1 means none has been chosen yet. It is
        /// private but serialized under key "0", so the choice survives a save and reload.
        /// </summary>
        [JsonProperty(PropertyName = "0")]
        private int runeRandomId = -1;
        public RollupData() : base()
        {
        }

        /// <summary>
        /// On the first read while the value is unset, picks a random RuneType, then keeps
        /// returning that same id.
        /// </summary>
        public int RuneRandomId
        {
            get
            {
                if (runeRandomId < 0)
                {
                    runeRandomId = (int)GlobalFunction.RandomEnumValue<RuneType>();
                }
                return runeRandomId;
            }
        }


        /// <summary>
        /// Unlike InitData, leaves runeRandomId as it is.
        /// </summary>
        public void ClearData()
        {
            day_rollup = 0;
            received = false;
        }


        public override void InitData()
        {
            received = false;
            day_rollup = 0;
            runeRandomId = -1;
        }

        public override void InsertData(IChildrenData data)
        {
            RollupData item = data as RollupData;
            if (item != null)
            {
                received = item.received;
                day_rollup = item.day_rollup;
                // A saved value below zero is replaced at once by a random rune, so after an
                // insert from a RollupData the id is never -1.
                runeRandomId = item.runeRandomId;
                if (runeRandomId < 0)
                {
                    runeRandomId = (int)GlobalFunction.RandomEnumValue<RuneType>();
                }
            }
        }
        public int CheckCanReceiveRollup()
        {
            // Returns 1 while today's gift is unclaimed, whatever day of the streak it is.
            return received == false ? 1 : 0;
        }
        public bool CheckCanReceive(int index)
        {
            // True only for the slot equal to day_rollup, the next day in the streak, and only
            // while today is unclaimed.
            return received == false && index == day_rollup;
        }

        public bool CheckReceived(int id)
        {
            // Slots before day_rollup count as already claimed. For example, day_rollup 3 marks
            // ids 0 to 2.
            return id < day_rollup;
        }

        internal void RefreshNewDay()
        {
            received = false;
            // Wraps the streak. With DailyGiftMaxNumberDay 7, a day_rollup of 7 restarts at 0 and
            // a new rune is rolled for the next cycle. Below 7 the day is kept and only the claim
            // flag is cleared.
            if (day_rollup >= Singleton<BaseData>.Instance.config.DailyGiftMaxNumberDay)
            {
                day_rollup = 0;
                runeRandomId = (int)GlobalFunction.RandomEnumValue<RuneType>();
            }
        }
    }

    public class DailyBackupAndRestore : IChildrenData
    {
        [JsonProperty(PropertyName = "b")]
        public int number_backup;
        [JsonProperty(PropertyName = "r")]
        public int number_restore;
        public DailyBackupAndRestore()
        {
        }

        public override void InsertData(IChildrenData data)
        {
            base.InsertData(data);
            DailyBackupAndRestore item = data as DailyBackupAndRestore;
            if (item == null)
            {
                return;
            }
            number_backup = item.number_backup;
            number_restore = item.number_restore;
        }


        public override void InitData()
        {
            base.InitData();
            number_backup = number_restore = 0;
        }

        internal void RefreshNewDay()
        {
            number_backup = number_restore = 0;
        }

        public bool CheckCanBackup()
        {
            // Allowed while today's backups are below the configured maximum. For example, a max
            // of 3 allows counts 0, 1 and 2.
            return number_backup < Singleton<BaseData>.Instance.configBackupAndRestore.MaxNumberBackup;
        }

        public bool CheckCanRestore()
        {
            // Same rule for restores against MaxNumberRestore.
            return number_restore < Singleton<BaseData>.Instance.configBackupAndRestore.MaxNumberRestore;
        }
    }


    public class DailyAds : IChildrenData
    {
        /// <summary>
        /// Reward videos still available today. It is serialized under key "0", while the public
        /// property is JSON-ignored, so the value is written only once.
        /// </summary>
        [JsonProperty(PropertyName = "0")]
        private int numberRewardVideo;
        public DailyAds()
        {

        }

        [JsonIgnore]
        public bool IsCanReward
        {
            // True while at least one reward video remains.
            get { return numberRewardVideo > 0; }
        }

        [JsonIgnore]
        public int NumberRewardVideo
        {
            get
            {
                return numberRewardVideo;
            }

            set
            {
                numberRewardVideo = value;
            }
        }

        public void SetNumberRewardVideo(int number)
        {
            numberRewardVideo = number;
        }


        public override void InsertData(IChildrenData data)
        {
            base.InsertData(data);
            DailyAds item = data as DailyAds;
            if (item == null)
            {
                return;
            }
            NumberRewardVideo = item.NumberRewardVideo;
        }

        public override void InitData()
        {
            base.InitData();
            // The first-run value equals the daily reset: the configured maximum of reward videos.
            RefreshNewDay();
        }

        internal void RefreshNewDay()
        {
            // Refills the allowance to the full daily maximum instead of zeroing a counter, unlike
            // the other daily classes here.
            NumberRewardVideo = Singleton<BaseData>.Instance.config.RewardMaxNumberVideoReward;
        }
    }
}
