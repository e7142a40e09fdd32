/*
 * Runs one item slot under an InventoryButton. A press is forwarded only while the slot is off
 * cooldown and the user's stored quantity is positive. UseItem lowers and saves that quantity,
 * raises OnUseItem, and uses Invoke to make the slot available again after the item's cooldown.
 */
using Data;
using UnityEngine;
using UnityEngine.UI;

public class ItemButton : MonoBehaviour
{
    public Text quantity;
    public Image myImage;
    public Image mask;
    public Item.BaseItem myItem;
    public InventoryButton inventoryButton;
    public bool isAvailable = true;

    private void OnEnable() {
        // The quantity label is refreshed only when the slot is enabled.
        quantity.text = BaseUser.Instance.InfoData.Items[myItem.id].Quantity.ToString();
    }

    public void Init()
    {
        myImage.sprite = myItem.myIcon;
        isAvailable = true;
    }

    public void OnPressed()
    {
        if ( isAvailable && BaseUser.Instance.InfoData.Items [myItem.id].Quantity > 0) {
            inventoryButton.OnItemSelected (myItem.id);
		}
    }

    public void UseItem()
    {
        isAvailable = false;
        Invoke("CanUseAgain", myItem.cooldown);
        BaseUser.Instance.InfoData.Items[myItem.id].Quantity--;
        BaseUser.Instance.InfoData.SaveData();

        EventManager.OnUseItem(myItem.id, 1);    
    }

    void CanUseAgain()
    {
        isAvailable = true;
    }
}
