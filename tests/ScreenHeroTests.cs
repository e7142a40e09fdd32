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

    // The hero room's scene file: the skill tab (four skill rows in a toggle group, the tab bar telling it the hero).
    public class HeroSceneFile : HeroScene
    {
        public override void Awake()
        {
            base.Awake();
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
}
