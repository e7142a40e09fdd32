/*
 * Fills the hero name, level and large portrait for a hero id. If the user has no such hero it
 * changes nothing, and the name and portrait are set only when base hero data exists.
 */
using Data;
using LocalData;
using UnityEngine;
using UnityEngine.UI;

namespace Rune
{
	public class RuneHeroContentDetails : MonoBehaviour
	{
		public Text heroNameLb;
		public Text heroLevelLb;
		public Image heroLargeImg;

		public void SetData(int data)
		{
			int heroId = 0;
			heroId = data;

			HeroItem item = BaseUser.Instance.InfoData.GetHeroItem(heroId);

			if (item == null)
				return;

			BaseHeroData data1 = BaseData.Instance.GetLocalData<BaseHeroData>(LocalDataType.Hero, heroId);
			this.heroLevelLb.text = item.Level.ToString();

			if (data1 != null)
			{
				this.heroNameLb.text = data1.MyName;
				this.heroLargeImg.sprite = Singleton<BaseData>.Instance.GetImageFromResources(Constant.ImagePath.HeroLargeIcon(heroId), true);
			}
		}	
	}
}
