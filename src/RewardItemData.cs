/*
 * Item data whose Id, Quantity and Type gain setters, so other classes can build rewards with
 * object initializers. ParseData copies those three values from another item.
 */
using LocalData;
using UnityEngine;

public class RewardItemData : BaseItemData
{
    public RewardItemData()
    {

    }

    public override int Id
    {
        get { return base.Id; }
        set { id = value; }
    }

    public override int Quantity
    {
        get { return base.Quantity; }
        set { quantity = value; }
    }

    public override int Type
    {
        get { return base.Type; }
        set { type = value; }
    }

	public void ParseData(BaseItemData data)
	{
		if (data == null) return;
		id = data.Id;
		quantity = data.Quantity;
		type = data.Type;
	}
}
