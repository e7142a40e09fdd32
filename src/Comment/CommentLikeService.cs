using System;
using System.Collections.Generic;
using Data;
using Gameplay;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Comment
{
    /// <summary>
    /// Client of the comment routes (GameAPI) through GameClient: the comments of a map, page by page and newest
    /// first, a new comment and a like. Data keeps the ids this device liked.
    /// </summary>
    public class CommentLikeService : Singleton<CommentLikeService>
    {
        private CommentLikeData data;

        public CommentLikeData Data
        {
            get
            {
                if (data == null)
                {
                    data = new CommentLikeData();
                    data.LoadAndInsertData<CommentLikeData>();
                }
                return data;
            }
        }

        private JObject Header()
        {
            return BaseUser.Instance.UserInfoData.AuthHeader();
        }

        /// <summary>
        /// callback gets null when the server does not answer with a list.
        /// </summary>
        public void GetComment(PlayType playType, int mapId, int page, Action<List<CommentItem>> callback, bool isShowLoading = true)
        {
            var param = new JObject { { "play_type", (int)playType }, { "map_id", mapId }, { "page", page } };
            GameClient.Instance.Get(GameAPI.CommentGetComment, Header(), param, (result, code) =>
            {
                callback?.Invoke(code == GameClientStatusCode.Success ? Parse<List<CommentItem>>(result) : null);
            }, isShowLoading);
        }

        /// <summary>
        /// Posts a comment under the player's name and language; callback gets the comment as stored, or null.
        /// </summary>
        public void CreateComment(PlayType playType, int mapId, string message, Action<CommentItem> callback, bool isShowLoading = true)
        {
            UserInfo user = BaseUser.Instance.UserInfoData;
            var body = new JObject
            {
                { "play_type", (int)playType },
                { "map_id", mapId },
                { "message", message },
                { "name", user.name },
                { "language", user.language }
            };
            GameClient.Instance.Post(GameAPI.CommentCreateComment, Header(), body, (result, code) =>
            {
                callback?.Invoke(code == GameClientStatusCode.Success ? Parse<CommentItem>(result) : null);
            }, isShowLoading);
        }

        /// <summary>
        /// The server counts one like per player and comment; callback gets the status code.
        /// </summary>
        public void LikeComment(string id, bool isShowLoading, Action<int> callback)
        {
            GameClient.Instance.Post(GameAPI.CommentLikeComment, Header(), new JObject { { "id", id } }, (result, code) =>
            {
                callback?.Invoke(code);
            }, isShowLoading);
        }

        private static T Parse<T>(string json) where T : class
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
