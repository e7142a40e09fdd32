using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AssetsDatabase;
using Data;
using Gameplay;
using Map;
using Skill;
using Unit;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GameData = Gameplay.GameData;

/// <summary>
/// The battle as a first launch opens it (map 0, campaign), through the game's own boot. The art the project does not
/// hold is made in code: the GamePlay scene's objects (camera, tower ring, wave-button manager, basic towers) and the
/// map, enemy, tower and effect prefabs, each with only the parts the game's code uses.
/// </summary>
public static class BattleStage
{
    // The map's one road: gate 0, one lane from x=-2 to x=2 (a left-edge wave button).
    static readonly Vector3 Gate = new Vector3(-2, 0, 0);
    static readonly Vector3 Exit = new Vector3(2, 0, 0);
    static ArcherTower basicArcher;
    static BarrackTower basicBarrack;

    // Starts as a new process on a fresh save: the menu's Play leads the first launch straight into map 0's battle.
    public static void Open(string dataDir)
    {
        BaseScene.Create(dataDir);
        SSSceneManager.SceneTypes[Constant.SceneName.Gameplay] = typeof(Scene);
        AddPrefabs();
        for (int i = 0; i < 600 && MapController.Instance == null; i++)
        {
            BaseScene.Step();
        }
        Assert.NotNull(MapController.Instance);
        Host.Run(30);
    }

    public static StartWaveButton WaveButton => StartButtonManager.Instance.btnInUsed[0];

    public static TowerPointController[] Points => UnityEngine.Object.FindObjectsOfType<TowerPointController>();

    // The player taps the gate's button twice: the first shows the wave's enemies, the second calls it.
    public static void CallWave()
    {
        WaveButton.OnPressed();
        WaveButton.OnPressed();
    }

    // The pause popup's Replay, until the new battle's map is up.
    public static void ReplayFromPause()
    {
        var oldMap = MapController.Instance;
        UnityEngine.Object.FindObjectOfType<GamePlayScene>().OnClickPause();
        UnityEngine.Object.FindObjectOfType<PausePopupScene>().OnClickReplay();
        for (int i = 0; i < 600 && (MapController.Instance == null || MapController.Instance == oldMap); i++)
        {
            BaseScene.Step();
        }
    }

    public static void Run(float seconds)
    {
        // Quarter-second frames: exact in binary, so timers land on whole seconds.
        Host.Run((int)(seconds * 4), 0.25f);
    }

    public static List<EnemyStartInfo> Wave(int wave) => GameData.Instance.GetListEnemyStartInfoByWave(wave);

    static T Prefab<T>(string path, Action<T> set) where T : Component
    {
        var go = new GameObject(path);
        go.SetActive(false);
        var c = go.AddComponent<T>();
        set(c);
        Resources.Add(path, go);
        go.SetActive(true);
        return c;
    }

    static T Child<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static void Effect<T>(int id, Action<T> set = null) where T : BaseEffect
    {
        Prefab<T>(Constant.PrefabPath.Effect(id), e =>
        {
            e.id = id;
            e.myTransform = e.transform;
            e.myRenderer = e.gameObject.AddComponent<SpriteRenderer>();
            set?.Invoke(e);
        });
    }

    static ArcherTower Archer(int level, int branch, params BaseTower[] next)
    {
        return Prefab<ArcherTower>(Constant.PrefabPath.Tower(0, level, branch), t =>
        {
            t.level = level;
            t.branch = branch;
            t.nextLevelTower = next;
            t.myRenderer = t.gameObject.AddComponent<SpriteRenderer>();
            t.myRange = Child<Unit.range>(t, "range");
            t.myRange.myHost = t;
            t.myRange.myCircle = t.myRange.gameObject.AddComponent<CircleCollider2D>();
            if (next.Length == 0)
            {
                // A top tower offers two skills: the scene's combo-shot and dead-arrow skill objects.
                var skills = MainMenuController.Instance.skillData.skills;
                t.mySkills = new List<Skills> { new Skills { skill = skills[0] }, new Skills { skill = skills[1] } };
            }
        });
    }

