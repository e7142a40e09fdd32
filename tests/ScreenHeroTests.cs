using System.Linq;
using Data;
using Hero;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GameData = Gameplay.GameData;

/// <summary>
/// Heroes on the menus: the world map starts a map through hero selection; the hero room unlocks, levels and trains
/// heroes.
/// </summary>
public class ScreenHeroTests : ScreenStage
{
    // A map opens only below LockScene.LimitNumberMap; the chosen heroes go into the battle the map starts.
    [Fact]
    public void WorldMapStartsAnUnlockedMapThroughHeroSelection()
    {
        Boot();
        var map0 = Map.btnMapContents.GetComponentsInChildren<ButtonMapUI>()[0];
        Assert.True(map0.gameObject.activeSelf);

        LockScene.Instance.LimitNumberMap = 0;
        map0.GetComponent<Button>().OnPointerClick(null);
        Assert.Null(Find<SelectHeroScene>());
        Assert.NotNull(Find<NotifyRequirePopupScene>());
        SSSceneManager.Instance.Close();

        LockScene.Instance.LimitNumberMap = 1;
        map0.GetComponent<Button>().OnPointerClick(null);
        var select = Find<SelectHeroScene>();
        Assert.NotNull(select);
        var hero = select.heroLayout.GetComponentsInChildren<ButtonHeroUI>().First(b => b.id == 0);
        hero.GetComponent<Button>().OnPointerClick(null);
        Assert.True(select.CheckSelectedHero());
        Assert.Empty(Host.Exceptions);
        select.OnClickBtnPlay();

        Assert.Equal(0, GameData.Instance.MapId);
        Assert.Equal(new[] { 0 }, GameData.Instance.listIdHero);
        Assert.True(SSSceneManager.Instance.IsSceneInAnyStack(Constant.SceneName.Gameplay));
        Assert.False(SSSceneManager.Instance.IsSceneInAnyStack("WorldMap"));
    }

    // The hero room's scene file: the skill tab (four skill rows in a toggle group, the tab bar telling it the hero) and
    // the skin tab with its cell prefab.
    public class HeroSceneFile : HeroScene
    {
        public override void Awake()
        {
            base.Awake();
            var skinTab = new GameObject("skins");
            skinTab.SetActive(false);
            skinTab.transform.SetParent(transform, false);
            var skins = skinTab.AddComponent<ContentSkinHero>();
            skins.heroScene = this;
            skins.skinPrefab = Part<SkinHeroItemUI>();
            SceneFiller.Fill(skins);
            tabbar.listeners.Add(skinTab);
            skinTab.SetActive(true);
            var go = new GameObject("skills");
            go.SetActive(false);
            go.transform.SetParent(transform, false);
            var skills = go.AddComponent<ContentSkillHero>();
            skills.heroScene = this;
            SceneFiller.Fill(skills);
            for (int i = 0; i < 4; i++)
            {
                var row = Part<SkillHeroItemUI>(skills.upgradeContent.transform);
                row.toggle.group = skills.group;
                row.toggle.onValueChanged.AddListener(row.OnToggleChange);
            }
            tabbar.listeners.Add(go);
            go.SetActive(true);
        }
    }

    static HeroItem HeroItem(int id) => BaseUser.Instance.InfoData.Heros[id];

