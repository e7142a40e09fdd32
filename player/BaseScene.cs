// The host's part of the game's base scene, whose scene file is not here: the objects that scene holds (RootScene,
// LockScene, GameClient, MainMenuController with its tables, SoundManager, LoadingBar and the other managers), with the
// references its inspector would set: the shipped tables under Resources/Data, and the server addresses, which point at
// the game server stand-in on loopback. The frame loop (Step) then runs the game's own code; it prints each scene as it
// opens and, once the main menu is ready, taps its Play button as the user would.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using GameServer;
using Quest;
using Skill;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class BaseScene
{
    const float FrameTime = 1f / 30f;

    static readonly Stopwatch clock = new Stopwatch();
    static long frame;
    static bool tapped;

    public static GameServerStandIn Server { get; private set; }

    // True once the world map scene has opened.
    public static bool ReachedWorldMap { get; private set; }

    // Builds the base scene; its objects wake now, and RootScene opens the loading scene and MainMenu on the first frame.
    // A null persistentDataPath keeps the default (GAME_DATA_DIR, or the user's local application data).
    public static RootScene Create(string persistentDataPath = null)
    {
        // The tables write decimals with '.', and the game parses them with the current culture.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        if (persistentDataPath != null)
        {
            Application.persistentDataPath = persistentDataPath;
        }
        if (Server == null)
        {
            Server = new GameServerStandIn();
            Server.Start();
            Server.SetTournamentConfig(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "tournament_config.json")));
        }
        SSSceneManager.Opening -= OnSceneOpening;
        SSSceneManager.Opening += OnSceneOpening;
        tapped = false;
        ReachedWorldMap = false;
        frame = 0;
        clock.Restart();

        var objects = new List<Component>();
        var lockScene = Add<LockScene>(objects);
        lockScene.GameVersionUri = lockScene.GameVersionUriTest = Server.VersionUrl;
        var client = Add<GameClient>(objects);
        client.ServerUri = client.ServerTestUri = Server.BaseUrl;
        client.ServerGiftCodeUri = Server.GiftCodeUrl;
        SetTables(Add<MainMenuController>(objects));
        var quests = Add<QuestManager>(objects);
        quests.questData = Table("quests/quest");
        quests.achievementData = Table("quests/achievement");
        Add<SoundManager>(objects);
        Add<LoadingBar>(objects);
        Add<GlobalFunctionMonoBehaviour>(objects);
        Add<HudTextManager>(objects);
        Add<SocialTD2.SocialManager>(objects);
        Add<Ads.AdsManager>(objects);
        Add<UpgradeManager>(objects);
        var root = Add<RootScene>(objects);
        // As a loaded scene: every reference set before anything wakes.
        foreach (var c in objects)
        {
            SceneFiller.Fill(c);
        }
        foreach (var c in objects)
        {
            c.gameObject.SetActive(true);
        }
        return root;
    }

    static T Add<T>(List<Component> objects) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var c = go.AddComponent<T>();
        objects.Add(c);
        return c;
    }

    static TextAsset Table(string path)
    {
        return Resources.Load<TextAsset>("Data/" + path) ?? throw new FileNotFoundException("Resources/Data/" + path + " is missing");
    }

    static TextAsset[] Tables(string format, int count)
    {
        var tables = new TextAsset[count];
        for (int i = 0; i < count; i++)
        {
            tables[i] = Table(string.Format(format, i));
        }
        return tables;
    }

    // The tower skills, each with its table, as the skill objects the scene references.
    static readonly (string table, Type type)[] skills =
    {
        ("archer/combo_shot", typeof(ComboShotSkill)), ("archer/dead_arrow", typeof(DeadArrowSkill)),
        ("archer/explode_arrow", typeof(ExplodeArrowSkill)), ("archer/sleep_arrow", typeof(SleepArrowSkill)),
        ("archer/trueshot_aura", typeof(TrueshotAuraSkill)), ("barrack/berserk", typeof(BerserkSkill)),
        ("barrack/defense_up", typeof(DefenseUpSkill)), ("barrack/self_healing", typeof(SelfHealingSkill)),
        ("barrack/magic_bonus_damage", typeof(MagicBonusDamageSkill)), ("elf_barrack/bleed", typeof(BleedSkill)),
        ("mage/big_fire_ball", typeof(BigFireBallSkill)), ("mage/silent", typeof(SilentSkill)),
        ("mage/space_hole", typeof(SpaceHoleSkill)), ("mage/summon_dragon", typeof(SummonDragonSkill)),
        ("golem/ground_smash", typeof(GroundSmashSkill)), ("golem/slow_passive", typeof(SlowPassiveSkill)),
        ("golem/poison_rock", typeof(PoisonRockSkill)), ("golem/seed_throw", typeof(SeedThrowSkill)),
    };

    static void SetTables(MainMenuController menu)
    {
        menu.enemyData.data = Table("enemies/enemy_normal");
        menu.enemyData.data_hard = Table("enemies/enemy_hard");
        menu.archerData.data = Table("towers/archer");
        menu.barrackData.data = Table("towers/barrack");
        menu.mageData.data = Table("towers/mage");
        menu.golemData.data = Table("towers/golem");
        menu.elfBarrackData.data = Table("towers/elf_barrack");
        menu.itemData.data = Table("powers/power_item");
        menu.upgradeData.dataUpgrade = Table("upgrades/upgrade_star");
        menu.UpgradeUnitData = new ReadData { data = Table("upgrades/upgrade_unit") };
        menu.shopData.dataGem = Table("shops/shop_gem");
        menu.shopData.dataPower = Table("shops/shop_power");
        menu.shopData.dataSaleBundle = Table("shops/shop_sale_bundle");
        menu.shopData.dataExpHero = Table("shops/shop_exp_hero");
        menu.shopData.dataUnlockHero = Table("shops/shop_unlock_hero");
        menu.socialData.fbData = Table("socials/facebook");
        menu.socialData.daily_gift_data = Table("socials/daily_gift");
        menu.QuestData = new ReadData { data = Table("quests/quest") };
        menu.AchievementQuestData = new ReadData { data = Table("quests/achievement") };
        menu.RuneDatas = new ReadDatas
        {
            datas = new[] { Table("runes/rune_price"), Table("runes/rune_item"), Table("runes/rune_summon"), Table("runes/rune_enhance") }
        };
        menu.AllData = new ReadAllData { adsRewardVideoData = Table("socials/reward_video") };
        menu.mapData.mapDatas = Tables("maps/map_{0}", 5);
        menu.mapData.tournaments = Tables("tournament_maps/tournament_map_{0}", 2);
        // Each hero sheet's name ("hero_N") is the id of its data containers.
        menu.heroData.heroDatas = Tables("import/hero_{0}", 5);
        menu.fileData = new ReadFile { files = new List<ReadFile.FilePath>() };
        // The skill objects are held inactive, as assets: they hold data and never run.
        var holder = new GameObject("Skills");
        holder.SetActive(false);
        holder.transform.SetParent(menu.transform, false);
        menu.skillData.skills = new BaseSkill[skills.Length];
        for (int i = 0; i < skills.Length; i++)
        {
            var go = new GameObject(skills[i].type.Name);
            go.transform.SetParent(holder.transform, false);
            var skill = (BaseSkill)go.AddComponent(skills[i].type);
            skill.skillData = Table(skills[i].table);
            menu.skillData.skills[i] = skill;
        }
    }

    // Runs one frame, paced to 30 frames a second of real time (the server's answers arrive in real time).
    public static void Step()
    {
        Host.Step(FrameTime);
        frame++;
        PressPlayWhenReady();
        long wait = (long)(frame * FrameTime * 1000) - clock.ElapsedMilliseconds;
        if (wait > 0)
        {
            Thread.Sleep((int)wait);
        }
    }

    // What the scene files hold beyond blank placeholders: MainMenu's news text.
    static void OnSceneOpening(SSController scene)
    {
        if (scene is MainMenuScene menu)
        {
            menu.text = Table("news/news");
        }
        if (scene is WorldMapController)
        {
            ReachedWorldMap = true;
        }
    }

    // The user's one tap: the main menu shows its Play button (readyGo) once the data is read.
    static void PressPlayWhenReady()
    {
        var menu = UnityEngine.Object.FindObjectOfType<MainMenuScene>();
        if (tapped || menu == null || menu.readyGo == null || !menu.readyGo.activeInHierarchy)
        {
            return;
        }
        tapped = true;
        var play = menu.readyGo.GetComponent<Button>();
        if (play == null)
        {
            // The scene's wiring: the Play button calls MainMenuScene.PlayGame.
            play = menu.readyGo.AddComponent<Button>();
            play.onClick.AddListener(menu.PlayGame);
        }
        Console.WriteLine("[frame " + frame + "] the host taps Play");
        play.OnPointerClick(new PointerEventData(EventSystem.current));
    }
}
