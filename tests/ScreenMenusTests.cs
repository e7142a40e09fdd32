using System.Linq;
using Data;
using Gameplay;
using I2.Loc;
using Language;
using LocalData;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenMenusTests : World
{
    // A settings panel button of the given kind, pressed.
    static void PressSetting(TypeBtnSetting type)
    {
        var button = Part<SettingButton>(SSSceneManager.Instance.transform);
        button.type = type;
        button.GetComponent<Button>().OnPointerClick(null);
    }

    // The language picker as its scene file holds it: a row prefab of three language icons (given on the first
    // opening, which is dismissed, as the scene is made when it opens).
    static SelectLanguageScene OpenLanguagePicker()
    {
        PressSetting(TypeBtnSetting.Language);
        var picker = Object.FindObjectOfType<SelectLanguageScene>();
        var row = Part<LanguageItemUI>();
        row.listUI = Enumerable.Range(0, 3).Select(i => Part<LanguageItemItemUI>(row.transform)).ToList();
        picker.SelectLanguagePrefab = row;
        SSSceneManager.Instance.Close();
        PressSetting(TypeBtnSetting.Language);
        Steps(1);
        return picker;
    }

    // The player picks Vietnamese (language 1); after a restart the game speaks it, and dismissing the picker then
    // keeps it.
    [Fact]
    public void LanguageChoiceIsKeptAcrossARestart()
    {
        ScreenGiftsBoot.BootToWorldMap(dataDir);
        var icons = OpenLanguagePicker().GetComponentsInChildren<LanguageItemItemUI>();
        icons[1].GetComponent<Button>().OnPointerClick(null);
        Assert.Equal(1, BaseUser.Instance.SettingData.OnLanguage);

        // A new process starts in the first language.
        Host.Reset();
        LocalizationManager.CurrentLanguageCode = "en";
        ScreenGiftsBoot.BootToWorldMap(dataDir);
        Assert.Equal("vi", LocalizationManager.CurrentLanguageCode);

        var picker = OpenLanguagePicker();
        SSSceneManager.Instance.Close();
        Assert.Equal(1, BaseUser.Instance.SettingData.OnLanguage);
        Assert.Equal("vi", LocalizationManager.CurrentLanguageCode);

        // The settings popup's language button opens the same picker, where English (language 0) is picked.
        Part<SettingPopupScene>(SSSceneManager.Instance.transform).OnClickBtnSelectLanguage();
        Steps(1);
        picker.GetComponentsInChildren<LanguageItemItemUI>()[0].GetComponent<Button>().OnPointerClick(null);
        Assert.Equal(0, BaseUser.Instance.SettingData.OnLanguage);
        Assert.Empty(Host.Exceptions);
    }

    // A fresh player knows enemy 0; enemy 2 shows up in a battle. The enemies tab offers those two, greyed out the
    // rest, and a pick shows its stats.
    [Fact]
    public void EncyclopediaShowsTheUnlockedEnemies()
    {
        var map = ScreenGiftsBoot.BootToWorldMap(dataDir);
        var go = new GameObject("enemy");
        go.SetActive(false);
        var enemy = go.AddComponent<Unit.BaseEnemy>();
        enemy.id = 2;
        EventManager.OnNewEnemySpawned(enemy);

        map.OnClickBtnEncyclopediaScene();
        var scene = Object.FindObjectOfType<EncyclopediaScene>();
        // The scene file's wiring: the tab bar tells the scene, each stat label sits in its own row, the list's item
        // prefab is a toggle.
        scene.tabbarWidget.listeners.Add(scene.gameObject);
        var panel = scene.unitsContent;
        foreach (var label in new[] { panel.lbHp, panel.lbAtk, panel.lbDef, panel.lbRes, panel.lbMoveSpd, panel.lbAtkSpd, panel.lbRange })
        {
            label.transform.SetParent(new GameObject("row").transform, false);
            label.transform.parent.SetParent(panel.transform, false);
        }
        var item = new GameObject("item");
        item.SetActive(false);
        item.AddComponent<BaseToggleUI>();
        panel.prefab = item.AddComponent<GuideUnitItemUI>();
        ((GuideUnitItemUI)panel.prefab).toggle = item.GetComponent<Toggle>();
        SceneFiller.Fill(panel.prefab);

        scene.SetData(1);
        var items = panel.GetComponentsInChildren<GuideUnitItemUI>();
        Assert.Equal(new[] { true, false, true, false, false, false }, items.Select(i => i.toggle.interactable));
        foreach (var i in items)
        {
            i.toggle.onValueChanged.AddListener(i.OnChangedToggle);
        }
        items[1].toggle.OnPointerClick(null);
        items[2].toggle.OnPointerClick(null);

        var data = BaseData.Instance.GetAllLocalData<BaseEnemyData>(LocalDataType.EnemyNormal)[2];
        Assert.Equal(((int)data.Health).ToString(), panel.lbHp.text);
        Assert.Equal(GlobalFunction.GetText("gameplay/enemy_details2"), panel.lbDescription.text);
        Assert.Empty(Host.Exceptions);
    }

    // Backup writes the progress to the saved game; gems earned afterwards are gone once it is restored.
    [Fact]
    public void BackupThenRestoreBringsBackTheSavedProgress()
    {
        ScreenGiftsBoot.BootToWorldMap(dataDir);
        PressSetting(TypeBtnSetting.Backup);
        var popup = Object.FindObjectOfType<BackupRestorePopupScene>();
        float gems = BaseUser.Instance.MoneyData.Gem;

        popup.OnClickBackupBtn();
        BaseUser.Instance.InfoData.AddData(new RewardItemData { Type = (int)ItemType.Gem, Quantity = 25 });
        popup.OnClickRestorBtn();
        Steps(2);

        Assert.Equal(gems, BaseUser.Instance.MoneyData.Gem);
        Assert.Equal(1, BaseUser.Instance.Daily.BackupRestore.number_restore);
        Assert.Empty(Host.Exceptions);
    }
}
