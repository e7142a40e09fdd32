/*
 * Usable item that brings out a spawned hero. Init looks up idHero in HeroSpawner and, only when
 * the result is a Galio, gives it this item's cooldown, activates it and shows it at the position.
 * SetData sets idHero only from GalioItemData.
 */
using UnityEngine;

namespace Item
{
    public class GalioItem : BaseItem
    {
        public int idHero;

        public override void Init(Vector3 position)
        {
            base.Init(position);

            Unit.Galio gl = SingletonMonoBehaviour<HeroSpawner>.Instance.GetHero(idHero) as Unit.Galio;
            if (gl != null)
            {
                gl.cooldown = this.cooldown;
                gl.gameObject.SetActive(true);
                gl.Show(position);
            }

        }

        public override void SetData(LocalData.ItemBaseItemData data)
        {
            base.SetData(data);
            LocalData.GalioItemData customData = data as LocalData.GalioItemData;
            if (customData == null)
            {
                return;
            }
            this.idHero = customData.HeroId;
        }
    }
}
