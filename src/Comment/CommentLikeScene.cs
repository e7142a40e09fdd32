using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;

namespace Comment
{
    /// <summary>
    /// The comments of one map, opened with a CommentLikeMapItem: a list of CommentItemUI rows (each row
    /// likes its comment), newest first, with a "show more" row that fetches the next page while the
    /// last page was not empty. A comment typed in (SetMessage, from the input field's end-edit event)
    /// is posted with CommentLikeService, at most once a minute. The item's Callback runs on close.
    /// </summary>
    public class CommentLikeScene : SSController, IEnhancedScrollerDelegate
    {
        const long CommentWaitSeconds = 60;

        public EnhancedScroller scroller;
        public CommentItemUI cellView;

        CommentLikeMapItem data;
        List<CommentItem> comments = new List<CommentItem>();
        int page;
        bool hasMore;
        string message = string.Empty;

        public override void OnSet(object data)
        {
            base.OnSet(data);
            this.data = data as CommentLikeMapItem;
            comments.Clear();
            page = 0;
            hasMore = false;
            message = string.Empty;
            LoadPage();
        }

        public override void OnHide()
        {
            base.OnHide();
            if (data != null && data.Callback != null)
            {
                data.Callback();
            }
        }

        void LoadPage()
        {
            if (data == null)
            {
                return;
            }
            Singleton<CommentLikeService>.Instance.GetComment(data.PlayType, data.MapId, page, list =>
            {
                if (list == null)
                {
                    GlobalFunction.ShowNotifyError();
                    return;
                }
                comments.AddRange(list);
                hasMore = list.Count > 0;
                page++;
                Reload();
            });
        }

        void Reload()
        {
            if (scroller.Delegate == null)
            {
                scroller.Delegate = this;
            }
            else
            {
                scroller.ReloadData();
            }
        }

        public void SetMessage(string message)
        {
            this.message = message ?? string.Empty;
        }

        public void OnClickPostBtn()
        {
            string text = message.Trim();
            if (data == null || text.Length == 0)
            {
                return;
            }
            var likeData = Singleton<CommentLikeService>.Instance.Data;
            if (!likeData.CheckCanComment())
            {
                GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("worldmap/max_number"));
                return;
            }
            Singleton<CommentLikeService>.Instance.CreateComment(data.PlayType, data.MapId, text, comment =>
            {
                if (comment == null)
                {
                    GlobalFunction.ShowNotifyError();
                    return;
                }
                message = string.Empty;
                likeData.SetTimeCommentFuture(Singleton<TimeManager>.Instance.TimeSecondsUTC + CommentWaitSeconds);
                likeData.SaveData();
                comments.Insert(0, comment);
                Reload();
            });
        }

        public void OnClickCloseBtn()
        {
            SSSceneManager.Instance.Close(false);
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return comments.Count + (hasMore ? 1 : 0);
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return 150;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            var cell = scroller.GetCellView(cellView) as CommentItemUI;
            if (dataIndex < comments.Count)
            {
                cell.SetData(comments[dataIndex]);
            }
            else
            {
                cell.SetData((CommentItem)null);
                cell.SetData(LoadPage);
            }
            return cell;
        }
    }
}
