// Stand-in for EnhancedScroller (EnhancedUI.EnhancedScroller): a vertical list that asks its delegate for the number
// of cells, their sizes and their views. It makes the views of all cells (there is no viewport to cull to), one
// under the other in its ScrollRect's content, and keeps the views of a reload to reuse them for the same prefab.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public int dataIndex;
        // the prefab this view was made from
        [NonSerialized] internal EnhancedScrollerCellView prefab;
    }

    [RequireComponent(typeof(ScrollRect))]
    public class EnhancedScroller : MonoBehaviour
    {
        public enum TweenType
        {
            immediate
        }

        IEnhancedScrollerDelegate _delegate;
        [NonSerialized] bool reloadPending;
        readonly List<EnhancedScrollerCellView> activeViews = new List<EnhancedScrollerCellView>();
        readonly List<EnhancedScrollerCellView> recycledViews = new List<EnhancedScrollerCellView>();
        // where each cell starts, from the top of the content
        readonly List<float> cellOffsets = new List<float>();

        // a new delegate makes the scroller reload on its next Update
        public IEnhancedScrollerDelegate Delegate
        {
            get { return _delegate; }
            set
            {
                _delegate = value;
                reloadPending = true;
            }
        }

        // given a content to hold the views when it has none
        public ScrollRect ScrollRect
        {
            get
            {
                var scrollRect = GetComponent<ScrollRect>();
                if (scrollRect.content == null)
                {
                    var container = new GameObject("Container", typeof(RectTransform));
                    container.transform.SetParent(transform, false);
                    scrollRect.content = (RectTransform)container.transform;
                }
                return scrollRect;
            }
        }

        void Update()
        {
            if (reloadPending)
                ReloadData();
        }

        public void ReloadData()
        {
            reloadPending = false;
            foreach (var view in activeViews)
            {
                view.gameObject.SetActive(false);
                recycledViews.Add(view);
            }
            activeViews.Clear();
            cellOffsets.Clear();
            if (_delegate == null)
                return;
            float offset = 0f;
            int count = _delegate.GetNumberOfCells(this);
            for (int i = 0; i < count; i++)
            {
                var view = _delegate.GetCellView(this, i, i);
                view.dataIndex = i;
                view.transform.localPosition = new Vector3(0f, -offset, 0f);
                activeViews.Add(view);
                cellOffsets.Add(offset);
                offset += _delegate.GetCellViewSize(this, i);
            }
        }

        // a recycled view of the prefab, or a new one under the content
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            var view = recycledViews.Find(v => v.prefab == cellPrefab);
            if (view != null)
            {
                recycledViews.Remove(view);
                view.gameObject.SetActive(true);
                return view;
            }
            view = Instantiate(cellPrefab, ScrollRect.content);
            view.prefab = cellPrefab;
            view.gameObject.SetActive(true);
            return view;
        }

        // scrolls the content at once so that the point at cellOffset (0 to 1) of the cell sits at scrollerOffset (0 top,
        // 1 bottom) of the scroller; there is no spacing between cells
        public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0f, float cellOffset = 0f, bool useSpacing = true,
            TweenType tweenType = TweenType.immediate, float tweenTime = 0f, Action jumpComplete = null)
        {
            var content = ScrollRect.content;
            var p = content.localPosition;
            p.y = cellOffsets[dataIndex] + cellOffset * _delegate.GetCellViewSize(this, dataIndex)
                - scrollerOffset * ((RectTransform)transform).rect.height;
            content.localPosition = p;
            jumpComplete?.Invoke();
        }
    }
}