    // Barrack line (id 1): level 0 -> level 1, three soldiers of id level + branch.
    static BarrackTower Barrack(int level, params BaseTower[] next)
    {
        var soldier = World.Part<Soldier>();
        soldier.myDetectRange.myHost = soldier;
        Resources.Add(Constant.PrefabPath.Soldier(level), soldier.gameObject);
        soldier.gameObject.SetActive(true);
        return Prefab<BarrackTower>(Constant.PrefabPath.Tower(1, level, 0), t =>
        {
            t.level = level;
            t.nextLevelTower = next;
            t.numOfSoldier = 3;
            t.mySoldier = soldier;
            t.myRenderer = t.gameObject.AddComponent<SpriteRenderer>();
        });
    }

    static void AddPrefabs()
    {
        var map = Prefab<MapController>(Constant.PrefabPath.Map(0), m =>
        {
            m.gates.Add(new MapController.Gate { lines = { new WayPoint { points = { Gate, Exit } } } });
            for (int i = 0; i < 2; i++)
            {
                var point = Child<SpriteRenderer>(m, "tower point " + i).gameObject.AddComponent<TowerPointController>();
                point.transform.position = new Vector3(i * 2 - 1, 1, 0);
                point.defaultPosition = Child<Transform>(point, "default position");
            }
        });
        Resources.Add(Constant.PrefabPath.EndlessMap(0), map.gameObject);
        for (int id = 0; id < 6; id++)
        {
            Prefab<BaseEnemy>(Constant.PrefabPath.Enemy(id), e =>
            {
                e.myAnim = e.gameObject.AddComponent<Animator>();
                e.myRenderer = e.gameObject.AddComponent<SpriteRenderer>();
                e.healthBarBg = Child<Transform>(e, "health bar").gameObject;
                e.healthBar = Child<Image>(e.healthBarBg.transform, "fill");
            });
        }
        // The rally flag (UIManager.flagID).
        Effect<BaseEffect>(0);
        Effect<BaseEffect>(2);
        Effect<BaseEffect>(7);
        Effect<TextEffect>(14, e =>
        {
            e.myAnim = e.gameObject.AddComponent<Animator>();
            var word = new[] { new Sprite() };
            e.explodeText = e.magicText = e.bowText = e.meleeText = e.critText = e.headshotText = word;
        });
        Effect<GemEffect>(18, e =>
        {
            e.textUI = Child<Text>(e, "text");
            e.unit = Child<Image>(e, "icon");
        });
        // Archer line: level 0 -> level 1 -> two level-2 branches, which are the top and offer skills.
        var top0 = Archer(2, 0);
        var top1 = Archer(2, 1);
        var second = Archer(1, 0, top0, top1);
        basicArcher = Archer(0, 0, second);
        var barrack1 = Barrack(1);
        basicBarrack = Barrack(0, barrack1);
        // The scene's tower list, whose prefabs take their prices from the tables as the menu reads its data.
        var towers = new TowersAssets();
        typeof(TowersAssets).GetField("archerTower", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(towers, new[] { basicArcher, second, top0, top1 });
        typeof(TowersAssets).GetField("barrackTower", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(towers, new[] { basicBarrack, barrack1 });
        MainMenuController.Instance.AllAssets.tower = towers;
    }

    /// <summary>
    /// The GamePlay scene's objects that its scene file would hold besides what the filler makes.
    /// </summary>
    public class Scene : GamePlayScene
    {
        public override void Awake()
        {
            Add<CameraController>("Main Camera", c =>
            {
                c.tag = "MainCamera";
                c.myCamera = c.gameObject.AddComponent<Camera>();
            });
            var sample = Add<StartWaveButton>("wave button", b =>
            {
                b.myTransform = b.transform;
                b.pointer = Child<Transform>(b, "pointer");
                b.nextWaveTimer = Child<Image>(b, "timer");
                b.myImage = b.gameObject.AddComponent<Image>();
            }, false);
            Add<StartButtonManager>("wave buttons", m => m.sample = sample);
            Add<TowerOption>("tower ring", o =>
            {
                o.myAnim = o.gameObject.AddComponent<Animator>();
                o.myButton = new TowerButton[6];
                for (int i = 0; i < 6; i++)
                {
                    o.myButton[i] = Child<TowerButton>(o, "button " + i);
                    o.myButton[i].id = i;
                    SceneFiller.Fill(o.myButton[i]);
                }
            });
            var row = managerUI.waveInfo.template;
            row.myTransform = row.gameObject.AddComponent<RectTransform>();
            SceneFiller.Fill(row);
            controler.basicTower = new BaseTower[] { basicArcher, basicBarrack, basicArcher, basicArcher };
            base.Awake();
        }

        T Add<T>(string name, Action<T> set, bool active = true) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.SetParent(transform, false);
            var c = go.AddComponent<T>();
            set(c);
            go.SetActive(active);
            return c;
        }
    }
}

/// <summary>
/// Waves: the map's wave table becomes the enemy schedule, waves are called from the gate button, enemies
/// that pass the gate cost lives and kills pay gold.
/// </summary>
public class BattleWaveTests : World
{
    static int[] Ids(List<EnemyStartInfo> wave) => wave.Select(e => e.id).ToArray();

