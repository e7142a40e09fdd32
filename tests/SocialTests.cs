using System;
using System.IO;
using System.Linq;
using Comment;
using Data;
using GameServer;
using Gameplay;
using GiftCode;
using Newtonsoft.Json;
using SocialTD2;
using Tournament;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The game booted by BaseScene as a returning player who skipped the first map's tutorial, up to the world map (its
// daily gift screen closed), signed in as a new player of the game server stand-in. The lists and cells that the scene
// files would hold are made here. The Social and Tournament tests share it.
public abstract class SocialWorld : World
{
    protected WorldMapController map;

    protected static GameServerStandIn Server => BaseScene.Server;

    protected static UserInfo User => BaseUser.Instance.UserInfoData;

    protected static float Gems => BaseUser.Instance.MoneyData.Gem;

    // The text of the notice popup on screen, if any.
    protected static string Notice => Object.FindObjectOfType<NotifyPopupScene>()?.lbText.text;

    // setUp runs before the first frame. The server's clock first moves on to the middle of a season (see NextSeason).
    protected void Boot(Action setUp = null)
    {
        BaseUser.Instance.TutorialData.SetAndSaveSkipMap(0);
        BaseScene.Create(dataDir);
        NextSeason();
        setUp?.Invoke();
        Until(() => Object.FindObjectOfType<DailyGift.RollupScene>() != null);
        SSSceneManager.Instance.Close();
        Steps(2);
        map = Object.FindObjectOfType<WorldMapController>();
        Assert.NotNull(map);
        User.token_id = "player-" + Guid.NewGuid().ToString("N");
    }

    // Moves the server's clock on to the middle of its next season (seasons of config "1"."0" seconds from "1"."4"):
    // the season before it ends, and the last hour of a season, when the server closes it, is far off.
    protected static void NextSeason()
    {
        var season = JsonConvert.DeserializeObject<TournamentConfig>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "tournament_config.json"))).season;
        long into = (Server.Now - season.tournament_start) % season.duration;
        Server.ClockOffset += season.duration - into + season.duration / 2;
    }

    protected static void Until(Func<bool> done, int frames = 300)
    {
        for (int i = 0; i < frames && !done(); i++)
        {
            BaseScene.Step();
        }
        Assert.True(done());
    }

    protected static T Shown<T>() where T : SSController
    {
        Until(() => Object.FindObjectOfType<T>() != null);
        return Object.FindObjectOfType<T>();
    }

    // The world map's tournament button with the required map cleared; a player without a name types one into the name
    // popup. Returns the tournament screen once it shows the player's rank and energy.
    protected TournamentScene OpenTournament()
    {
        BaseUser.Instance.InfoData.Maps[BaseData.Instance.config.TournamentRequireOpenMap].Star = 1;
        map.OnClickBtnTournament();
        var scene = Wire(Object.FindObjectOfType<TournamentScene>());
        if (string.IsNullOrEmpty(User.name))
        {
            var popup = Shown<TournamentSetNameScene>();
            popup.SetName("P" + Guid.NewGuid().ToString("N").Substring(0, 10));
            popup.OnClickOkBtn();
        }
        Until(() => scene.EnergyLb.text.StartsWith("x") && !string.IsNullOrEmpty(scene.RankLb.text));
        return scene;
    }

    // The tournament screen's four ranking tabs (group, season, grand season, last grand season), listening to its tab bar.
    static TournamentScene Wire(TournamentScene scene)
    {
        if (scene.Contents.Length == 0)
        {
            scene.Contents = new TournamentContentUI[4];
            for (int i = 0; i < 4; i++)
            {
                var tab = Part<TournamentContentUI>(scene.tabbarWidget.transform);
                tab.index = i;
                tab.prefab = Cell(tab.transform);
                tab.prefab.gameObject.SetActive(false);
                tab.OwnerItem = Cell(new GameObject("Owner").transform);
                tab.OwnerItem.transform.parent.SetParent(tab.transform, false);
                scene.tabbarWidget.listeners.Add(tab.gameObject);
                scene.Contents[i] = tab;
            }
        }
        return scene;
    }

    static TournamentItemUI Cell(Transform parent)
    {
        var cell = Part<TournamentItemUI>(parent);
        cell.heroImgs = new Image[0];
        return cell;
    }

    protected static T[] Rows<T>(EnhancedUI.EnhancedScroller.EnhancedScroller scroller) where T : Component
    {
        return scroller.ScrollRect.content.GetComponentsInChildren<T>().OrderBy(r => r.GetComponent<EnhancedUI.EnhancedScroller.EnhancedScrollerCellView>().dataIndex).ToArray();
    }
}

