using System.Collections.Generic;
using System.Linq;
using Data;
using Rune;
using RPGCaro.Constant;
using Shop;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using RuneData = Data.RuneData;
using RuneItemUI = Rune.RuneItemUI;

/// <summary>
/// Runes: the shop's rune chests and the rune screen (compose, enhance, sell, equip, unequip, sort, bag expansion).
/// </summary>
public class ScreenRuneTests : ScreenStage
{
    static RuneData Runes => BaseUser.Instance.AssetsoryData.RuneData;

    static float Keys => BaseUser.Instance.MoneyData.RuneKeyNumber;

    // The chest animation (1 s), then the player's tap on the shield.
    static void Reveal(ContentRune tab)
    {
        Host.Run(40);
        tab.shield.OnClickBtn();
    }

    // The single chest opens free first, then for the player's one key, then for 30 gems; the multi chest (270 gems)
    // is refused until the gems are there, and gives eleven runes, the first at the bonus star (2).
    [Fact]
    public void RuneChestsOpenOnceOrElevenTimesForTheFreeTimerAKeyOrGems()
    {
        Boot();
        var shop = OpenShop(Enums.Tabs.Summon);
        var tab = (ContentRune)shop.listContent[(int)Enums.Tabs.Summon];
        var once = tab.Items[0];
        var multi = tab.Items[1];

        once.OnClickBtn();
        Reveal(tab);
        Assert.Equal(1, Runes.NumberBagCurrent);
        Assert.Equal((Runes.GetRunes()[0].Star + 1) / 6f, tab.rune.imgStar.fillAmount);
        Assert.True(BaseUser.Instance.ShopData.TimeFreeOpenRune > TimeManager.Instance.TimeSecondsUTC);
        Assert.Equal(100f, Gems);
        Assert.Equal(1f, Keys);
        once.OnClickBtn();
        Reveal(tab);
        Assert.Equal(0f, Keys);
        once.OnClickBtn();
        Reveal(tab);
        Assert.Equal(3, Runes.NumberBagCurrent);
        Assert.Equal(70f, Gems);

        multi.OnClickBtn();
        Answer(false);
        Assert.Equal(3, Runes.NumberBagCurrent);
        BaseUser.Instance.InfoData.AddData(new RewardItemData { Type = (int)ItemType.Gem, Quantity = 200 });
        multi.OnClickBtn();
        Reveal(tab);
        Assert.Equal(14, Runes.NumberBagCurrent);
        Assert.Equal(0f, Gems);
        Assert.Equal(2, Runes.GetRunes()[3].Star);
        Assert.Equal(0.5f, tab.runes[0].imgStar.fillAmount);

        // Ten keys open the multi chest, once the full bag (20) is expanded by 10 for 50 gems.
        BaseUser.Instance.InfoData.AddData(new RewardItemData { Type = (int)ItemType.RuneKey, Quantity = 10 });
        BaseUser.Instance.InfoData.AddData(new RewardItemData { Type = (int)ItemType.Gem, Quantity = 50 });
        shop.SelectTab((int)Enums.Tabs.Summon);
        multi.OnClickBtn();
        Assert.Equal(14, Runes.NumberBagCurrent);
        Confirm();
        Assert.Equal(30, Runes.LimitNumber);
        multi.OnClickBtn();
        Reveal(tab);
        Assert.Equal(25, Runes.NumberBagCurrent);
        Assert.Equal(0f, Keys);
        Assert.Equal(0f, Gems);
        Assert.Empty(Host.Exceptions);
    }

    // The rune screen's scene file: the hero list's and the bag's cell prefabs (a bag row holds four runes), and the
    // controller's three panels: the hero's six slots with the rune menu and its buttons (one per action), the
    // compose panel with its three sources, the enhance panel.
    public class RuneSceneFile : RuneScene
    {
        public override void Awake()
        {
            base.Awake();
            // The blanks made for the panels' fields are not in the scene: its parts are.
            DestroyImmediate(controller.runeContent.gameObject);
            DestroyImmediate(controller.runeHeroContent.gameObject);
            runeListHero.cellView = Part<Hero.HeroItemUI>();
            var row = Part<RuneRowItemUI>();
            row.ListUI = Enumerable.Range(0, 4).Select(i => Part<RuneItemUI>(row.transform)).ToList();
            runeListItem.cellView = row;
            var hero = Part<RuneHeroContent>(controller.transform);
            hero.RunesUI = Enumerable.Range(0, 6).Select(i => Part<RuneItemUI>(hero.transform)).ToList();
            hero.runeListItem = runeListItem;
            hero.menu.buttons = Enumerable.Range(0, 6).Select(i => Part<Button>(hero.menu.transform)).ToArray();
            var compose = Part<RuneComposeContent>(controller.transform);
            compose.items = Enumerable.Range(0, 3).Select(i => Part<RuneComposeItemUI>(compose.transform)).ToList();
            var enhance = Part<RuneEnhanceContent>(controller.transform);
            enhance.heroContent = hero;
            controller.Items = new List<RuneContentUI> { hero, compose, enhance };
            controller.runeContent = runeListItem;
            controller.runeHeroContent = hero;
        }
    }

