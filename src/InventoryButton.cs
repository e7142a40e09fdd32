/*
 * Runs a bag button that opens a bar of items, lets the player pick one, and then waits on
 * EventManager.TargetDone for a target point before using it. It plugs into UIManager as a
 * UIGameplay. OnPressed asks TryOpenUI only while items remain, Open shows the bar, and Close
 * restores the look and unsubscribes from targeting. NumberItem is a per-session count set from
 * GameData.MaxNumberItem in Init and lowered by each successful use. The ItemButtons handle each
 * item's own cooldown and stored quantity.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using Gameplay;
using UnityEngine;
using UnityEngine.UI;

public class InventoryButton : MonoBehaviour , UIGameplay
{
    public bool isSelected;
    public Image myImage;
    public GameObject selectedImage;
    public GameObject itemBar;
    public Sprite bagSprite;
    public ItemButton[] myItemButton;
    public Text ItemLb;
    private int selectID;
    private ObscuredInt NumberItem;

    public void Open() {
        EventManager.OnDeselectUnit(UIManager.Instance.currentUnit);
        itemBar.SetActive(true);
        isSelected = true;
    }

    public void Close() {
        RestoreState();
        EventManager.TargetDone -= EventManager_TargetDone;
    }

    public UIManager.UI_STATE GetUIType()
    {
        return UIManager.UI_STATE.NORMAL;
    }

    void Start ()
    {
        ReadData();
        Init();
    }

    public void OnPressed()
    {
        // A second press closes the bar and the current UI instead of reopening it.
        if (isSelected)
        {
            itemBar.SetActive(false);
            UIManager.Instance.CloseCurrentUI(true);
        }
        else
        {
            // With no items left, no UI opens and the bag only turns gray.
            if (NumberItem > 0)
            {
                UIManager.Instance.TryOpenUI(this);
            }
            else
            {
                myImage.color = Color.gray;
            }
        }
    }

    public void OnItemSelected(int id)
    {
        selectedImage.SetActive(true);
        selectID = id;
        myImage.sprite = myItemButton[id].myItem.myIcon;
        itemBar.SetActive(false);
        // Switches UIManager to targeting and waits for one TargetDone result. The handler calls
        // Close first, which removes the subscription, so each selection handles a single target.
        UIManager.Instance.myUIState = UIManager.UI_STATE.TARGET;
        EventManager.TargetDone += EventManager_TargetDone;
    }

    void EventManager_TargetDone (Vector3 point, bool isSuccess)
    {
        Close();
        if (isSuccess && NumberItem > 0)
        {
            // z is derived from y: a point at y 30 gets z 3.
            point.z = point.y / 10;
            myItemButton[selectID].myItem.Init(point);
            myItemButton[selectID].UseItem();

            // The slot's mask jumps to full and drains to empty over the item's cooldown in
            // seconds.
            myItemButton[selectID].mask.fillAmount = 1;
            myItemButton[selectID].mask.DOFillAmount(0, myItemButton[selectID].myItem.cooldown);
            NumberItem --;
            ShowNumberItem();
        }
    }

    public void Init() {
        isSelected = false;
        itemBar.SetActive(false);
        myImage.sprite = bagSprite;
        selectedImage.SetActive(false);
        myImage.color = Color.white;
        NumberItem = GameData.Instance.MaxNumberItem;
        ShowNumberItem();

        for (int i = 0; i < myItemButton.Length; i++) {
            myItemButton[i].Init();
        }
    }

    void ReadData ()
    {
        if (myItemButton != null)
        {
            for (int i = 0; i < myItemButton.Length; i++)
            {
                if (myItemButton[i].myItem != null)
                {
                    LocalData.ItemBaseItemData itemData = Data.BaseData.Instance.GetLocalData<LocalData.ItemBaseItemData>(Data.LocalDataType.Item, myItemButton[i].myItem.id);
                    myItemButton[i].myItem.SetData(itemData);
                }
            }
        }
    }

    void ShowNumberItem ()
    {
        // Campaign play hides the remaining-count label.
        if (GameData.Instance.playType == PlayType.Campaign)
        {
            ItemLb.text = string.Empty;
        }
        else
        {
            ItemLb.text = "x" + NumberItem.ToString();
        }
    }

    public void RestoreState() {
        isSelected = false;
        itemBar.SetActive(false);
        myImage.sprite = bagSprite;
        selectedImage.SetActive(false);
    }
}
