/*
 * Reward popup that accepts one reward or a list in several data shapes, turns them into
 * RewardItem objects and fills a pool of RewardItemUI slots under a layout. OnSet builds the gifts
 * list and then calls LoadUI. LoadUI grows the slot pool from a prefab when it is too small and
 * hides any slots left over.
 */
using System.Collections.Generic;
using Gameplay;
using UnityEngine;
using UnityEngine.UI;
using Data;
using LocalData;

//popup hien thi reward
public class RewardItem : BaseItem
{
    public RewardItem()
    {
    }

    /// <summary>
    /// Each ParseData overload copies Id, Type and Quantity from a different source type.
    /// </summary>
    public void ParseData(BaseItem data)
    {
        this.Id = data.Id;
        this.Type = data.Type;
        this.Quantity = data.Quantity;
    }

    public void ParseData(RewardItemData data)
    {
        // A null RewardItemData leaves the item at its defaults.
        if (data == null)
        {
            return;
        }

        this.Id = data.Id;
        this.Type = data.Type;
        this.Quantity = data.Quantity;
    }

    public void ParseData(LocalData.BaseItemData data)
    {
        this.Id = data.Id;
        this.Type = data.Type;
        this.Quantity = data.Quantity;
    }
}

public class RewardGiftPopupScene : SSController
{
    public List<Sprite> spriteGifts;
    public List<RewardItemUI> Items;
    public RewardItemUI giftPrefab;
    public GameObject layout;

    public List<RewardItem> gifts;

    public RewardGiftPopupScene() { }

    public override void OnSet(object data)
    {
        base.OnSet(data);

        // The list is reused and emptied on each call, so earlier rewards never carry over.
        if (this.gifts == null)
        {
            this.gifts = new List<RewardItem>();
        }
        else
        {
            this.gifts.Clear();
        }

        if (data is RewardItem)
        {
            this.gifts.Add(data as RewardItem);
        }
        else if (data is List<RewardItem>)
        {
            // Here gifts becomes the caller's list itself rather than a copy.
            this.gifts = data as List<RewardItem>;
        }
        else if (data is RewardItemData)
        {
            var reward = new RewardItem();
            reward.ParseData(data as RewardItemData);

            this.gifts.Add(reward);
        }
        else if (data is List<RewardItemData>)
        {
            var rewards = data as List<RewardItemData>;

            for (int i = 0; i < rewards.Count; i++)
            {
                var reward = new RewardItem();
                reward.ParseData(rewards[i]);
                this.gifts.Add(reward);
            }
        }
        else if (data is LocalData.BaseItemData)
        {
            var reward = data as LocalData.BaseItemData; 
            this.gifts.Add(new RewardItem()
            {
                Id = reward.Id,
                Quantity = reward.Quantity,
                Type = reward.Type
            });
        }

        // Data of any other type leaves gifts empty, so LoadUI hides every slot.
        LoadUI();
    }

    void LoadUI()
    {
        if (gifts != null)
        {
            if (gifts != null)
            {
                // Example: 2 slots and 5 gifts adds 3 prefab copies. Items is then rebuilt from
                // every RewardItemUI under the layout, inactive ones included.
                if (Items.Count < gifts.Count)
                {
                    for (int i = 0; i < gifts.Count - Items.Count; i++)
                    {
                        GlobalFunction.AddChildren(giftPrefab.gameObject, layout);
                    }

                    Items.Clear();
                    layout.GetComponentsInChildren(true, Items);
                }

                Sprite item = null;
                ItemType type = ItemType.Gem;

                for (int i = 0; i < Items.Count; i++)
                {
                    if (i < gifts.Count)
                    {
                        // Type is cast to ItemType and, together with Id, picks the icon passed to
                        // the slot along with the reward.
                        type = (ItemType)gifts[i].Type;

                        var index = gifts[i].Id;
                        item = GlobalFunction.GetIcon(type, index);
                        Items[i].gameObject.SetActive(true);
                        Items[i].SetData(gifts[i], item);
                    }
                    else
                    {
                        // Surplus slots stay in the pool but are hidden.
                        Items[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
