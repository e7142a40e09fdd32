/*
 * Defines the comment record read from JSON with short numeric keys, and the scroller cell that
 * shows either one comment or a show-more row. SetData(CommentItem) fills the labels and hides the
 * show-more object. SetData(Action) turns the cell into a show-more row whose click runs the
 * stored callback. A like goes through the shared CommentLikeService data: the id is recorded in
 * memory, the count label is raised, then the server request is sent. On success the count is
 * cached and the like data saved.
 */
using System;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;


namespace Comment
{
    public class CommentItem
    {
        /// <summary>
        /// Serialized under the keys "0" to "5" rather than the field names.
        /// </summary>
        [JsonProperty("0")]
        public string id;

        [JsonProperty("1")]
        public string language;

        /// <summary>
        /// Holds a number as text; SetData parses it with long.Parse and shows an empty label if
        /// parsing fails.
        /// </summary>
        [JsonProperty("2")]
        public string time;

        [JsonProperty("3")]
        public long number_likes;

        [JsonProperty("4")]
        public string player_name;

        [JsonProperty("5")]
        public string message;
    }

    public class CommentShowItem : CommentItem
    {
        
    }

    public class CommentItemUI : EnhancedScrollerCellView
    {
        public Text TimeLb;
        public Text NameLb;
        public Text CommentLb;
        public Text LikeLb;
        public Button LikeBtn;
        public GameObject ShowMoreGo;

        private CommentItem data;
        private Action callback = null;

        public void SetData(CommentItem data)
        {
            this.data = data;

            // Hidden on every fill, so a cell last used as a show-more row no longer shows that
            // object.
            ShowMoreGo.SetActive(false);

            if (data == null)
            {
                this.TimeLb.text = LikeLb.text = CommentLb.text = NameLb.text = string.Empty;
                return;
            }

            try
            {
                TimeLb.text = Singleton<TimeManager>.Instance.GetTimeFormatToYYYYMMdd(long.Parse(this.data.time));
            } 
            catch
            {
                TimeLb.text = string.Empty;
            }

            NameLb.text = this.data.player_name;
            CommentLb.text = this.data.message;
            // Shows the larger of the cached count and the record's count, e.g. cache 5 and record
            // 3 gives "5".
            this.LikeLb.text = Mathf.Max((float)Singleton<CommentLikeService>.Instance.Data.GetLikeComment(data.id), (float)this.data.number_likes).ToString();

            GlobalFunction.SetStateButton(LikeBtn, CheckCanLike(), Color.white);
        }

        void SetStateButton(Button btn, bool isEnable)
        {
            btn.interactable = isEnable;
        }

        public void SetData(Action callback)
        {
            this.callback = callback;
            ShowMoreGo.SetActive(true);
        }

        public void OnClickShowMoreBtn()
        {
            callback?.Invoke();
        }
        public void OnClickLikeBtn()
        {
            if(this.CheckCanLike())
            {
                var likeData = Singleton<CommentLikeService>.Instance.Data;
                // Recorded before the request, so CheckCanLike rejects a second tap at once. The
                // like list is only saved to storage when the server reports success.
                Singleton<CommentLikeService>.Instance.Data.AddCommentLikeId(data.id);
                this.UpdateLikeUI();

                if(this.data != null)
                {
                    Singleton<CommentLikeService>.Instance.LikeComment(this.data.id, false, (code) =>
                    {
                        if (code == GameClientStatusCode.Success)
                        {
                            // Caches the count after the local increment, so a later SetData shows
                            // at least this number even if the record comes back with the old
                            // count.
                            likeData.SetCacheLike(this.data.id, this.data.number_likes);
                            Singleton<CommentLikeService>.Instance.Data.SaveData();
                        }
                    });
                }
            }
            else
            {
                GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/liked_comment"));
            }

        }

        void UpdateLikeUI()
        {
            // Raises the count locally, e.g. 3 becomes 4. SetData then redraws the label and
            // passes false as the like button state, because the id is now in the liked list.
            data.number_likes += 1;
            this.SetData(data);
        }



        bool CheckCanLike()
        {
            return !Singleton<CommentLikeService>.Instance.Data.CheckLikedFromId(data.id);
        }

    }
}
