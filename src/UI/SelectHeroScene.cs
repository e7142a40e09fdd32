using System.Collections.Generic;
using Data;
using Gameplay;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Hero selection before a battle, opened with a RewardGamePlayData. Each hero offered gets a
    /// ButtonHeroUI; a chosen hero fills a free ButtonSelectHeroUI slot. Play stores the chosen ids in
    /// GameData.listIdHero and reports Play to the data's callback, which starts the battle (and closes
    /// this screen when it must). The mode buttons set GameData.level (0 normal, 1 hard).
    /// </summary>
    public class SelectHeroScene : SSController
    {
        public ButtonHeroUI heroPrefab;
        public GameObject heroLayout;
        public ButtonSelectHeroUI slotPrefab;
        public GameObject slotLayout;
        public int maxNumberHero = 2;
        public ButtonSelectModeUI btnNormal;
        public ButtonSelectModeUI btnHard;

        RewardGamePlayData data;
        List<ButtonHeroUI> listBtnHero = new List<ButtonHeroUI>();
        List<ButtonSelectHeroUI> listBtnSelect = new List<ButtonSelectHeroUI>();

        public override void OnSet(object data)
        {
            base.OnSet(data);
            this.data = data as RewardGamePlayData;
            heroPrefab.gameObject.SetActive(false);
            slotPrefab.gameObject.SetActive(false);
            while (listBtnSelect.Count < maxNumberHero)
            {
                listBtnSelect.Add(GlobalFunction.AddChildren(slotPrefab, slotLayout));
            }
            foreach (var slot in listBtnSelect)
            {
                slot.btnHero = null;
                slot.border.SetActive(false);
                slot.gameObject.SetActive(false);
            }

            List<HeroItem> heros = BaseUser.Instance.InfoData.GetListHero();
            for (int i = 0; i < heros.Count; i++)
            {
                if (listBtnHero.Count <= i)
                {
                    var btn = GlobalFunction.AddChildren(heroPrefab, heroLayout);
                    btn.callback = OnSelectHero;
                    listBtnHero.Add(btn);
                }
                listBtnHero[i].gameObject.SetActive(true);
                listBtnHero[i].SetData(heros[i].Id);
            }

            // The heroes of the last battle are chosen again.
            foreach (int id in Singleton<Gameplay.GameData>.Instance.listIdHero)
            {
                var btn = listBtnHero.Find(x => x.id == id);
                if (btn != null && heros.Exists(x => x.Id == id && x.Unlock > 0))
                {
                    OnSelectHero(btn);
                }
            }

            SetMode(0);
            if (this.data != null && this.data.playType != PlayType.Campaign)
            {
                btnHard.TournamentLock(true);
            }
        }

        void OnSelectHero(ButtonHeroUI btnHero)
        {
            var slot = listBtnSelect.Find(x => x.btnHero == null);
            if (slot != null)
            {
                slot.Select(btnHero);
            }
            else
            {
                GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("worldmap/max_number"));
            }
        }

        public bool CheckSelectedHero()
        {
            return listBtnSelect.Exists(x => x.btnHero != null);
        }

        /// <summary>
        /// Hard mode opens once the map has been finished in normal mode.
        /// </summary>
        bool CheckOpenHard()
        {
            var maps = BaseUser.Instance.InfoData.Maps;
            return data != null && data.playType == PlayType.Campaign && data.idMap < maps.Count && maps[data.idMap].Star > 0;
        }

        void SetMode(int level)
        {
            Singleton<Gameplay.GameData>.Instance.level = level;
            btnNormal.Select(level == 0);
            if (level == 0)
            {
                btnHard.Lock(!CheckOpenHard());
            }
            else
            {
                btnHard.Select(true);
            }
        }

        public void OnClickBtnMode(int level)
        {
            if (level > 0 && !CheckOpenHard())
            {
                GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/require_pass_map"));
                return;
            }
            SetMode(level);
        }

        public void OnClickBtnPlay()
        {
            List<int> list = new List<int>();
            foreach (var slot in listBtnSelect)
            {
                if (slot.btnHero != null)
                {
                    list.Add(slot.btnHero.id);
                }
            }
            Singleton<Gameplay.GameData>.Instance.listIdHero = list;
            if (data != null && data.callback != null)
            {
                data.callback(PopupCallbackType.Play);
            }
        }

        public void OnClickBtnBack()
        {
            SSSceneManager.Instance.Close(false);
        }
    }
}
