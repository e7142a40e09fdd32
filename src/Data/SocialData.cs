/*
 * Saves Facebook like and join progress, and whether each reward has been collected, inside a
 * SocialData wrapper stored as JSON under the PlayerPrefs key "social_data". InitData creates the
 * nested FacebookData if needed and zeroes it. InsertData copies loaded values into that existing
 * object.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Data
{
    [System.Serializable]
    public class SocialData : IData
    {
        [JsonProperty("f")]
        public FacebookData facebook;

        public SocialData()
        {

        }

        public override void InitData()
        {
            if (facebook == null) facebook = new FacebookData();
            facebook.InitData();
        }

        /// <summary>
        /// Expects InitData to have created facebook already, because the loaded values are copied
        /// into it rather than replacing it. A source of another type is ignored.
        /// </summary>
        public override void InsertData(IChildrenData data)
        {
            var socialData = data as SocialData;
            if (socialData != null)
            {
                facebook.InsertData(socialData.facebook);
            }
        }

        public override void ClearData()
        {
            PlayerPrefs.DeleteKey("social_data");
        }

        public override string LoadData()
        {
            return PlayerPrefs.GetString("social_data", string.Empty);
        }

        public override void SaveData()
        {
            PlayerPrefs.SetString("social_data", JsonConvert.SerializeObject(this));
        }
    }

    [System.Serializable]
    public class FacebookData : IChildrenData
    {
        [JsonProperty("l")]
        public int like;
        [JsonProperty("lr")]
        public bool received_like;

        [JsonProperty("j")]
        public int join;
        [JsonProperty("jr")]
        public bool received_join;

        public FacebookData()
        {
        }


        /// <summary>
        /// Zeroes the counters and flags in memory only; it does not touch PlayerPrefs.
        /// </summary>
        public void ClearData()
        {
            like = join = 0;
            received_join = received_like = false;
        }

        public override void InitData()
        {
            like = join = 0;
            received_join = received_like = false;
        }

        public override void InsertData(IChildrenData data)
        {
            var fbData = data as FacebookData;
            if (fbData != null)
            {
                like = fbData.like;
                received_like = fbData.received_like;

                join = fbData.join;
                received_join = fbData.received_join;
            }
        }

        /// <summary>
        /// Returns 1 when the like count is positive, within maxLike, and its reward has not been
        /// collected; otherwise it returns 0. With a maximum of 5, a count of 3 gives 1 and a count
        /// of 6 gives 0.
        /// </summary>
        public int CheckCanReceiveLike(int maxLike)
        {
            return (like > 0 && like <= maxLike && !received_like) ? 1 : 0;
        }

        /// <summary>
        /// Applies the same rule to the join count and its received flag.
        /// </summary>
        public int CheckCanReceiveJoin(int maxJoin)
        {
            return (join > 0 && join <= maxJoin && !received_join) ? 1 : 0;
        }
    }
}