    // Hero 3 costs 500 gems to unlock, hero 0's level 2 costs 20; a level gives a skill point, and a reset of the
    // skills (50 gems) gives the spent points back. The player starts with 100 gems.
    [Fact]
    public void HeroRoomUnlocksAndLevelsHeroesForGemsAndTrainsSkills()
    {
        Boot();
        File<HeroSceneFile>("HeroScene");
        Map.OnClickBtnHeroScene();
        var scene = Find<HeroScene>();
        var cells = scene.Scroller.GetComponentsInChildren<HeroItemUI>();

        cells.First(c => c.data.Id == 3).OnClickBtn();
        scene.OnBtnUnlockHero();
        Answer(true);
        Answer(false);
        Assert.Equal(100f, Gems);
        Assert.False(BaseUser.Instance.InfoData.CheckUnlockHero(3));
        BaseUser.Instance.InfoData.AddData(new RewardItemData { Type = (int)ItemType.Gem, Quantity = 500 });
        scene.OnBtnUnlockHero();
        Answer(true);
        Assert.True(BaseUser.Instance.InfoData.CheckUnlockHero(3));
        Assert.Equal(100f, Gems);

        cells.First(c => c.data.Id == 0).OnClickBtn();
        scene.OnClickBtnUpLevel();
        Answer(true);
        Assert.Equal(2, HeroItem(0).Level);
        Assert.Equal(80f, Gems);
        var skills = scene.GetComponentInChildren<ContentSkillHero>();
        Assert.Equal("1", skills.lbSkillPoint.text);

        skills.upgradeContent.GetComponentsInChildren<SkillHeroItemUI>()[1].toggle.OnPointerClick(null);
        skills.TrainSkill();
        Assert.Equal(1, HeroItem(0).GetSkill(1).level);
        Assert.Equal("0", skills.lbSkillPoint.text);
        skills.OnClickBtnResetSkill();
        Assert.Equal(0, HeroItem(0).GetSkill(1).level);
        Assert.Equal("1", skills.lbSkillPoint.text);
        Assert.Equal(30f, Gems);
        Assert.Empty(Host.Exceptions);
    }

    // With hero upgrade 1 (10 health a hero level), two levels bought in the hero room (1 to 3) count in the hero's
    // health as they would after a restart.
    [Fact]
    public void AHeroLevelBoughtInTheHeroRoomRaisesItsUpgradeBonus()
    {
        Boot();
        var info = BaseUser.Instance.InfoData;
        info.Maps[0].Star = 3;
        info.Upgrades[(int)UpgradeType.Hero].Level = 1;
        BaseUser.Instance.RefreshData();
        File<HeroSceneFile>("HeroScene");
        Map.OnClickBtnHeroScene();
        var scene = Find<HeroScene>();
        for (int i = 0; i < 2; i++)
        {
            scene.OnClickBtnUpLevel();
            Answer(true);
        }
        Assert.Equal(3, HeroItem(0).Level);
        Assert.Equal(455f, BaseData.Instance.GetLocalData<LocalData.BaseHeroData>(LocalDataType.Hero, 0).GetTotalHealth(0, 0));
        Assert.Empty(Host.Exceptions);
    }

    // Hero 2's prefab holds two skins: the skin tab shows a cell for each (none for hero 0, which has no prefab here);
    // skin 1, once bought, is owned and in use, and no longer offered for sale.
    [Fact]
    public void HeroRoomSkinTabListsTheHerosSkinsAndABoughtSkinIsNoLongerForSale()
    {
        var prefab = new GameObject("hero 2");
        prefab.SetActive(false);
        prefab.AddComponent<Unit.BaseHero>().listSkins.AddRange(new[] { new Unit.SkinHero(), new Unit.SkinHero { index = 1 } });
        Resources.Add(Constant.PrefabPath.Hero(2), prefab);
        Boot();
        File<HeroSceneFile>("HeroScene");
        Map.OnClickBtnHeroScene();
        var heroes = Find<HeroScene>().Scroller.GetComponentsInChildren<HeroItemUI>();
        var tab = Find<ContentSkinHero>();
        heroes.First(c => c.data.Id == 2).OnClickBtn();
        var cells = tab.layout.GetComponentsInChildren<SkinHeroItemUI>();
        Assert.Equal(2, cells.Length);

        cells[1].toggle.OnPointerClick(null);
        Assert.True(tab.btnBuySkin.gameObject.activeSelf);
        tab.OnClickBtnBuySkin();
        Answer(true);
        Assert.False(tab.btnBuySkin.gameObject.activeSelf);
        Assert.Equal(1, HeroItem(2).GetSkinSelect());

        heroes.First(c => c.data.Id == 0).OnClickBtn();
        Assert.Empty(tab.layout.GetComponentsInChildren<SkinHeroItemUI>());
        Assert.Empty(Host.Exceptions);
    }
}
