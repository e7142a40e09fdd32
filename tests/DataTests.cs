using System.Globalization;
using System.IO;
using Data;
using LocalData;
using UI;
using Unit;
using UnityEngine;
using Xunit;

/// <summary>
/// Game data and the player's save: the tables the start loads, the save across restarts, the star upgrades
/// and the cloud backup, each through the game's own boot.
/// </summary>
public class DataTests : World
{
    // Starts the game as a new process would: no tables and no player object yet, then the base scene on the data
    // folder, run until the main menu has read the data (MainMenuController.Init and the save, in one frame).
    void Boot(string folder = null)
    {
        NewProcess();
        BaseScene.Create(folder ?? dataDir);
        for (int i = 0; i < 300 && BaseData.Instance.GetNumberFromMap(LocalDataType.Hero) == 0; i++)
        {
            BaseScene.Step();
        }
        Assert.Empty(Host.Exceptions);
    }

    static RewardItemData Reward(ItemType type, int id, int quantity)
    {
        return new RewardItemData { Type = (int)type, Id = id, Quantity = quantity };
    }

    [Fact]
    public void DataTablesLoadAtStartAndAnswerTheScreensLookups()
    {
        Boot();
        var data = BaseData.Instance;

        var mage = data.GetLocalData<MageTowerData>(LocalDataType.Mage, 1);
        Assert.Equal(160, mage.Cost);
        Assert.Equal(1.5f, mage.AttackSpeed);
        Assert.Equal(1, data.GetAllLocalData<ArcherTowerData>(LocalDataType.Archer)[4].Branch);
        Assert.Equal(6, data.GetAllLocalData<BaseEnemyData>(LocalDataType.EnemyHard).Count);
        Assert.IsType<GalioItemData>(data.GetLocalData<ItemBaseItemData>(LocalDataType.Item, 3));
        Assert.Equal(350f, data.GetLocalData<BaseHeroData>(LocalDataType.Hero, 0).Health);
        Assert.Equal(5, data.configHero.MaxNumberHero);
        Assert.Equal("gem_pack_1", data.GetAllLocalData<ShopItemData>(LocalDataType.ShopGem)[1].ProductID);
        Assert.Equal(0.99f, data.GetAllLocalData<ShopItemData>(LocalDataType.ShopGem)[0].Price);
        Assert.Equal(6, data.GetAllLocalData<QuestItemData>(LocalDataType.QuestNormal).Count);
        Assert.Equal(8, data.GetAllLocalData<RuneItemData>(LocalDataType.RuneItem).Count);
        Assert.Equal(4, data.GetLocalData<UpgradeItemData>(LocalDataType.UpgradeStar, 4).GetStarFromIndex(4));
        Assert.Equal(5, data.map_data.Count);
        Assert.Equal(2, data.tournament_map_data.Count);
        Assert.Equal(5, BaseUser.Instance.InfoData.Maps.Count);
    }

    [Fact]
    public void DataSaveSurvivesARestart()
    {
        Boot();
        var user = BaseUser.Instance;
        var info = user.InfoData;
        float gem = user.MoneyData.Gem;
        float keys = user.MoneyData.RuneKeyNumber;
        info.AddData(Reward(ItemType.Gem, 0, 123));
        info.AddData(Reward(ItemType.Crystal, 0, 7));
        info.AddData(Reward(ItemType.RuneKey, 0, 2));
        info.AddData(Reward(ItemType.MapStar, 0, 3));
        info.AddData(Reward(ItemType.HeroUnLock, 2, 1));
        info.AddData(Reward(ItemType.HeroUpLevel, 0, 1));
        info.AddData(Reward(ItemType.PowerItem, 1, 3));
        info.AddData(new RuneItem { Id = 3, Type = (int)ItemType.Rune, Quantity = 1, Star = 2 });
        info.Heros[2].UpdateBuySkin(1);
        user.QuestData.GetQuest(0).Count = 4;
        user.GuideData.UnlockAllEnemy();
        user.ShopData.AddItemPurchase("gem_pack_1");
        user.UserInfoData.name = "Ann";
        user.SettingData.OnMusic = 0;
        user.TutorialData.SetAndSaveSkipMap(0);
        user.SaveData();

        Boot();
        user = BaseUser.Instance;
        info = user.InfoData;
        Assert.Equal(gem + 123, user.MoneyData.Gem);
        Assert.Equal(7f, (float)user.MoneyData.Crystal);
        Assert.Equal(keys + 2, (float)user.MoneyData.RuneKeyNumber);
        Assert.Equal(3, info.Maps[0].Star);
        Assert.Equal(3, user.MoneyData.StarUpgrade);
        Assert.True(info.CheckUnlockHero(2));
        Assert.Equal(2, info.Heros[0].Level);
        Assert.Equal(5, info.GetItem(1).Quantity);
        Assert.Equal(2, Assert.Single(user.AssetsoryData.RuneData.GetRunes()).Star);
        Assert.Equal(1, info.Heros[2].GetSkinSelect());
        Assert.Equal(4, user.QuestData.GetQuest(0).Count);
        Assert.True(user.GuideData.CheckUnlockEnemy(5));
        Assert.True(user.ShopData.CheckItemPurchased("gem_pack_1"));
        Assert.Equal("Ann", user.UserInfoData.name);
        Assert.Equal(0, user.SettingData.OnMusic);
        Assert.True(user.TutorialData.IsSkipMap0);
    }

