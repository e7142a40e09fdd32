/*
 * Reward entry that QuestItemData fills through SetData, which writes the id, the quantity and the
 * ItemType as its int value.
 */
using Data;
using UnityEngine;
using DG.Tweening;
namespace LocalData
{
    public class QuestRewardItemData : BaseItemData
    {
        public QuestRewardItemData()
        {

        }

        public void SetData(int id, int quantity, ItemType type)
        {
            this.id = id;
            this.quantity = quantity;
            this.type = (int)type;
        }
    }
}
