using UnityEngine;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;
using Data;
using Encyclopedia;

/// <summary>
/// Tip list and detail panel; the scroller asks this delegate for the cell count, size and views.
/// </summary>
public class GameplayTipsContent : MonoBehaviour, IEnhancedScrollerDelegate
{
    public Text TipLb;
    public Text TipNameLb;
    public Image TipImg;
    public EnhancedScroller Scroller;
    public GameplayTipItemUI CellViewPrefab;

    public int NumberTips;
    void Start()
    {

    }

    void OnDisable()
    {
        // The delegate is dropped while hidden and set again by SetData.
        Scroller.Delegate = null;
    }
    public void SetData()
    {
        Scroller.Delegate = this;
        // Moves the content back to the top each time the tips tab opens.
        Scroller.ScrollRect.content.localPosition = Vector3.zero;

    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // first, we get a cell from the scroller by passing a prefab.
        // if the scroller finds one it can recycle it will do so, otherwise
        // it will create a new cell.
        var cellView = scroller.GetCellView(CellViewPrefab) as GameplayTipItemUI;
        cellView.SetData(dataIndex, HandleOnClickItem);
        return cellView;
    }

    void HandleOnClickItem(int index)
    {
        // Description, title and image keys all use the same index, so each tip needs all three
        // entries.
        TipLb.text = GlobalFunction.GetText("tips/tip_description_"+index);
        TipNameLb.text = GlobalFunction.GetText("tips/tip_name_"+index);
        TipImg.sprite = Singleton<BaseData>.Instance.GetImageFromResources(Constant.ImagePath.EncyclopediaTips(index));
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Fixed cell height in scroller units for every tip.
        return 65;
    }
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        // Set from the inspector; it must not exceed the number of tip text and image entries.
        return NumberTips;
    }
}
