using System.Collections.Generic;
using System.Linq;
using Data;
using Tournament;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class TournamentTests : SocialWorld
{
    // The client sends its tournament version (2) at start. Every answer lets the start go on to the world map; the
    // tournament then opens on Normal and ShouldUpdate, and not on ForceUpdate.
    [Theory]
    [InlineData(2, 0, DataService.VerifyResponseCode.Normal)]
    [InlineData(3, 0, DataService.VerifyResponseCode.ShouldUpdate)]
    [InlineData(3, 3, DataService.VerifyResponseCode.ForceUpdate)]
    public void VersionCheckLetsPlayGoOnOrClosesTheTournamentByItsCode(int latest, int minimum, DataService.VerifyResponseCode code)
    {
        try
        {
            Boot(() =>
            {
                Server.LatestVersion = latest;
                Server.MinimumVersion = minimum;
            });
            Assert.Equal(code, DataService.Instance.TournamentVerifyResponseCode);
            BaseUser.Instance.InfoData.Maps[BaseData.Instance.config.TournamentRequireOpenMap].Star = 1;
            map.OnClickBtnTournament();
            bool opens = code != DataService.VerifyResponseCode.ForceUpdate;
            Assert.Equal(opens, SSSceneManager.Instance.IsSceneInAnyStack(Constant.SceneName.TournamentScene));
            Assert.Equal(opens ? null : GlobalFunction.GetText("social/error"), Notice);
        }
        finally
        {
            Server.LatestVersion = Server.MinimumVersion = 0;
        }
    }

    // The button asks for the required map first; a player who is not signed in is asked to sign in (declining closes
    // the tournament); a player without a name is asked for one, and the tournament then shows.
    [Fact]
    public void TournamentOpensOnlyBehindItsGates()
    {
        Boot();
        map.OnClickBtnTournament();
        Assert.Equal(GlobalFunction.GetText("social/require_pass_map"), Notice);
        Assert.False(SSSceneManager.Instance.IsSceneInAnyStack(Constant.SceneName.TournamentScene));
        Until(() => Notice == null);

        BaseUser.Instance.InfoData.Maps[BaseData.Instance.config.TournamentRequireOpenMap].Star = 1;
        string token = User.token_id;
        User.token_id = string.Empty;
        map.OnClickBtnTournament();
        var login = Shown<RequirePopupScene>();
        Assert.StartsWith(GlobalFunction.GetText("social/require_login"), login.lbContent.text);
        login.OnClickBtn(false);
        Assert.False(SSSceneManager.Instance.IsSceneInAnyStack(Constant.SceneName.TournamentScene));

        User.token_id = token;
        Assert.True(string.IsNullOrEmpty(User.name));
        var scene = OpenTournament();
        Assert.False(string.IsNullOrEmpty(User.name));
        Assert.Equal("x5", scene.EnergyLb.text);
        Assert.Empty(Host.Exceptions);
    }

    // A new player is Bronze: the rank shows, with the season within its grand season; the group tab lists the player,
    // and the other tabs load, with no owner row for a player without a score or elo.
    [Fact]
    public void TournamentShowsThePlayersRankAndTheRankingTabs()
    {
        Boot();
        var scene = OpenTournament();
        Assert.Equal(GlobalFunction.GetText("social/tournament_rank_0"), scene.RankLb.text);
        int season = (TournamentService.Instance.Data.Season - 1) % TournamentConstant.NumberPerGrandSeason + 1;
        Assert.Equal(GlobalFunction.GetText("social/season_current") + " : " + season, scene.SeasonLb.text);
        Assert.Contains(Rows<TournamentItemUI>(scene.Contents[0].scroller), r => r.nameLb.text == User.name);

        for (int i = 1; i < 4; i++)
        {
            var owner = scene.Contents[i].OwnerItem.transform.parent.gameObject;
            scene.tabbarWidget.SetSelected(i);
            Until(() => !owner.activeSelf);
            Steps(3);
            Assert.Null(Notice);
        }
        Assert.Empty(Host.Exceptions);
    }

    // From the Play button to the end of a tournament battle. The tournament map's battle scene (its map prefab) is not
    // in the project: a blank scene stands in for it, and the battle's part is played through the events GameController
    // raises to TournamentGamePlay: the start, two kills of enemy 0 (10 points each), a wave called 3 s early (5 points
    // a second), the end.
    void PlayBattle(TournamentScene scene)
    {
        SSSceneManager.SceneTypes[Constant.SceneName.Gameplay] = typeof(SSController);
        scene.OnClickPlayBtn();
        Shown<SelectHeroScene>().OnClickBtnPlay();
        Assert.True(SSSceneManager.Instance.IsSceneInAnyStack(Constant.SceneName.Gameplay));

        var bar = new GameObject("TournamentBar");
        var label = new GameObject("Score");
        label.transform.SetParent(bar.transform, false);
        label.tag = "TournamentScore";
        label.AddComponent<Text>();
        TournamentGamePlay.Instance.Init(true);
        var enemy = new GameObject("enemy");
        enemy.SetActive(false);
        var unit = enemy.AddComponent<Unit.BaseEnemy>();
        EventManager.OnStartGame();
        Steps(5);
        EventManager.OnUnitKillAnEnemy(unit, null);
        EventManager.OnIsNextWaveCalledEarly(3);
        EventManager.OnUnitKillAnEnemy(unit, null);
        EventManager.OnFinishGame(true);
        Steps(5);
        SSSceneManager.Instance.GoHome();
        Steps(2);
        // What the battle's GameController does as it ends, since this blank battle scene holds none.
        Gameplay.GameData.Reset();
    }

    // The start spends one energy (of 5) by the server's count, and the battle's score (35) reaches the season ranking.
    [Fact]
    public void TournamentBattleSpendsEnergyAndItsScoreReachesTheSeasonRanking()
    {
        Boot();
        PlayBattle(OpenTournament());
        Assert.Equal(4, TournamentService.Instance.Data.Energy);
        Assert.Equal(35, TournamentService.Instance.Data.BestScore);

        var scene = OpenTournament();
        Until(() => scene.EnergyLb.text == "x4");
        scene.tabbarWidget.SetSelected(1);
        Until(() => Rows<TournamentItemUI>(scene.Contents[1].scroller).Any(r => r.nameLb.text == User.name));
        var row = Rows<TournamentItemUI>(scene.Contents[1].scroller).First(r => r.nameLb.text == User.name);
        Assert.Equal("35", row.scoreLb.text);
        Assert.Equal("1", row.waveLb.text);
        Assert.Empty(Host.Exceptions);
    }

    // The rules screen's labels hold their templates, as its scene file does.
    class Rules : TournamentRules
    {
        public override void Awake()
        {
            GrandSeasonLb.text = LimitItemLb.text = "{0}";
            GroupLb.text = "{0} {1}";
        }
    }

    // The rules tell the figures of the config the tournament plays by: seasons to a grand season, power items a
    // battle, the player's group size and how many of it go up.
    [Fact]
    public void TheRulesShowTheTournamentConfigsFigures()
    {
        SSSceneManager.SceneTypes[Constant.SceneName.TournamentRules] = typeof(Rules);
        Boot();
        OpenTournament().OnClickRulesBtn();
        var rules = Shown<TournamentRules>();
        var config = TournamentService.Instance.Config;
        var group = config.groups[TournamentService.Instance.Data.RankCurrent];
        Assert.Equal(config.season.number_per_grand_season.ToString(), rules.GrandSeasonLb.text);
        Assert.Equal(config.player.max_item_usage.ToString(), rules.LimitItemLb.text);
        Assert.Equal(group.max_player + " " + group.number_player_rank_up, rules.GroupLb.text);
        Assert.Empty(Host.Exceptions);
    }

    // The rewards' grand tab: a row for the first, one for 2nd-10th, then one for each band of the top percent. A config
    // without the 2nd-10th rewards hides that row, and each band keeps its own row.
    [Fact]
    public void GrandRewardsShowEachPlaceAndBandInItsRow()
    {
        Boot();
        var scene = OpenTournament();
        TournamentService.Instance.Config.grandReward.rewards.Remove(1);
        scene.OnClickRewardBtn();
        var popup = Shown<TournamentRewardsScene>();
        // The scene file's parts: the row list, a row prefab without prize slots, the tab bar telling the popup.
        popup.UIItems = new List<TournamentRewardItemUI>();
        popup.giftPrefab.listGift = new List<RewardItemUI>();
        popup.tabbar.listeners.Add(popup.gameObject);

        popup.tabbar.SetSelected(1);
        var rows = popup.UIItems.Where(r => r.gameObject.activeSelf).Select(r => r.RankNameLb.text);
        Assert.Equal(new[] { "1st", "0-1%", "1-5%", "5-10%", "10-20%", "20-50%", "50-100%" }, rows);
        Assert.Empty(Host.Exceptions);
    }

    // Once the season ends, its reward (Bronze: 20 gems) is collected once; collecting again finds none.
    [Fact]
    public void TournamentRewardIsClaimedOnce()
    {
        Boot();
        PlayBattle(OpenTournament());
        NextSeason();
        var scene = OpenTournament();
        float gems = Gems;

        scene.OnClickCollectBtn();
        Shown<RewardGiftPopupScene>();
        Assert.Equal(gems + 20, Gems);
        SSSceneManager.Instance.Close();

        scene.OnClickCollectBtn();
        Until(() => Notice != null);
        Assert.Equal(GlobalFunction.GetText("social/not_reward"), Notice);
        Assert.Equal(gems + 20, Gems);
        Assert.Empty(Host.Exceptions);
    }
}
