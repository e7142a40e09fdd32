/*
 * One tile in the guide list for an enemy or a tower. It shows the unit's icon when the player's
 * guide data has unlocked it, and an unknown icon with a non-interactive toggle when it has not.
 * Turning the toggle on sends the unit and its list index back through the inherited callback.
 */
using UnityEngine;
using UnityEngine.UI;
using LocalData;
using Data;

public class GuideUnitItemUI : Content.BaseDataUI
{
    public Image img;
    public Toggle toggle;

    private BaseUnitData unit;

    public override void SetData(object data, int dataIndex)
    {
        base.SetData(data, dataIndex);

        unit = data as BaseUnitData;
        if (data is BaseEnemyData)
        {
            // Enemy unlock state is looked up by the unit's Id in the Enemies collection.
            if (Data.BaseUser.Instance.GuideData.Enemies[unit.Id].Unlock > 0)
            {
                img.sprite = Data.BaseData.Instance.GetImageFromResources(Constant.ImagePath.GuideEnemyIcon(unit.Id));
                toggle.interactable = true;
            }
            else
            {
                img.sprite = Data.BaseData.Instance.GetImageFromResources(Constant.ImagePath.GuideUnknown(), true);
                toggle.interactable = false;
            }
        }
        else if (data is BaseTowerData)
        {
            // Tower unlock is checked by list position, not by tower.Id, so the list order must
            // match what CheckUnlockTower expects.
            int towerId = dataIndex;
            BaseTowerData tower = data as BaseTowerData;
            if (Data.BaseUser.Instance.GuideData.CheckUnlockTower(towerId))
            {
                toggle.interactable = true;
				// The icon variant is chosen by Level + Branch.
				img.sprite = img.sprite = Data.BaseData.Instance.GetImageFromResources(Constant.ImagePath.GuideTowerIcon(tower.Id, tower.Level + tower.Branch));
            }
            else
            {
                toggle.interactable = false;
                img.sprite = Data.BaseData.Instance.GetImageFromResources(Constant.ImagePath.GuideUnknown(), true);
            }
        }
    }

    public void OnChangedToggle(bool value)
    {
        // Only the on transition fires the callback, so a toggle group turning this one off stays
        // silent.
        if (value && callback != null)
        {
            callback(unit, dataIndex);
        }
    }

    /// <summary>
    /// Animation and sound are switched off for the duration, and the toggle is forced off and then
    /// on so that its change event fires even if it was already on. The previous flags are restored
    /// afterwards.
    /// </summary>
    public override void Select()
	{
		BaseToggleUI baseToggle = gameObject.GetComponent<BaseToggleUI> ();
		bool oldIsAnimation = baseToggle.IsAnimation;
		bool oldIsSound = baseToggle.IsSound;

		baseToggle.IsAnimation = false;
		baseToggle.IsSound = false;


		if (toggle.isOn)
		{
			toggle.isOn = false;
		}
		toggle.isOn = true;

		baseToggle.IsAnimation = oldIsAnimation;
		baseToggle.IsSound = oldIsSound;
	}
}