    [Fact]
    public void MapWaveTablesBecomeTheEnemySchedule()
    {
        BattleStage.Open(dataDir);
        var data = GameData.Instance;
        // Campaign: map 0's table (maps/map_0.csv), row 0 also holding the map-wide values.
        Assert.Equal(5, data.TotalWave);
        Assert.Equal(new[] { 0, 0, 0 }, Ids(BattleStage.Wave(0)));
        Assert.Equal(new[] { 0, 0, 2, 2 }, Ids(BattleStage.Wave(1)));
        Assert.Equal(new[] { 1, 0, 0, 1 }, Ids(BattleStage.Wave(2)));
        Assert.Equal(new[] { 3f, 2f, 2f }, BattleStage.Wave(0).Select(e => e.time));
        Assert.Equal(250, (int)data.Gold);
        Assert.Equal(20, (int)data.CurrentHealth);
        Assert.True(data.CheckTowerLock(2, 3, 1));
        Assert.Equal("1/5", UIManager.Instance.textWaveStatus.text);

        // Tournament: a loop row repeats an earlier wave, scaled, and the rows after it make the next wave.
        BaseData.Instance.tournament_map_data[0] = new TextAsset(
            "wave,no,time,enemy_id,gate,loop,increment,gold,health,time_show_button_next,time_auto_next_wave\n" +
            "0,0,1,3,0,,,300,15,10,20\n" +
            "0,1,1,4,0,,,,,,\n" +
            "1,,,,,0,150,,,,\n" +
            "2,0,2,1,0,,,,,,\n");
        SSSceneManager.Instance.Reset(new GamePlayData { MapId = 0, PlayType = PlayType.Endless, ListIdHero = new List<int>() });
        Host.Run(30);
        data = GameData.Instance;
        Assert.Equal(3, data.TotalWave);
        Assert.Equal(new[] { 3, 4 }, Ids(BattleStage.Wave(0)));
        Assert.Equal(new[] { 3, 4 }, Ids(BattleStage.Wave(1)));
        Assert.Equal(new[] { 1.5f, 1.5f }, BattleStage.Wave(1).Select(e => e.increase));
        Assert.Equal(new[] { 1 }, Ids(BattleStage.Wave(2)));
        Assert.Equal(300, (int)data.Gold);
        Assert.Equal(15, (int)data.CurrentHealth);

        // Played, the repeated wave's enemies come with 150 percent of their first figures.
        var health = new List<float>();
        EventManager.EnemyEvent spawned = e => health.Add(e.maxHealth);
        EventManager.NewEnemySpawned += spawned;
        PlayFirstWave();
        BattleStage.CallWave();
        BattleStage.Run(1.25f);
        EventManager.NewEnemySpawned -= spawned;
        Assert.Equal(3, health.Count);
        Assert.Equal(health[0] * 1.5f, health[2], 3);
        Assert.Empty(Host.Exceptions);
    }