public class SocialTests : SocialWorld
{
    // From the tournament's comment button: a comment is posted under the player's name, shows first, is liked once, and
    // the map's list, read again from the server, holds it with its like.
    [Fact]
    public void CommentIsPostedListedAndLikedOnce()
    {
        Boot();
        OpenTournament().OnClickCommentBtn();
        var scene = Shown<CommentLikeScene>();
        string message = "Wave 7 needs mages " + Guid.NewGuid().ToString("N");
        scene.SetMessage(message);
        scene.OnClickPostBtn();
        Until(() => Rows<CommentItemUI>(scene.scroller).FirstOrDefault()?.CommentLb.text == message);

        var row = Rows<CommentItemUI>(scene.scroller)[0];
        Assert.Equal(User.name, row.NameLb.text);
        Assert.Equal("0", row.LikeLb.text);
        row.OnClickLikeBtn();
        Assert.Equal("1", row.LikeLb.text);
        Steps(5);
        row.OnClickLikeBtn();
        Assert.Equal(GlobalFunction.GetText("social/liked_comment"), Notice);
        Assert.Equal("1", row.LikeLb.text);

        // The notice closes itself; then the comments close back to the tournament, and open again.
        Until(() => Notice == null);
        scene.OnClickCloseBtn();
        Object.FindObjectOfType<TournamentScene>().OnClickCommentBtn();
        Until(() => Rows<CommentItemUI>(scene.scroller).Any(r => r.CommentLb.text == message));
        CommentItem stored = null;
        CommentLikeService.Instance.GetComment(PlayType.Endless, TournamentService.Instance.Config.GetMapId(), 0,
            list => stored = list.Single(c => c.message == message));
        Until(() => stored != null);
        Assert.Equal(1, stored.number_likes);
        Assert.Empty(Host.Exceptions);
    }

    // The settings' gift code button opens the popup; a code pays each of its rewards (gems, a power item) once, and the
    // server refuses it the second time, which pays nothing.
    [Fact]
    public void GiftCodeIsRedeemedOnceAndItsRewardsAreAdded()
    {
        Boot();
        string code = "GIFT" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Server.AddGiftCode(code, (0, (int)ItemType.Gem, 150), (1, (int)ItemType.Power, 2));
        float gems = Gems;
        int items = BaseUser.Instance.InfoData.Items[1].Quantity;

        void Open()
        {
            var button = Part<SettingButton>(map.transform);
            button.type = TypeBtnSetting.GiftCode;
            button.OnClickBtn();
            var scene = Shown<GiftCodeScene>();
            scene.SetCode(" " + code + " ");
            scene.OnClickBtnOk();
        }
        Open();
        Shown<RewardGiftPopupScene>();
        Assert.Equal(gems + 150, Gems);
        Assert.Equal(items + 2, BaseUser.Instance.InfoData.Items[1].Quantity);

        SSSceneManager.Instance.Close();
        Open();
        Until(() => Notice != null);
        Assert.Equal(GlobalFunction.GetText("social/error") + " (403) ", Notice);
        Assert.Equal(gems + 150, Gems);
        Assert.Equal(items + 2, BaseUser.Instance.InfoData.Items[1].Quantity);
        Assert.Empty(Host.Exceptions);
    }

    // The Facebook screen's rows, as its scene file lists them in FBType order.
    FacebookScene OpenFacebook()
    {
        map.OnClickBtnFacebookScene();
        var scene = Object.FindObjectOfType<FacebookScene>();
        if (scene.Items.Count == 0)
        {
            for (int i = 0; i < 4; i++)
            {
                var row = Part<FBItemUI>(scene.transform);
                row.Gifts = new System.Collections.Generic.List<FBGiftItemUI>();
                scene.Items.Add(row);
            }
        }
        Steps(2);
        return scene;
    }

    // The player leaves the game for the Facebook page and comes back.
    static void LeaveAndReturn()
    {
        Host.Focus(false);
        Host.Pause(true);
        Host.Focus(true);
        Host.Pause(false);
        Steps(10);
    }

    // Liking the page and joining the group take the player out of the game; the reward of each (the table's 20 gems)
    // is paid when the game resumes, once: liking again pays nothing.
    [Fact]
    public void FacebookLikeAndJoinPayTheirRewardOnce()
    {
        Boot();
        var scene = OpenFacebook();
        float gems = Gems;

        scene.OnClickLikeButton();
        LeaveAndReturn();
        Assert.Equal(gems + 20, Gems);
        Assert.NotNull(Object.FindObjectOfType<RewardGiftPopupScene>());
        SSSceneManager.Instance.Close();

        scene.OnClickJoinGroupButton();
        LeaveAndReturn();
        Assert.Equal(gems + 40, Gems);
        SSSceneManager.Instance.Close();

        scene.OnClickLikeButton();
        LeaveAndReturn();
        scene.OnClickJoinGroupButton();
        LeaveAndReturn();
        Assert.Equal(gems + 40, Gems);
        Assert.Empty(Host.Exceptions);
    }

    // A share is paid at once, by the table's tiers for the day's shares (5, 5, 10), up to the row's daily limit of 3.
    [Fact]
    public void FacebookSharePaysItsTierAtOnceUpToTheDailyLimit()
    {
        Boot();
        var scene = OpenFacebook();
        float gems = Gems;
        foreach (int paid in new[] { 5, 5, 10, 0 })
        {
            scene.OnClickShareButton();
            Steps(2);
            Assert.Equal(gems += paid, Gems);
        }
    }
}