    static float Crystals => BaseUser.Instance.MoneyData.Crystal;

    // Runes in the bag, as the rewards of the game give them.
    static RuneItem[] Give(params (int id, int star, int level)[] runes)
    {
        foreach (var r in runes)
        {
            BaseUser.Instance.InfoData.AddData(new RuneItem { Id = r.id, Star = r.star, Level = r.level, Type = (int)ItemType.Rune, Quantity = 1 });
        }
        return Runes.GetRunes().ToArray();
    }

    RuneScene OpenRunes()
    {
        File<RuneSceneFile>("RuneScene");
        Map.OnClickBtnRune();
        Host.Run(1);
        return Find<RuneScene>();
    }

    // The bag as shown, row by row.
    static List<RuneItem> Bag(RuneScene scene)
    {
        return scene.runeListItem.scroller.GetComponentsInChildren<RuneRowItemUI>().OrderBy(r => r.dataIndex)
            .SelectMany(r => r.ListUI.Where(c => c.gameObject.activeSelf).Select(c => c.GetData())).ToList();
    }

    // The player taps a rune in the bag.
    static void Tap(RuneScene scene, RuneItem rune)
    {
        scene.runeListItem.scroller.GetComponentsInChildren<RuneItemUI>().First(c => c.GetData() == rune)
            .GetComponent<Button>().OnPointerClick(null);
    }

    static RuneMenuContent Menu(RuneScene scene) => scene.controller.runeHeroContent.menu;

    static void Confirm() => Find<UI.RequireBuyItemScene>().OnClickBtn(true);

    // Three alike runes (id 2, star 0) compose into one of star 1 for 100 crystals. A rune (level 0, star 0) with a
    // bonus of 10 from failed tries enhances surely (chance 90 + 10) for 10 crystals; success clears the bonus.
    [Fact]
    public void RunesComposeAndEnhanceForCrystals()
    {
        Boot();
        BaseUser.Instance.InfoData.AddData(new RewardItemData { Type = (int)ItemType.Crystal, Quantity = 200 });
        var runes = Give((2, 0, 0), (2, 0, 0), (2, 0, 0), (3, 0, 0));
        runes[3].EnhanceRatioBonus = 10;
        var scene = OpenRunes();

        Tap(scene, runes[1]);
        Menu(scene).OnClickBtn((int)RuneCallbackType.Compose);
        ((RuneComposeContent)scene.controller.Items[(int)RuneCallbackType.Compose]).OnClickComposeBtn();
        Host.Run(40);
        Assert.Equal(2, Runes.NumberBagCurrent);
        Assert.Equal(1, Runes.GetRunes().Single(r => r.Id == 2).Star);
        Assert.Equal(100f, Crystals);
        Assert.Equal(2, Bag(scene).Count);

        Tap(scene, runes[3]);
        Menu(scene).OnClickBtn((int)RuneCallbackType.Enhance);
        ((RuneEnhanceContent)scene.controller.Items[(int)RuneCallbackType.Enhance]).OnClickEnhanceBtn();
        Host.Run(40);
        Assert.Equal(1, runes[3].Level);
        Assert.Equal(0f, runes[3].EnhanceRatioBonus);
        Assert.Equal(90f, Crystals);
        Assert.Empty(Host.Exceptions);
    }

