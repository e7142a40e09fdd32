using System.Collections.Generic;
using Data;
using Gameplay;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end-of-battle popup. When it opens it saves the result: the map's stars after a victory
/// (a better result only, and the won map is told to the quests), the heroes' exp and level where
/// the battle took them further, the quests' progress, and the gems picked up. Its buttons report
/// Continue, Feedback, Replay or Quit through RewardGamePlayData.callback.
/// </summary>
public class RewardPopupScene : BattlePopupScene
{
    public GameObject victoryGo;
    public GameObject loseGo;
    /// <summary>
    /// One per star of a difficulty level; as many show as the battle earned.
    /// </summary>
    public List<GameObject> stars = new List<GameObject>();
    public Text gemText;
    private RewardGamePlayData data;

    public override void OnSet(object data)
    {
        base.OnSet(data);
        this.data = data as RewardGamePlayData;
        callback = this.data?.callback;
        if (this.data == null)
        {
            return;
        }
        SaveResult();
        victoryGo.SetActive(this.data.isVictory);
        loseGo.SetActive(!this.data.isVictory);
        // numberStar holds 3 more for each difficulty level above the first.
        int shown = this.data.isVictory ? this.data.numberStar - this.data.mode * 3 : 0;
        for (int i = 0; i < stars.Count; i++)
        {
            stars[i].SetActive(i < shown);
        }
        gemText.text = this.data.gem.ToString();
    }

    private void SaveResult()
    {
        Info info = BaseUser.Instance.InfoData;
        if (data.isVictory)
        {
            MapItem map = info.GetMap(data.idMap);
            if (map != null && map.Star < data.numberStar)
            {
                map.Star = data.numberStar;
            }
            EventManager.OnCompleteMap(data.idMap, data.numberStar);
        }
        if (data.listHero != null)
        {
            foreach (HeroItem hero in data.listHero)
            {
                HeroItem saved = info.GetHeroItem(hero.Id);
                if (saved != null && hero.Exp > saved.Exp)
                {
                    saved.Exp = hero.Exp;
                    saved.Level = hero.Level;
                }
            }
        }
        info.SaveData();
        BaseUser.Instance.QuestData.SaveData();
        if (data.gem != 0)
        {
            info.AddData(new RewardItemData { Type = (int)ItemType.Gem, Quantity = data.gem });
        }
    }
}