    // Calls wave 0 and runs until its enemies have all spawned and the button for wave 1 shows its countdown.
    static void PlayFirstWave()
    {
        BattleStage.CallWave();
        for (int i = 0; i < 100 && !BattleStage.WaveButton.gameObject.activeSelf; i++)
        {
            BattleStage.Run(0.25f);
        }
        Assert.True(BattleStage.WaveButton.gameObject.activeSelf);
        Assert.Equal(1, GameData.Instance.CurrentWave);
    }

    [Fact]
    public void CallingTheNextWaveEarlyPaysThreeGoldPerSecondLeft()
    {
        BattleStage.Open(dataDir);
        PlayFirstWave();
        // Map 0 counts 25 s down (time_auto_next_wave); after 4.5 s, 21 whole seconds are left.
        BattleStage.Run(4.5f);

        BattleStage.CallWave();

        Assert.Equal(250 + 21 * 3, (int)GameData.Instance.Gold);
        Assert.Equal("313", UIManager.Instance.textGold.text);
        Assert.Equal(2, GameData.Instance.CurrentWave);
        // The countdown that was cut short starts no wave of its own.
        BattleStage.Run(21f);
        Assert.Equal(2, GameData.Instance.CurrentWave);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void WhenTheCountdownRunsOutTheNextWaveStartsWithoutBonus()
    {
        BattleStage.Open(dataDir);
        PlayFirstWave();
        // 25 s, then wave 1's first enemy 2 s later; wave 0's have all passed the gate by then.
        BattleStage.Run(27.5f);
        Assert.Equal(2, GameData.Instance.CurrentWave);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<BaseEnemy>());
        Assert.Equal(250, (int)GameData.Instance.Gold);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AnEnemyPassingTheGateCostsItsLivesAndAKillPaysItsGold()
    {
        BattleStage.Open(dataDir);
        BattleStage.CallWave();
        BattleStage.Run(3.25f);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<BaseEnemy>());

        // Enemy 0 walks 0.9 units a second (enemies/enemy_normal.csv): 4 units take under 5 s.
        BattleStage.Run(5f);
        Assert.Equal(20 - 1, (int)GameData.Instance.CurrentHealth);
        Assert.Equal("19", UIManager.Instance.textHealthStatus.text);

        var second = UnityEngine.Object.FindObjectsOfType<BaseEnemy>().First(e => !e.isDead);
        // A meteor's impact (Bullet/Meteor.cs) kills it.
        second.EventGetAttacked(1000, BaseUnit.DAMAGE_TYPE.MAGIC, BaseUnit.ATTACK_TYPE.RANGED, null, second);
        Assert.True(second.isDead);
        Assert.Equal(250 + 4, (int)GameData.Instance.Gold);
        Assert.Equal("254", UIManager.Instance.textGold.text);
        Assert.Empty(Host.Exceptions);
    }

    // Enemy 0 drops its gem_drop of 1, give or take (enemies/enemy_normal.csv); here every kill drops, and no drop
    // takes gems away.
    [Fact]
    public void AKillsGemDropNeverTakesGemsAway()
    {
        BattleStage.Open(dataDir);
        BattleStage.CallWave();
        BattleStage.Run(3.25f);
        var enemy = UnityEngine.Object.FindObjectsOfType<BaseEnemy>().Single();
        enemy.chanceDropGem = 100;
        for (int i = 0; i < 40; i++)
        {
            int gem = GameData.Instance.gem;
            EventManager.OnUnitKillAnEnemy(enemy, null);
            Assert.InRange(GameData.Instance.gem, gem, gem + 3);
        }
        Assert.Empty(Host.Exceptions);
    }

    // Replay from the pause popup makes the battle anew: the old map and its walking enemies go with the old scene.
    [Fact]
    public void ReplayFromThePausePopupStartsTheBattleAnew()
    {
        BattleStage.Open(dataDir);
        var oldMap = MapController.Instance;
        BattleStage.CallWave();
        BattleStage.Run(3.25f);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<BaseEnemy>());

        BattleStage.ReplayFromPause();
        BattleStage.Run(5f);
        Assert.True(oldMap == null);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BaseEnemy>());
        Assert.Equal(20, (int)GameData.Instance.CurrentHealth);
        Assert.Empty(Host.Exceptions);
    }
}