    // The upgrade screen with its grid: one cell per upgrade row and level (cell row * 5 + level), and the upgrade
    // button wired, as the screen's prefab holds them; the scene filler makes neither.
    internal static UpgradeScene OpenUpgradeScene()
    {
        var go = new GameObject("UpgradeScene");
        go.SetActive(false);
        var scene = go.AddComponent<UpgradeScene>();
        SceneFiller.Fill(scene);
        int cells = BaseData.Instance.configUpgrade.MaxNumberUpgrade * BaseData.Instance.configUpgrade.MaxLevelUpgrade;
        for (int i = 0; i < cells; i++)
        {
            var cell = new GameObject("cell" + i);
            cell.transform.SetParent(scene.contentUpgrade.transform, false);
            SceneFiller.Fill(cell.AddComponent<UpgradeItemUI>());
        }
        scene.btnUpgrade.onClick.AddListener(scene.OnCLickBtnUpgrade);
        go.SetActive(true);
        scene.OnSet(null);
        scene.OnShow();
        return scene;
    }

    [Fact]
    public void DataMapStarsBuyUpgradesThatChangeTowerAndHeroNumbers()
    {
        Boot();
        var info = BaseUser.Instance.InfoData;
        info.AddData(Reward(ItemType.MapStar, 0, 3));
        info.AddData(Reward(ItemType.MapStar, 1, 2));
        // As the world map does when it comes back from a battle.
        BaseUser.Instance.RefreshData();
        var hero = BaseData.Instance.GetLocalData<BaseHeroData>(LocalDataType.Hero, 0);
        float health = hero.GetTotalHealth(1, 0);

        var scene = OpenUpgradeScene();
        Assert.Equal("5 / 5", scene.lbNumberStar.text);
        foreach (var row in new[] { UpgradeType.Mage, UpgradeType.Hero })
        {
            scene.Select((int)row * 5);
            scene.btnUpgrade.OnPointerClick(null);
        }
        Assert.Equal("3 / 5", scene.lbNumberStar.text);
        // Leaving the screen refreshes the hero numbers.
        scene.gameObject.SetActive(false);
        Assert.Empty(Host.Exceptions);

        var holder = new GameObject("mage");
        holder.SetActive(false);
        var tower = holder.AddComponent<MageTower>();
        tower.InitData();
        // Upgrade tier 1 of the mage: 10 % faster (a delay 10 % shorter), the bonus read once as a percent.
        Assert.Equal(1.5f * 0.9f, tower.maxAttackSpeed, 4);
        // Tier 1 of the hero: 10 health per hero level.
        Assert.Equal(health + 10, hero.GetTotalHealth(1, 1), 3);
    }

    [Fact]
    public void DataCloudBackupRestoresIntoTheRunningGame()
    {
        Boot();
        var info = BaseUser.Instance.InfoData;
        float gem = BaseUser.Instance.MoneyData.Gem;
        info.AddData(Reward(ItemType.Gem, 0, 500));
        info.AddData(Reward(ItemType.MapStar, 0, 3));
        info.AddData(Reward(ItemType.MapStar, 1, 3));
        SSSceneManager.Instance.PopUp("BackupRestorePopupScene");
        Object.FindObjectOfType<BackupRestorePopupScene>().OnClickBackupBtn();

        // A new install on the same account: the local save is gone, the cloud copy is not.
        File.Delete(Path.Combine(dataDir, "playerprefs.json"));
        Boot();
        Assert.Equal(gem, BaseUser.Instance.MoneyData.Gem);
        SSSceneManager.Instance.PopUp("BackupRestorePopupScene");
        Object.FindObjectOfType<BackupRestorePopupScene>().OnClickRestorBtn();
        var user = BaseUser.Instance;
        Assert.Equal(gem + 500, user.MoneyData.Gem);
        Assert.Equal(3, user.InfoData.Maps[1].Star);
        // Derived by the refresh after the restore.
        Assert.Equal(6, user.MoneyData.StarUpgrade);
        Assert.Empty(Host.Exceptions);

        // And it was saved: a restart reads it back.
        Boot();
        Assert.Equal(gem + 500, BaseUser.Instance.MoneyData.Gem);
        Assert.Equal(6, BaseUser.Instance.MoneyData.StarUpgrade);
    }

    // The tables write decimals with '.', and the game parses them with the current culture.
    [Fact]
    public void DataTablesReadTheSameUnderAnotherCulture()
    {
        Boot();
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            MainMenuController.Instance.Init();
            var data = BaseData.Instance;
            Assert.Equal(1.5f, data.GetLocalData<MageTowerData>(LocalDataType.Mage, 1).AttackSpeed);
            Assert.Equal(2.4f, data.GetLocalData<MageTowerData>(LocalDataType.Mage, 0).AttackRange);
            Assert.Equal(0.9f, data.GetLocalData<BaseEnemyData>(LocalDataType.EnemyNormal, 0).MoveSpeed);
            Assert.Equal(0.99f, data.GetAllLocalData<ShopItemData>(LocalDataType.ShopGem)[0].Price);
        }
        finally
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }
    }

    // Money.RefreshData: a map counts at most MaxNumberStar (3) stars (more are hard-mode stars), and upgrades costing
    // more stars than were earned are all wiped.
    [Theory]
    [InlineData(5, 0, 3, 3, 0)]
    [InlineData(3, 2, 3, 0, 2)]
    [InlineData(1, 2, 1, 1, 0)]
    public void DataUpgradeStarsFollowTheMapStars(int mapStar, int archerLevel, int star, int starUpgrade, int levelKept)
    {
        Boot();
        var info = BaseUser.Instance.InfoData;
        info.Maps[0].Star = mapStar;
        info.Upgrades[(int)UpgradeType.Archer].Level = archerLevel;
        BaseUser.Instance.RefreshData();
        Assert.Equal(star, BaseUser.Instance.MoneyData.Star);
        Assert.Equal(starUpgrade, BaseUser.Instance.MoneyData.StarUpgrade);
        Assert.Equal(levelKept, info.GetLevelUpgrade(UpgradeType.Archer));
    }
}
