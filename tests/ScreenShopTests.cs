using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using RPGCaro.Constant;
using Shop;
using Spine.Unity;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menus as a returning player reaches them: the game booted by BaseScene up to the world map (the first map's
/// tutorial skipped), the daily gift screen that opens by itself dismissed. What a scene file would hold and the
/// blank placeholders cannot give (cells, lists, wiring) is added by a subclass of the scene's controller, registered
/// for the scene's name before it first opens, in its Awake, as the loaded scene file would have it.
/// </summary>
public abstract class ScreenStage : World
{
    readonly Dictionary<string, Type> before = new Dictionary<string, Type>();

    protected WorldMapController Map;

    protected static float Gems => BaseUser.Instance.MoneyData.Gem;

    protected void Boot()
    {
        BaseUser.Instance.TutorialData.SetAndSaveSkipMap(0);
        BaseScene.Create(dataDir);
        File<WorldMapFile>("WorldMap");
        for (int i = 0; i < 900 && !BaseScene.ReachedWorldMap; i++)
        {
            BaseScene.Step();
        }
        Steps(30);
        if (SSSceneManager.Instance.IsSceneInAnyStack(Constant.SceneName.RollupScene))
        {
            SSSceneManager.Instance.Close();
        }
        Map = Assert.IsType<WorldMapFile>(Find<WorldMapController>());
        Assert.Empty(Host.Exceptions);
    }

    // The scene of this name opens with this controller class.
    protected void File<T>(string sceneName) where T : SSController
    {
        if (!before.ContainsKey(sceneName))
        {
            SSSceneManager.SceneTypes.TryGetValue(sceneName, out Type type);
            before[sceneName] = type;
        }
        SSSceneManager.SceneTypes[sceneName] = typeof(T);
    }

    protected static T Find<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    // The answer to the yes/no popup on top.
    protected static void Answer(bool yes)
    {
        var popup = Find<RequirePopupScene>();
        Assert.NotNull(popup);
        popup.OnClickBtn(yes);
    }

    public override void Dispose()
    {
        foreach (var file in before)
        {
            if (file.Value == null)
            {
                SSSceneManager.SceneTypes.Remove(file.Key);
            }
            else
            {
                SSSceneManager.SceneTypes[file.Key] = file.Value;
            }
        }
        base.Dispose();
    }

    // The shop's scene file: its four tabs listening to the tab bar, each with its cell prefab; the rune chest tab
    // with its two chests, the eleven reveal slots and their bones.
    public class ShopSceneFile : ShopScene
    {
        public override void Awake()
        {
            base.Awake();
            listContent = new List<ContentShopTab>
            {
                Tab<ContentShopTab>(Part<GemItemUI>()), Tab<ContentRune>(null), Tab<ContentShopTab>(Part<PowerItemUI>()),
                Tab<ContentSale>(Part<SaleBundleItemUI>()),
            };
            var runes = (ContentRune)listContent[(int)Enums.Tabs.Summon];
            runes.Items = new RuneShopItemUI[] { Part<RuneOpenOnceItemUI>(runes.transform), Part<RuneOpenMultiItemUI>(runes.transform) };
            runes.bones = Enumerable.Range(0, 11).Select(i => Part<BoneFollowerGraphic>(runes.transform)).ToArray();
            runes.runes = Enumerable.Range(0, 11).Select(i => Part<Shop.RuneItemUI>(runes.runesGo.transform)).ToList();
            ShopTabbar.listeners.Add(gameObject);
            foreach (var tab in listContent)
            {
                tab.gameObject.SetActive(true);
            }
        }

        T Tab<T>(ShopItemUI prefab) where T : ContentShopTab
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            go.transform.SetParent(transform, false);
            var tab = go.AddComponent<T>();
            tab.itemPrefab = prefab;
            SceneFiller.Fill(tab);
            return tab;
        }
    }

    protected ShopScene OpenShop(Enums.Tabs tab)
    {
        File<ShopSceneFile>("ShopScene");
        Map.OnClickBtnShopScene();
        var shop = Find<ShopScene>();
        shop.SelectTab((int)tab);
        return shop;
    }

    // The world map's scene file: its five map buttons under btnMapContents, each wired to OnClickBtnMap.
    public class WorldMapFile : WorldMapController
    {
        public override void Awake()
        {
            base.Awake();
            for (int i = 0; i < 5; i++)
            {
                Part<ButtonMapUI>(btnMapContents.transform).GetComponent<Button>().onClick.AddListener(OnClickBtnMap);
            }
        }
    }
}

/// <summary>
/// The star upgrades and the shop, each opened from the world map.
/// </summary>
public class ScreenShopTests : ScreenStage
{
    // The upgrade screen's scene file: the grid of cells (row * 5 + level) and its two buttons wired.
    public class UpgradeSceneFile : UpgradeScene
    {
        public override void Awake()
        {
            base.Awake();
            for (int i = 0; i < 25; i++)
            {
                Part<UpgradeItemUI>(contentUpgrade.transform);
            }
            btnUpgrade.onClick.AddListener(OnCLickBtnUpgrade);
            btnReset.onClick.AddListener(OnClickBtnReset);
        }
    }

