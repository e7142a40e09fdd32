/*
 * Stores which comment ids the player has liked and a time before which commenting is blocked, as
 * JSON in PlayerPrefs under a single key. Liked ids sit in a dictionary that maps each id to
 * itself, serialized as "l", and the time is serialized as "t". A per-comment like-count cache is
 * ignored by JSON, so it lives only in memory and is filled by SetCacheLike. Lazy getters create
 * either dictionary on first use if it is null.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System;
using Data;

namespace Comment
{
    [Serializable]
    public class CommentLikeData : IData
    {
        [JsonProperty("l")]
        private Dictionary<string, string> _liked;

        [JsonProperty("t")]
        private long timeCommentFuture;

        [JsonIgnore]
        private Dictionary<string, long> cacheLiked;

        [JsonIgnore]
        private Dictionary<string, long> CacheLike
        {
            get
            {
                if(cacheLiked == null)
                {
                    cacheLiked = new Dictionary<string, long>();
                }
                return cacheLiked;
            }
        }

        [JsonIgnore]
        private Dictionary<string, string> Liked
        {
            get
            {
                if(_liked == null)
                {
                    _liked = new Dictionary<string, string>();
                }
                return _liked;
            }
        }

        public long TimeCommentFuture
        {
            get
            {
                return timeCommentFuture;
            }
        }

        public CommentLikeData()
        {
            // ClearData, LoadData and SaveData each use this same string literally.
            this.key = "comment_like_data";
        }

        public bool CheckLikedFromId(string id)
        {
            return Liked.ContainsKey(id);
        }

        public void AddCommentLikeId(string id)
        {
            if(!string.IsNullOrEmpty(id))
            {
                // Indexer assignment instead of Add, so liking the same id twice does not throw;
                // null or empty ids are ignored.
                Liked[id] = id;
            }
        }

        public int GetCount()
        {
            return Liked.Count;
        }

        public void SetTimeCommentFuture(long time)
        {
            timeCommentFuture = time;
        }

        public bool CheckCanComment()
        {
            // Commenting is allowed only when the current UTC seconds are strictly greater than
            // the stored time. With the initial value of 0, any positive time passes.
            return Singleton<TimeManager>.Instance.TimeSecondsUTC > TimeCommentFuture;
        }

        /// <summary>
        /// Returns 0 for an empty id or an id with no cached count. Through the Max in
        /// CommentItemUI, the record's own count is then shown.
        /// </summary>
        public long GetLikeComment(string id)
        {
            
            if (string.IsNullOrEmpty(id))
            {
                return 0;
            }

                if (!CacheLike.ContainsKey(id))
                {
                    return 0;
                }

            return CacheLike[id];
            
        }

        public void SetCacheLike(string id, long number)
        {
            if (!string.IsNullOrEmpty(id))
            {
                    CacheLike[id] = number;
            }
        }

        #region abstract
        public override void ClearData()
        {
            PlayerPrefs.DeleteKey("comment_like_data");
        }

        public override void InitData()
        {
            _liked = new Dictionary<string, string> { };
            this.timeCommentFuture = 0;
        }

        public override void InsertData(IChildrenData data)
        {
            // Copies only the persisted fields from a loaded instance and leaves the cache
            // untouched. Input of any other type is ignored.
            var tmp = data as CommentLikeData;
            if (tmp == null)
                return;

            this._liked = tmp.Liked;
            this.timeCommentFuture = tmp.timeCommentFuture;
        }

        public override string LoadData()
        {
            return PlayerPrefs.GetString("comment_like_data", string.Empty);
        }

        public override void SaveData()
        {
            // Serializes this object, so only the "l" and "t" fields are written.
            PlayerPrefs.SetString("comment_like_data", JsonConvert.SerializeObject(this));
        }
        #endregion
    }
}
