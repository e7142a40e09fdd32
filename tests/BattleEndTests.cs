using System.Collections.Generic;
using System.Linq;
using Data;
using Gameplay;
using Newtonsoft.Json;
using Unit;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle's end: what the reward and pause popups save and tell the quests, and the tutorial's dialogs.
/// </summary>
public class BattleEndTests : World
{
    // Calls wave 0 and kills the first `kills` of its enemies (enemy 0) as they walk in.
    static void Kill(int kills)
    {
        BattleStage.CallWave();
        for (int i = 0; i < 40 && kills > 0; i++)
        {
            BattleStage.Run(0.25f);
            foreach (var enemy in Object.FindObjectsOfType<BaseEnemy>().Where(e => !e.isDead).Take(kills))
            {
                enemy.EventGetAttacked(1000f, BaseUnit.DAMAGE_TYPE.PHYSIC, BaseUnit.ATTACK_TYPE.RANGED, null, enemy);
                kills--;
            }
        }
        Assert.Equal(0, kills);
    }

    // A won battle, as map 0's tutorial Skip ends it: graded at once, then the reward popup opens.
    static RewardPopupScene Win(System.Action beforeThePopup = null)
    {
        SingletonMonoBehaviour<GameController>.Instance.UpdateUI(true);
        beforeThePopup?.Invoke();
        for (int i = 0; i < 100 && !SSSceneManager.Instance.IsSceneInAnyStack(Constant.SceneName.RewardPopupScene); i++)
        {
            BattleStage.Run(0.25f);
        }
        return Object.FindObjectOfType<RewardPopupScene>();
    }

    static Data.Quest SavedQuests()
    {
        PlayerPrefs.Reload();
        return JsonConvert.DeserializeObject<Data.Quest>(PlayerPrefs.GetString("quest"));
    }

    [Fact]
    public void TheRewardPopupSavesTheQuestsAndKeepsAHeroLevelledUpByTheSkip()
    {
        BattleStage.Open(dataDir);
        // Hero 0 joins the battle at level 1, on the HUD's hero button that the scene file holds.
        UIManager.Instance.listBtnHero.Add(Part<HeroButton>(UIManager.Instance.transform));
        var hero = Part<BaseHero>();
        hero.level = 1;
        EventManager.OnNewHeroSpawned(hero);
        Kill(1);

        // The Skip saves hero 0 at level 2 (MapEvent0.SetUpLevelHero) after grading the battle.
        var popup = Win(() =>
        {
            var saved = BaseUser.Instance.InfoData.GetHeroItem(0);
            saved.Exp = GlobalFunction.GetExpHeroUpLevel(2);
            saved.Level = 2;
            BaseUser.Instance.InfoData.SaveData();
        });

        PlayerPrefs.Reload();
        Assert.Equal(2, JsonConvert.DeserializeObject<Info>(PlayerPrefs.GetString("info")).GetHeroItem(0).Level);
        // Quests 0, 1 and 3 of the shipped table: kills of enemy 0, games played, map 0 won with 3 stars.
        var quests = SavedQuests();
        Assert.Equal(new[] { 1, 1, 1 }, new[] { 0, 1, 3 }.Select(id => quests.GetQuest(id).Count));
        popup.OnClickFeedback();
        Steps(2);
        Assert.True(SSSceneManager.Instance.IsSceneInAnyStack(Constant.SceneName.FeedbackBetaScene));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ABattleLeftThroughThePausePopupKeepsItsKillsAndTheNextCountsOnce()
    {
        BattleStage.Open(dataDir);
        Kill(1);
        BattleStage.ReplayFromPause();
        BattleStage.Run(1f);
        Kill(2);
        Win();

        Assert.Equal(3, SavedQuests().GetQuest(0).Count);
        Assert.Empty(Host.Exceptions);
    }

    // Map 0's tutorial opens dialogs 0 to 9 (MapEvent0.d_data), two portraits, one per side.
    [Fact]
    public void EachTutorialDialogShowsItsLinesAndCloses()
    {
        BattleStage.Open(dataDir);
        for (int id = 0; id < 10; id++)
        {
            var data = new DialogPopupData { mapID = 0, dialogID = id, characters = new List<Sprite> { new Sprite(), new Sprite() } };
            SSSceneManager.Instance.PopUp("DialogPopupScene", data);
            var dialog = Object.FindObjectOfType<DialogPopupScene>();
            dialog.portraits = new[] { Part<UnityEngine.UI.Image>(dialog.transform), Part<UnityEngine.UI.Image>(dialog.transform) };
            dialog.anims = new[] { Part<Animator>(dialog.transform), Part<Animator>(dialog.transform) };
            BattleStage.Run(1f);
            var lines = new List<string>();
            for (int tap = 0; tap < 10 && dialog.dialogText.text != ""; tap++)
            {
                lines.Add(dialog.dialogText.text);
                dialog.OnTap();
            }
            BattleStage.Run(1f);

            Assert.Equal(2, lines.Count);
            Assert.All(lines, line => Assert.DoesNotContain("tutorial/", line));
            Assert.False(SSSceneManager.Instance.IsSceneInAnyStack("DialogPopupScene"));
        }
        Assert.Empty(Host.Exceptions);
    }
}