    // Map 0 won with 3 stars: row 0 costs 1 then 2 stars, so its third level (2 more) is out of reach; the reset
    // gives all 3 back.
    [Fact]
    public void UpgradeScreenSpendsStarsOnTheNextLevelAndRefundsThemOnReset()
    {
        Boot();
        File<UpgradeSceneFile>("UpgradeScene");
        BaseUser.Instance.InfoData.AddData(new RewardItemData { Type = (int)ItemType.MapStar, Id = 0, Quantity = 3 });
        BaseUser.Instance.RefreshData();
        Map.OnClickBtnUpgradeScene();
        var scene = Find<UpgradeScene>();
        var cells = scene.contentUpgrade.GetComponentsInChildren<UpgradeItemUI>();
        Assert.Equal("3 / 3", scene.lbNumberStar.text);

        cells[1].toggle.OnPointerClick(null);
        Assert.False(scene.btnUpgrade.interactable);
        for (int level = 0; level < 3; level++)
        {
            cells[level].toggle.OnPointerClick(null);
            scene.btnUpgrade.OnPointerClick(null);
        }
        Assert.Equal(2, BaseUser.Instance.InfoData.Upgrades[0].Level);
        Assert.Equal(0, BaseUser.Instance.MoneyData.StarUpgrade);
        Assert.Equal("0 / 3", scene.lbNumberStar.text);

        scene.btnReset.OnPointerClick(null);
        Assert.Equal(0, BaseUser.Instance.InfoData.Upgrades[0].Level);
        Assert.Equal("3 / 3", scene.lbNumberStar.text);
        Assert.Empty(Host.Exceptions);
    }

    static T[] Cells<T>(ShopScene shop, Enums.Tabs tab) where T : ShopItemUI
    {
        return shop.listContent[(int)tab].GetComponentsInChildren<T>();
    }

    // Power item 3 costs 40 gems: 100 gems buy two, the third is refused (the player is offered the gem shop). Gems
    // for money and a sale bundle are not paid by the store, so they give nothing.
    [Fact]
    public void ShopSellsPowerItemsForGemsAndRealMoneyPurchasesStayUnpaid()
    {
        Boot();
        var shop = OpenShop(Enums.Tabs.Items);
        var item = Cells<PowerItemUI>(shop, Enums.Tabs.Items).Single(c => c.GetData().Id == 3);
        int owned = BaseUser.Instance.InfoData.GetItem(3).Quantity;
        item.OnClickBtnBuy();
        item.OnClickBtnBuy();
        Assert.Equal(20f, Gems);
        Assert.Equal(owned + 2, BaseUser.Instance.InfoData.GetItem(3).Quantity);
        Assert.Equal((owned + 2).ToString(), item.lbQuantityCurrent.text);
        item.OnClickBtnBuy();
        Answer(false);
        Assert.Equal(20f, Gems);
        Assert.Equal(owned + 2, BaseUser.Instance.InfoData.GetItem(3).Quantity);

        shop.SelectTab((int)Enums.Tabs.Gems);
        Cells<GemItemUI>(shop, Enums.Tabs.Gems)[0].OnClickBtnBuy();
        shop.SelectTab((int)Enums.Tabs.Sale);
        var bundle = Cells<SaleBundleItemUI>(shop, Enums.Tabs.Sale)[0];
        bundle.OnClickBtnBuy();
        Steps(3);
        Assert.Equal(20f, Gems);
        Assert.False(BaseUser.Instance.ShopData.CheckItemPurchased("sale_bundle_0"));
        Assert.True(bundle.BuyBtn.interactable);
        Assert.Empty(Host.Exceptions);
    }

    // Taps Buy on a sale bundle `times` times while the store reports purchases paid (the test's own call).
    static void BuyPaid(SaleBundleItemUI bundle, int times)
    {
        Billing.Store.Paid = true;
        try
        {
            for (int i = 0; i < times; i++)
            {
                bundle.OnClickBtnBuy();
                Steps(2);
            }
        }
        finally
        {
            Billing.Store.Paid = false;
        }
    }

    // Only a purchase the store reports paid (the test's own call) gives a sale bundle's contents: bundle 0 is 300
    // gems and 3 each of power items 0 and 1. It is bought once: a second purchase is refused.
    [Fact]
    public void PaidSaleBundleGivesItsContentsOnce()
    {
        Boot();
        var shop = OpenShop(Enums.Tabs.Sale);
        var bundle = Cells<SaleBundleItemUI>(shop, Enums.Tabs.Sale)[0];
        int owned = BaseUser.Instance.InfoData.GetItem(1).Quantity;
        BuyPaid(bundle, 2);
        Assert.Equal(400f, Gems);
        Assert.Equal(owned + 3, BaseUser.Instance.InfoData.GetItem(1).Quantity);
        Assert.True(BaseUser.Instance.ShopData.CheckItemPurchased("sale_bundle_0"));
        Assert.False(bundle.BuyBtn.interactable);
        Assert.Empty(Host.Exceptions);
    }

    // Bundle 1 holds hero 3 (shops/shop_sale_bundle.csv, type 7): a paid purchase tells the buy-hero quest of it.
    [Fact]
    public void PaidSaleBundleWithAHeroReportsTheHeroBought()
    {
        Boot();
        var bundle = Cells<SaleBundleItemUI>(OpenShop(Enums.Tabs.Sale), Enums.Tabs.Sale).Single(c => c.GetData().Id == 1);
        var heroes = new List<int>();
        EventManager.EventQuest1 bought = (id, quantity) => heroes.Add(id);
        EventManager.BuyHero += bought;
        BuyPaid(bundle, 1);
        EventManager.BuyHero -= bought;
        Assert.Equal(new[] { 3 }, heroes);
        Assert.Empty(Host.Exceptions);
    }
}