    // A bag rune (star 0) sells for 10 crystals; one equips into hero 0's first slot and leaves the bag; unequipping
    // it costs 5 gems and puts it back.
    [Fact]
    public void RunesSellEquipAndUnequip()
    {
        Boot();
        var runes = Give((0, 0, 0), (1, 0, 0));
        var scene = OpenRunes();

        Tap(scene, runes[0]);
        Menu(scene).OnClickBtn((int)RuneCallbackType.Sell);
        Confirm();
        Host.Run(2);
        Assert.Equal(new[] { runes[1] }, Runes.GetRunes());
        Assert.Equal(10f, Crystals);

        Tap(scene, runes[1]);
        Menu(scene).OnClickBtn((int)RuneCallbackType.Equip);
        Menu(scene).OnClickSlotEquip(0);
        Assert.Empty(Runes.GetRunes());
        Assert.Equal(new[] { runes[1] }, Runes.GetHeroRunes(0));
        var slot = scene.controller.runeHeroContent.RunesUI[0];
        Assert.Same(runes[1], slot.GetData());
        Assert.Empty(Bag(scene));

        slot.GetComponent<Button>().OnPointerClick(null);
        Menu(scene).OnClickBtn((int)RuneCallbackType.UnEquip);
        Confirm();
        Assert.Equal(new[] { runes[1] }, Runes.GetRunes());
        Assert.Empty(Runes.GetHeroRunes(0));
        Assert.Equal(95f, Gems);
        Assert.Equal(new[] { runes[1] }, Bag(scene));
        Assert.Empty(Host.Exceptions);
    }

    // A rune equipped into hero 0's taken first slot, once the player agrees, sends the rune there back to the bag.
    [Fact]
    public void ARuneEquippedIntoATakenSlotSendsTheOneThereBackToTheBag()
    {
        Boot();
        var runes = Give((0, 0, 0), (1, 0, 0));
        var scene = OpenRunes();
        Tap(scene, runes[0]);
        Menu(scene).OnClickBtn((int)RuneCallbackType.Equip);
        Menu(scene).OnClickSlotEquip(0);

        Tap(scene, runes[1]);
        Menu(scene).OnClickBtn((int)RuneCallbackType.Equip);
        Menu(scene).OnClickSlotEquip(0);
        Answer(true);
        Assert.Equal(new[] { runes[1] }, Runes.GetHeroRunes(0));
        Assert.Equal(new[] { runes[0] }, Runes.GetRunes());
        Assert.Equal(new[] { runes[0] }, Bag(scene));
        Assert.Empty(Host.Exceptions);
    }

    // A rune worn by hero 0 (rune 1, star 0: +2 armour) counts in the hero's figures once the rune screen closes; a
    // damage rune whose kind, star and level add up the same (0, 1, 0) takes its place, and the armour goes.
    [Fact]
    public void ARuneWornByAHeroCountsInItsFiguresWhenTheScreenCloses()
    {
        Boot();
        var runes = Give((1, 0, 0), (0, 1, 0));
        var hero = BaseData.Instance.GetLocalData<LocalData.BaseHeroData>(LocalDataType.Hero, 0);
        float armour = hero.GetTotalArmor(0, 0);
        var scene = OpenRunes();
        Tap(scene, runes[0]);
        Menu(scene).OnClickBtn((int)RuneCallbackType.Equip);
        Menu(scene).OnClickSlotEquip(0);
        scene.OnClickCloseBtn();
        Assert.Equal(armour + 2, hero.GetTotalArmor(0, 0));

        scene = OpenRunes();
        Tap(scene, runes[1]);
        Menu(scene).OnClickBtn((int)RuneCallbackType.Equip);
        Menu(scene).OnClickSlotEquip(0);
        Answer(true);
        scene.OnClickCloseBtn();
        Assert.Equal(armour, hero.GetTotalArmor(0, 0));
        Assert.Empty(Host.Exceptions);
    }

    // The bag shows the best runes first (star, then kind, then level) or, reversed, last. Each expansion adds 10
    // slots (20 at start) and costs 10 gems more than the one before: 50, 60, 70.
    [Fact]
    public void RuneBagSortsAndExpandsForGems()
    {
        Boot();
        BaseUser.Instance.InfoData.AddData(new RewardItemData { Type = (int)ItemType.Gem, Quantity = 100 });
        var runes = Give((1, 0, 2), (0, 1, 0), (5, 0, 0), (1, 0, 3), (0, 2, 0));
        var scene = OpenRunes();
        var best = new[] { runes[4], runes[1], runes[2], runes[3], runes[0] };
        Assert.Equal(best, Bag(scene));
        scene.runeListItem.OnClickReverseBtn();
        Host.Run(2);
        Assert.Equal(best.Reverse(), Bag(scene));

        foreach (int price in new[] { 50, 60, 70 })
        {
            float gems = Gems;
            scene.runeListItem.OnClickExpandBtn();
            Confirm();
            Assert.Equal(gems - price, Gems);
        }
        Assert.Equal(50, Runes.LimitNumber);
        Assert.Equal("5/50", scene.runeListItem.numberItemLb.text);
        Assert.Empty(Host.Exceptions);
    }
}
