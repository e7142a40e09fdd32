using System;
using System.Linq;
using DailyGift;
using Data;
using Quest;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The start as a returning player sees it: the game booted by BaseScene up to the world map, whose daily gift screen
// opens by itself; the scenes' lists and prefabs, which their scene files would hold, are made here.
public static class ScreenGiftsBoot
{
    // Boots a player who skipped the first map's tutorial (the story dialog's Skip), so the world map stays up, and runs
    // until the world map has opened the daily gift screen. setUp runs before the first frame.
    public static RollupScene Boot(string dataDir, Action setUp = null)
    {
        BaseUser.Instance.TutorialData.SetAndSaveSkipMap(0);
        BaseScene.Create(dataDir);
        setUp?.Invoke();
        for (int i = 0; i < 900 && UnityEngine.Object.FindObjectOfType<RollupScene>() == null; i++)
        {
            BaseScene.Step();
        }
        Assert.True(BaseScene.ReachedWorldMap);
        return Assert.IsType<RollupScene>(UnityEngine.Object.FindObjectOfType<RollupScene>());
    }

    // Boots and dismisses the daily gift screen: the world map is on top.
    public static WorldMapController BootToWorldMap(string dataDir, Action setUp = null)
    {
        Boot(dataDir, setUp);
        SSSceneManager.Instance.Close();
        World.Steps(2);
        return Assert.IsType<WorldMapController>(UnityEngine.Object.FindObjectOfType<WorldMapController>());
    }
}

public class ScreenGiftsTests : World
{
    static float Gems => BaseUser.Instance.MoneyData.Gem;

    // One battle as GameController reports it to the quests: start, the kills of enemy 0, the end.
    static void PlayBattle(int kills)
    {
        var go = new GameObject("enemy");
        go.SetActive(false);
        var enemy = go.AddComponent<Unit.BaseEnemy>();
        enemy.id = 0;
        EventManager.OnStartGame();
        for (int i = 0; i < kills; i++)
        {
            EventManager.OnUnitKillAnEnemy(enemy, null);
        }
        EventManager.OnFinishGame(true);
    }

    // Quest 0 of the shipped table: kill 20 of enemy 0 for 5 gems. Below order 10 a battle's kills are added when it
    // ends; from 10 they show live during it (no shipped kill row has such an order: row 0 is given it). Either way
    // each kill counts once, and the reward is paid once.
    [Theory]
    [InlineData(0)]
    [InlineData(10)]
    public void KillQuestCountsEachKillOnceAndPaysItsRewardOnce(int order)
    {
        var map = ScreenGiftsBoot.BootToWorldMap(dataDir, () =>
        {
            var table = MainMenuController.Instance.QuestData;
            table.data = new TextAsset(table.data.text.Replace("\n0,0,quest/kill_enemy", "\n0," + order + ",quest/kill_enemy"));
        });
        PlayBattle(19);
        Assert.Equal(19, BaseUser.Instance.QuestData.GetQuest(0).Count);
        PlayBattle(20);
        float gems = Gems;

        map.OnClickBtnQuestScene();
        var scene = UnityEngine.Object.FindObjectOfType<QuestScene>();
        // The scene file's row prefab, and its claim button's wiring.
        scene.cellview = Part<QuestItemUI>();
        Steps(1);
        // Claimable quests come first.
        var row = scene.scroller.GetComponentsInChildren<QuestItemUI>().Single(r => r.dataIndex == 0);
        Assert.Equal("20/20", row.lbCount.text);
        row.btnReceive.onClick.AddListener(row.OnClickBtnReceive);
        row.btnReceive.OnPointerClick(null);
        row.btnReceive.OnPointerClick(null);

        Assert.Equal(gems + 5, Gems);
        Assert.Equal("0/50", row.lbCount.text);
        Assert.Equal(1, BaseUser.Instance.QuestData.GetQuest(0).Level);
        Assert.Empty(Host.Exceptions);
    }

    // The daily gift screen's week panel as its scene file holds it: seven day cells, listening to the tab bar.
    static DailyGiftContentUI WeekPanel(RollupScene scene)
    {
        var week = Part<DailyGiftContentUI>(scene.transform);
        week.GiftsUI = Enumerable.Range(0, 7).Select(i => Part<RollupItemUI>(week.transform)).ToList();
        scene.tabbar.listeners.Add(week.gameObject);
        return week;
    }

    // Day 1 of the shipped table is 10 gems: today's cell pays it once, and the cell then shows it claimed.
    [Fact]
    public void DailyGiftPaysTodaysGiftOnce()
    {
        var week = WeekPanel(ScreenGiftsBoot.Boot(dataDir));
        SSSceneManager.Instance.Close();
        Steps(2);
        float gems = Gems;

        UnityEngine.Object.FindObjectOfType<WorldMapController>().OnClickBtnRollup();
        var today = week.GiftsUI[0];
        Assert.True(today.BadgeImg.gameObject.activeSelf);
        today.GetComponent<Button>().OnPointerClick(null);
        today.GetComponent<Button>().OnPointerClick(null);
        week.GiftsUI[1].GetComponent<Button>().OnPointerClick(null);

        Assert.Equal(gems + 10, Gems);
        Assert.True(today.check.activeSelf);
        Assert.Equal(1, BaseUser.Instance.Daily.Rollup.day_rollup);
        Assert.Empty(Host.Exceptions);
    }

    // Once the week's last day is claimed (until the next day's reset) the screen still opens on that week.
    [Fact]
    public void DailyGiftShowsTheWeekAfterItsLastDayIsClaimed()
    {
        var scene = ScreenGiftsBoot.Boot(dataDir);
        var week = WeekPanel(scene);
        // Six days claimed: the open screen shows day 7 as today's.
        BaseUser.Instance.Daily.Rollup.day_rollup = 6;
        scene.tabbar.SetSelected(0);
        week.GiftsUI[6].GetComponent<Button>().OnPointerClick(null);
        SSSceneManager.Instance.Close();
        Steps(2);

        UnityEngine.Object.FindObjectOfType<WorldMapController>().OnClickBtnRollup();

        Assert.All(week.GiftsUI, cell => Assert.True(cell.gameObject.activeSelf && cell.check.activeSelf));
    }

    // The world map's video button: a finished ad pays reward 0 of the shipped table (10 gems) and uses one of the
    // day's videos.
    [Fact]
    public void FinishedRewardedAdPaysItsReward()
    {
        var map = ScreenGiftsBoot.BootToWorldMap(dataDir);
        float gems = Gems;
        int videos = BaseUser.Instance.Daily.Ads.NumberRewardVideo;

        map.OnClickBtnRewardVideo();
        Steps(30);

        Assert.Equal(gems + 10, Gems);
        Assert.Equal(videos - 1, BaseUser.Instance.Daily.Ads.NumberRewardVideo);
        Assert.False(Ads.AdsManager.Instance.Data.RewardVideo.IsCanReceive);
        Assert.Empty(Host.Exceptions);
    }
}
