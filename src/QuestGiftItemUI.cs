/*
 * Quest gift slot that shows an item's quantity and picks its sprite from BaseData by the item's
 * Type and Id.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestGiftItemUI : MonoBehaviour
{
    public Text lbQuantity;
    public Image img;

    public void SetData(Data.BaseItem data)
    {
        // Type 0, 1 and 2 map to gem, power item and sale bundle images; any other Type leaves the
        // previous sprite in place.
        lbQuantity.text = data.Quantity.ToString();

        //gem
        if(data.Type == 0)
        {
            img.sprite = Singleton<Data.BaseData>.Instance.GetImage(ImageType.Gem, data.Id);
        }
        //power item
        else if(data.Type == 1)
        {
            img.sprite = Singleton<Data.BaseData>.Instance.GetImage(ImageType.PowerItem, data.Id);
        }
        //bundle item
        else if(data.Type == 2)
        {
            img.sprite = Singleton<Data.BaseData>.Instance.GetImage(ImageType.SaleBundle, data.Id);
        }
    }
}
