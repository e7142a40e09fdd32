using Data;
using Gameplay;
using Unit;
using UnityEngine;
using Xunit;
using GameData = Gameplay.GameData;

/// <summary>
/// Towers: the ring at a tower point builds, upgrades and sells at the tables' prices (towers/archer.csv:
/// level 0 costs 70, level 1 costs 110 and sells for 126, level 2 costs 160 or 230 by branch) and refuses what the
/// player cannot pay.
/// </summary>
public class BattleTowerTests : World
{
    static TowerButton Button(int i) => TowerOption.Instance.myButton[i];

    // Tap the point (or its tower), then the ring button twice: the first shows it, the second confirms.
    static void Choose(TowerPointController point, int button)
    {
        point.OnPressed();
        Button(button).PressButton();
        Button(button).PressButton();
    }

    static int Gold => GameData.Instance.Gold;

    [Fact]
    public void BuildingUpgradingAndSellingATowerChangesGoldByTheTablePrices()
    {
        BattleStage.Open(dataDir);
        var point = BattleStage.Points[0];

        Choose(point, 0);
        Assert.Equal(0, point.myTower.level);
        Assert.Equal(250 - 70, Gold);

        Choose(point, 4);
        Assert.Equal(1, point.myTower.level);
        Assert.Equal(180 - 110, Gold);

        // 70 gold pays neither level-2 branch: the ring refuses both.
        Choose(point, 0);
        Choose(point, 1);
        Assert.Equal(1, point.myTower.level);
        Assert.Equal(70, Gold);

        Choose(point, 5);
        Assert.Null(point.myTower);
        Assert.Equal(70 + 126, Gold);
        Assert.Equal("196", UIManager.Instance.textGold.text);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ASkillThePlayerCanPayIsBoughtFromASlotThatWasGreyedForAnUpgrade()
    {
        BattleStage.Open(dataDir);
        GameData.Instance.Gold = 1000;
        var top = BattleStage.Points[0];
        var second = BattleStage.Points[1];
        Choose(top, 0);
        Choose(top, 4);
        Choose(top, 0);
        Choose(second, 0);
        Choose(second, 4);
        Assert.Equal(2, top.myTower.level);
        Assert.Equal(1000 - 70 - 110 - 160 - 70 - 110, Gold);

        // 155 gold: slot 0 is greyed for the 160-gold upgrade at the second point, and the first skill of the top
        // tower costs 150 (archer/combo_shot.csv).
        GameData.Instance.Gold = 155;
        second.OnPressed();
        top.OnPressed();
        Button(0).PressButton();
        Button(0).PressButton();

        Assert.Equal(0, top.myTower.mySkills[0].level);
        Assert.Equal(5, Gold);
        Assert.Empty(Host.Exceptions);
    }

    // Archer upgrade tier 3, bought on the upgrade screen during the session (5 of 5 stars), makes the archers of the
    // next archer tower ignore 20 % of armour (upgrades/upgrade_unit.csv).
    [Fact]
    public void AnArcherUpgradeBoughtInTheSessionReachesTheNextArcherTower()
    {
        BattleStage.Open(dataDir);
        var prefab = Resources.Load<ArcherTower>(Constant.PrefabPath.Tower(0, 0, 0));
        prefab.myArchers = new[] { Part<Archer>(prefab.transform) };
        var info = BaseUser.Instance.InfoData;
        info.AddData(new RewardItemData { Type = (int)ItemType.MapStar, Id = 0, Quantity = 3 });
        info.AddData(new RewardItemData { Type = (int)ItemType.MapStar, Id = 1, Quantity = 2 });
        BaseUser.Instance.RefreshData();
        var scene = DataTests.OpenUpgradeScene();
        for (int level = 0; level < 3; level++)
        {
            scene.Select(level);
            scene.btnUpgrade.OnPointerClick(null);
        }
        scene.gameObject.SetActive(false);

        var point = BattleStage.Points[0];
        Choose(point, 0);
        Assert.Equal(0.2f, ((ArcherTower)point.myTower).myArchers[0].armorPenetrate);
        Assert.Empty(Host.Exceptions);
    }

    // A barrack keeps its rally point through an upgrade: a soldier trained after a death walks there.
    [Fact]
    public void AnUpgradedBarrackTrainsNewSoldiersToTheRallyPointSetBefore()
    {
        BattleStage.Open(dataDir);
        var point = BattleStage.Points[0];
        Choose(point, 1);
        // The rally button, then the tap on the map that the ground accepts.
        point.OnPressed();
        Button(3).PressButton();
        EventManager.OnRallyDone(new Vector3(1.87f, 0.45f, 0), true);
        Choose(point, 4);

        var soldier = ((BarrackTower)point.myTower).currentSoldiers[0];
        soldier.EventGetAttacked(1000f, BaseUnit.DAMAGE_TYPE.PHYSIC, BaseUnit.ATTACK_TYPE.RANGED, null, soldier);
        BattleStage.Run(3.25f);

        // Soldier 0 stands 0.433 left of and 0.25 above the rally point.
        Assert.True(soldier.gameObject.activeSelf);
        Assert.Equal(1.87f - 0.433f, soldier.rallyPoint.x, 3);
        Assert.Equal(0.45f + 0.25f, soldier.rallyPoint.y, 3);
        Assert.Empty(Host.Exceptions);
    }
}
