/*
 * Reward slot view with overloads for several reward shapes. Each overload sets the sprite and a
 * quantity label built from the absolute quantity, so -3 shows as 3.
 */
using Data;
using UnityEngine;
using UnityEngine.UI;

public class RewardItemUI : MonoBehaviour
{
    public Image image;
    public Text lbQuantity;

    /// <summary>
    /// The overloads that take a Sprite use the caller's sprite as given.
    /// </summary>
    public void SetData(RewardItem data, Sprite sprite)
    {
        image.sprite = sprite;
        lbQuantity.text = Mathf.Abs(data.Quantity).ToString();
    }

    public void SetData(TournamentConfig.Season.Reward data, Sprite sprite)
    {
        image.sprite = sprite;
        lbQuantity.text = Mathf.Abs(data.quantity).ToString();
    }

    public void SetData(RewardItem data)
    {
        if(data == null)
        {
            return;
        }

        // Looks up the icon itself and prefixes the count with x, as in x3; null data leaves the
        // slot unchanged.
        image.sprite = GlobalFunction.GetIcon(data.ItemType, data.Id);
        lbQuantity.text = "x" + Mathf.Abs(data.Quantity).ToString();
    }

    public void SetData(RewardItemData data)
    {
        if(data == null)
        {
            return;
        }
        image.sprite = GlobalFunction.GetIcon(data.ItemType, data.Id);
        lbQuantity.text = "x" + Mathf.Abs(data.Quantity).ToString();
    }

    /// <summary>
    /// Same lookup as SetData(RewardItemData) but without the x prefix.
    /// </summary>
    public void SetShopData(RewardItemData data)
    {
        if (data == null)
        {
            return;
        }
        image.sprite = GlobalFunction.GetIcon(data.ItemType, data.Id);
        lbQuantity.text = Mathf.Abs(data.Quantity).ToString();
    }

    internal void SetData(TournamentConfig.GrandReward.Reward reward, Sprite sprite)
    {
        image.sprite = sprite;
        lbQuantity.text = Mathf.Abs(reward.quantity).ToString();
    }
}
