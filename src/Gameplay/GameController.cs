/*
 * Runs one tower-defense session from setup to result screen. PlayGame starts a coroutine that
 * subscribes the handlers to game events, spawns the heroes, and instantiates and reads the map.
 * It then preloads heroes and enemies, hides the loading screen and starts the game. Waves start
 * from the start-wave button or from a countdown, and their enemies spawn from timed lists. The
 * shared activeEnemy counter and lastEnemy flag decide victory, and health reaching zero decides
 * defeat. Gold rises on kills, sales and early wave calls and falls on builds and skill upgrades.
 * UpdateUI is guarded by endGame, builds the reward data and opens the result popup, and OnDestroy
 * stops coroutines and resets events and spawners.
 */
using Data;
using CodeStage.AntiCheat.ObscuredTypes;
using Map;
using MovementEffects;
using System;
using System.Collections.Generic;
using Unit;
using UnityEngine;
using UI;
using static Constant;
using Skill;
using Tutorial;
using Tournament;
using Gameplay;
using GameData = Gameplay.GameData;


namespace Gameplay
{
    /// <summary>
    /// One scheduled spawn for _StartWave, which waits time seconds after the previous spawn, so
    /// delays add up: times 1 and 2 spawn enemies at 1s and 3s. gate picks the waypoint path, and
    /// increase goes to SetUpgradeData.
    /// </summary>
    public struct EnemyStartInfo
    {
        public float time;
		public int id;
        public int gate;
        public float increase;

        public EnemyStartInfo(float time, int id, int gate, float increase)
        {
            this.time = time;
            this.id = id;
            this.increase = increase;
            this.gate = gate;
        }
    }

    public struct TowerInfo
    {
        public int id;
        public int level;
        public int branch;

        public TowerInfo(int id, int level, int branch)
        {
            this.id = id;
            this.level = level;
            this.branch = branch;
        }
    }
}

public class GameController : SingletonMonoBehaviour<GameController>
{
    public Gameplay.UIManager managerUI;
    public int numberHero;
    [HideInInspector]
    public float limitWidth;
    [HideInInspector]
    public float limitHeight;

    /// <summary>
    /// Gold given per whole countdown second left when a wave is called early: 7 seconds left gives
    /// 21 gold.
    /// </summary>
    private int goldBonusPerSec = 3;

    /// <summary>
    /// Subscribes the hero handlers before IPlayGame calls LoadHero, which raises
    /// FinishLoadHeroData; with the order swapped, no hero would be placed or bound to a button.
    /// </summary>
    private void AwakeHero()
    {
        EventManager.NewHeroSpawned += HandleNewHeroSpawned;
        EventManager.FinishLoadHeroData += HandleFinishLoadHeroData;
        LoadEffect();
    }

    /// <summary>
    /// Puts the time scale back to 1 before the setup coroutine starts, so the session runs at
    /// normal speed.
    /// </summary>
    public virtual void PlayGame()
    {
        SetTimeScale(1);
        StartCoroutine(IPlayGame());
    }

    public BaseTower[] basicTower;

    /// <summary>
    /// Places pooled effect 2 at y 10 and z 1, using the same rule as the heroes, where z is y
    /// divided by ten.
    /// </summary>
    private void LoadEffect()
    {
        var effect = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(2);
        var pos = effect.myTransform.position;
        pos.y = 10;
        pos.z = pos.y / 10;
        effect.myTransform.position = pos;
        effect.Init();
    }
    /// <summary>
    /// Passes hero 1 from the spawner to PushHero, then raises FinishLoadHeroData so
    /// HandleFinishLoadHeroData spawns the chosen heroes.
    /// </summary>
    private void LoadHero()
    {
        Galio galio = SingletonMonoBehaviour<HeroSpawner>.Instance.GetHero(1) as Galio;
        SingletonMonoBehaviour<HeroSpawner>.Instance.PushHero(galio);
        EventManager.OnFinishLoadHeroData();
    }
    /// <summary>
    /// Binds a new hero to the first button that has no hero yet, and links the hero back to that
    /// button and its skill button. Units that are not heroes, and null units, fail the is check
    /// and are ignored. If every button is taken, the hero gets no button.
    /// </summary>
    private void HandleNewHeroSpawned(BaseUnit unit)
    {
        if (unit is BaseHero)
        {
            BaseHero hero = unit as BaseHero;
            if (managerUI != null && managerUI.listBtnHero != null)
            {
                HeroButton btnHero = managerUI.listBtnHero.Find(delegate (HeroButton x)
                {
                    return x != null && x.myHero == null;
                });
                if (btnHero != null)
                {
                    btnHero.myHero = hero;
                    hero.btnHeroUI = btnHero;
                    hero.btnSkillUI = btnHero.mySkill;
                    btnHero.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Spawns each id in listIdHero in order. The NewHeroSpawned event binds each hero to a button,
    /// and the hero is then placed on the HeroPoint with the same index. If there are more heroes
    /// than points, the extra heroes use point 0: with three heroes and two points, the third
    /// stands on the first point. Each hero gets a random offset of 0 to 0.3 on x and y.
    /// </summary>
    private void HandleFinishLoadHeroData()
    {
        var heroPoint = GameObject.FindGameObjectsWithTag(Tag.HeroPoint);
        if (managerUI != null && managerUI.listBtnHero != null)
        {
            var list = GameData.Instance.listIdHero;
            for (int i = 0; i < list.Count; i++)
            {
                BaseHero hero = SingletonMonoBehaviour<HeroSpawner>.Instance.GetHero(list[i]);
                // The event is raised before the null check, so handlers can receive null;
                // HandleNewHeroSpawned skips it through its is check.
                EventManager.OnNewHeroSpawned(hero);
                if (hero != null)
                {
                    if (heroPoint.Length > 0)
                    {
                        var pos = heroPoint[0].transform.position;
                        if (i < heroPoint.Length)
                        {
                            pos = heroPoint[i].transform.position;
                        }
                        pos.x += UnityEngine.Random.Range(0, 0.3f);
                        pos.y += UnityEngine.Random.Range(0, 0.3f);
                        // Depth follows height, so y 2.5 gives z 0.25.
                        pos.z = pos.y / 10;
                        hero.transform.position = pos;
                    }
                    hero.gameObject.SetActive(true);
                    hero.InitHero(true);
                }
            }

            //Hide btn not hero
            foreach (var btnHero in managerUI.listBtnHero)
            {
                // Unity's object-to-bool conversion treats a missing hero as false, so buttons
                // still empty after the loop are hidden along with their skill buttons.
                if (!btnHero.myHero)
                {
                    btnHero.gameObject.SetActive(false);
                    btnHero.mySkill.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Runs at most once per setup, because endGame stays true until IPlayGame clears it, and it is
    /// also skipped while a reward popup is open. Stars come from remaining health: at least
    /// rate3Star gives 3, at least rate2Star gives 2, anything else gives 1, and this is computed
    /// even on defeat.
    /// </summary>
    public virtual void UpdateUI(bool isVictory)
    {
        if (endGame ||SSSceneManager.Instance.IsSceneInAnyStack(SceneName.RewardPopupScene))
        {
            return;
        }
        endGame = true;
        EventManager.OnFinishGame(isVictory);
        RewardGamePlayData data = new RewardGamePlayData();
        data.idMap = GameData.Instance.MapId;
        if (GameData.Instance.CurrentHealth >= GameData.Instance.rate3Star)
        {
            data.numberStar = 3;
        }
        else if (GameData.Instance.CurrentHealth >= GameData.Instance.rate2Star)
        {
            data.numberStar = 2;
        }
        else
        {
            data.numberStar = 1;
        }
        // Gives each level its own band of stars: level 0 gives 1 to 3, and level 1 with two-star
        // health gives 2 + 3 = 5.
        data.numberStar += GameData.Instance.level * 3;
        data.isVictory = isVictory;
        List<HeroItem> listHero = new List<HeroItem>();
        //exp
        foreach (var hero in managerUI.listBtnHero)
        {
            if (hero.myHero)
            {
                // Copies the exp and level of each hero that is bound to a button.
                HeroItem temp = new HeroItem(hero.myHero.id, 7) { Exp = hero.myHero.exp, Level = hero.myHero.level };
                listHero.Add(temp);
            }
        }
        data.listHero = listHero;
        data.mode = GameData.Instance.level;
        data.playType = GameData.Instance.playType;
        data.gem = GameData.Instance.gem;
        // Continue opens the world map and Feedback opens the feedback popup. Every other result
        // goes to OnQuitGame, which acts only on Replay and Quit.
        data.callback = (result) =>
        {
            if(result == PopupCallbackType.Continue)
            {
                SSSceneManager.Instance.Screen(SceneName.WorldMap, data);
            }
            else if (result == PopupCallbackType.Feedback)
            {
                SSSceneManager.Instance.PopUp(SceneName.FeedbackBetaScene, data);
            }
            else
            {
                OnQuitGame(result);
            }
        };

        // The coroutine delays the popup by timeDeplayEndGame, so the end of the fight stays on
        // screen for that long.
        Timing.RunCoroutine(IEShowRewardScene(data));
    }

    /// <summary>
    /// Replay rebuilds the session from the current GameData and resets the scene. Campaign allows
    /// up to 1000 items. Endless first asks the tournament service: on Play it takes the item cap
    /// from the config and spends one energy, and on any other answer it goes home. Quit goes home,
    /// and other types do nothing.
    /// </summary>
    public virtual void OnQuitGame(PopupCallbackType type)
    {
        if (type == PopupCallbackType.Replay )
        {
            GamePlayData dataPlay = new GamePlayData();
            dataPlay.MapId = GameData.Instance.MapId;
            dataPlay.ListIdHero = GameData.Instance.listIdHero;
            dataPlay.Level = GameData.Instance.level;
            dataPlay.PlayType = GameData.Instance.playType;
            if (dataPlay.PlayType == PlayType.Campaign)
            {
                dataPlay.MaxNumberItem = 1000;
                if (SingletonMonoBehaviour<LockScene>.Instance.OpenLoadingHero)
                {
                    LoadingBar.Instance.ShowLoadingGamePlay(3f);
                }
                else
                {
                    SSSceneManager.Instance.ShowLoading();
                }
                SSSceneManager.Instance.Reset(dataPlay);
            }
            else if (dataPlay.PlayType == PlayType.Endless)
            {
                TournamentService.Instance.CheckPlayTournament((result) =>
                {
                    if (result == PopupCallbackType.Play)
                    {
                        dataPlay.MaxNumberItem = TournamentService.Instance.Config.player.max_item_usage;
                        if (SingletonMonoBehaviour<LockScene>.Instance.OpenLoadingHero)
                        {
                            LoadingBar.Instance.ShowLoadingGamePlay(3f);
                        }
                        else
                        {
                            SSSceneManager.Instance.ShowLoading();
                        }
                        SSSceneManager.Instance.Reset(dataPlay);

                        // Energy is spent only on the Play path, after the reset has been
                        // requested.
                        TournamentService.Instance.Data.Energy--;
                    }
                    else
                    {
                        SSSceneManager.Instance.GoHome();
                    }
                }, false);
            }
        }
        else if (type == PopupCallbackType.Quit)
        {
            SSSceneManager.Instance.GoHome();
        }
    }
    public void SetTimeScale(float timeScale)
    {
        Time.timeScale = timeScale;
    }


    /// <summary>
    /// Closes the current scene and waits timeDeplayEndGame, which is 2 unless ReadData loaded the
    /// map's value. Campaign then opens the reward popup, whose first callback locks the camera and
    /// whose second frees it. Endless shows the tournament result built by TournamentGamePlay.
    /// Other play types show nothing.
    /// </summary>
    IEnumerator<float> IEShowRewardScene(RewardGamePlayData data)
    {
        SSSceneManager.Instance.Close();
        yield return Timing.WaitForSeconds(timeDeplayEndGame);
        if (data.playType == PlayType.Campaign)
        {
            SSSceneManager.Instance.PopUp(SceneName.RewardPopupScene, data, (result) => {
                CameraController.Instance.cameraState = CameraController.CAMERA_STATE.LOCK;
            }
                , (result) => {
                    CameraController.Instance.cameraState = CameraController.CAMERA_STATE.FREE;
                });
        }
        else if (data.playType == PlayType.Endless)
        {
            var tournament = SingletonMonoBehaviour<TournamentGamePlay>.Instance;
            var resultData= tournament.GetResultEndGameData();

            SSSceneManager.Instance.PopUp(SceneName.TournamentResultScene, resultData);
        }
    }

    /// <summary>
    /// Subscribes every handler before any loading, so events raised during setup, such as
    /// FinishReadingMapData from ReadData, reach this controller. Setup then runs in order: hero
    /// events and effect, map, hero and enemy preloads, the hero spawn, the camera, the loading
    /// screen, StartGame and the map event. It yields one end-of-frame between steps, and one per
    /// preloaded hero or enemy.
    /// </summary>
    private System.Collections.IEnumerator IPlayGame()
    {
        // One WaitForEndOfFrame instance is reused for every yield.
        WaitForEndOfFrame t = new WaitForEndOfFrame();

        EventManager.FinishReadingMapData += OnFinishReadingMapData;
        EventManager.EnemyPassGate += HandleEnemyPassGate;
        EventManager.NewEnemySpawned += HandleNewEnemySpawned;
        EventManager.UnitKillAnEnemy += HandleUnitKillAnEnemy;
        EventManager.NewTowerBuilt += HandleNewTowerBuilt;
        EventManager.SellTower += HandleSellTower;
        EventManager.UpgradeSkill += HandleUpgradeSkill;
        GameData.OnHealthChange += HandleOnHealthChange;
        StartWaveButton.WhenStartButtonPressed += HandleWhenButtonPressed;
        StartWaveButton.WhenStartButtonConfirmed += HandleWhenStartButtonConfirmed;
        StartWaveButton.WhenStartButtonUnconfirmed += HandleWhenStartButtonUnconfirmed;
        yield return t;
        AwakeHero();
        yield return t;
        ReadData();
        yield return t;
        var listHero = GameData.Instance.listIdHero;
        // The enemy list is read after ReadData because it depends on the map data read there.
        var listEnemy = GameData.Instance.GetListEnemyMap();
        if (listHero != null)
        {
            for (int i = 0; i < listHero.Count; i++)
            {
                SingletonMonoBehaviour<HeroSpawner>.Instance.PreloadHero(listHero[i]);
                yield return t;
            }
        }
        if (listEnemy != null)
        {
            SingletonMonoBehaviour<EnemySpawner>.Instance.SetEnemyType();
            for (int i = 0; i < listEnemy.Count; i++)
            {
                SingletonMonoBehaviour<EnemySpawner>.Instance.PreLoadEnemy(listEnemy[i]);
                yield return t;
            }
        }
        yield return t;
        LoadHero();
        // Clearing endGame here allows UpdateUI to run again for this session.
        endGame = false;
        yield return t;
        //set camera state
        CameraController.Instance.cameraState = CameraController.CAMERA_STATE.FREE;
        yield return t;
        LoadingBar.Instance.UpdateProgress(100);
        LoadingBar.Instance.UpdateTimeRemain(1);
        SSSceneManager.Instance.HideLoading(true);
        EventManager.OnStartGame();
        yield return t;
        //active event map
        if (mapController)
        {
            MapEvent mapEvent = mapController.GetComponent<MapEvent>();
            if (mapEvent)
            {
                mapEvent.Init();
            }
        }
    }

    /// <summary>
    /// Level 0 loads the normal enemy stats and any other level loads the hard ones. The stats are
    /// applied to each enemy prefab in the Resources asset, matched by enemy id.
    /// </summary>
    private void ReadEnemyData()
    {
        var localDataType = LocalDataType.EnemyNormal;
        EnemyType enemyType = (EnemyType)(GameData.Instance.level == 0 ? EnemyType.Normal : EnemyType.Hard);
        if (enemyType == EnemyType.Hard)
        {
            localDataType = LocalDataType.EnemyHard;
        }
        var assets = Resources.Load<AssetsDatabase.EnemiesAssets>("ScriptableObject/Enemy");

        var enemies = assets != null ? assets.GetAllEnemyPrefab() : null;
        if (enemies != null)
        {
            for (int i = 0; i < enemies.Length; i++)
            {
                var localData = BaseData.Instance.GetLocalData<LocalData.BaseEnemyData>(localDataType, enemies[i].id);
                enemies[i].SetData(localData);
            }
        }
    }
    /// <summary>
    /// Goes up on each spawn and down on each kill or gate pass; once lastEnemy is set, a value of
    /// 0 or less ends the game as a victory.
    /// </summary>
    public int activeEnemy;
    public bool lastEnemy;
    private bool endGame;

    /// <summary>
    /// If no map is instantiated, only an error popup is shown and mapController stays null, which
    /// IPlayGame checks before starting the map event. Otherwise the end-game delay is taken from
    /// the map, the map data is read, the statistic for wave 0 is created, and the tournament is
    /// initialised with true only in Endless.
    /// </summary>
    private void ReadData()
    {
        var map = GetMap(GameData.Instance.MapId, GameData.Instance.playType);
        if (map)
        {
            mapController = map.GetComponent<MapController>();
            timeDeplayEndGame = mapController.timeDeplayEndGame;
            ReadDataMap(GameData.Instance.MapId, GameData.Instance.playType);

            GameData.Instance.CreateWaveStatistic(0);
            if (GameData.Instance.playType == PlayType.Endless)
            {
                TournamentGamePlay.Instance.Init(true);
            }
            else
            {
                TournamentGamePlay.Instance.Init(false);
            }
        }
        else
        {
            GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/error"));
        }
    }
    /// <summary>
    /// Chooses the prefab path by play type using GameData.MapId; for any other play type map stays
    /// null.
    /// </summary>
    private GameObject GetMap(int id, PlayType type)
    {
        GameObject map = null;
        if (type == PlayType.Campaign)
        {
            map = Instantiate(Resources.Load<GameObject>(PrefabPath.Map(GameData.Instance.MapId)));
        }
        else if (type == PlayType.Endless)
        {
            map = Instantiate(Resources.Load<GameObject>(PrefabPath.EndlessMap(GameData.Instance.MapId)));
        }
        else if (type == PlayType.PvP)
        {
            map = Instantiate(Resources.Load<GameObject>(PrefabPath.PvPMap(GameData.Instance.MapId)));
        }

        return map;
    }
    /// <summary>
    /// Campaign and Endless use different readers, and PvP reads nothing here.
    /// </summary>
    private void ReadDataMap(int id, PlayType type)
    {
        if (type == PlayType.Campaign)
        {
            ReadMapData.Instance.StartReadMap(GameData.Instance.MapId);
        }
        else if (type == PlayType.Endless)
        {
            ReadMapData.Instance.ReadMapTournament(GameData.Instance.MapId);
        }
        else if (type == PlayType.PvP)
        {

        }
    }



    /// <summary>
    /// Kills the wave coroutines tagged with this instance's id and the next-wave timer tagged
    /// "wait", stops the Unity coroutines, then resets events and pools.
    /// </summary>
    void OnDestroy()
    {
        Timing.KillCoroutines(this.GetInstanceID().ToString());
        Timing.KillCoroutines("wait");
        StopAllCoroutines();

        ResetDelegate();
    }


    private MapController mapController;

    /// <summary>
    /// Random.Range(0, 100) gives 0 to 99, so chanceDropGem acts as a percentage: with 25, rolls 0
    /// to 24 drop gems. The victory check runs after the gold and gems are paid.
    /// </summary>
    private void HandleUnitKillAnEnemy(BaseEnemy enemy, BaseUnit ally)
    {
        activeEnemy--;
        GameData.Instance.Gold += enemy.goldDrop;

        if (GameData.Instance.playType == PlayType.Campaign)
        {
            int ram = UnityEngine.Random.Range(0, 100);
            if (ram < enemy.chanceDropGem)
            {
                // The integer Range excludes its upper bound, so the gem count falls between
                // gemDrop-3 and gemDrop+2, with the lower bound held at zero.
                int gem = UnityEngine.Random.Range(Mathf.Max(0, enemy.gemDrop - 3), enemy.gemDrop + 3);
                // For example, gemDrop 2 rolls Range(0, 5), which gives 0 to 4 gems.
                GameData.Instance.gem += gem;

                GemEffect gemEf = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(18) as GemEffect;
                gemEf.myTransform.position = enemy.transform.position + enemy.effectPoint;
                gemEf.Init(gem, GemEffect.TYPE.GEM);
            }
        }
        if (activeEnemy <= 0 && lastEnemy)
        {
            UpdateUI(true);
        }
    }

    private void HandleSellTower(BaseTower tower)
    {
        GameData.Instance.Gold += tower.sellValue;
        SingletonMonoBehaviour<SoundManager>.Instance.PlayTowerSell();
    }

    private void HandleNewTowerBuilt(BaseTower tower)
    {
        GameData.Instance.Gold -= tower.cost;
        SingletonMonoBehaviour<SoundManager>.Instance.PlayTowerBuild();
    }

    /// <summary>
    /// The price is indexed by the level argument, so level must lie inside the skill's price
    /// array.
    /// </summary>
    private void HandleUpgradeSkill(BaseSkill skill, int level)
    {
        GameData.Instance.Gold -= skill.price[level];
    }

    private void HandleOnHealthChange()
    {
    }

    private void HandleNewEnemySpawned(BaseEnemy enemy)
    {
        activeEnemy++;
    }

    /// <summary>
    /// Each enemy that passes a gate removes its cost from health, and the phone vibrates only when
    /// OnShake is 1. The defeat check comes first, so a last enemy that drains health to zero gives
    /// a loss, not a victory.
    /// </summary>
    private void HandleEnemyPassGate(BaseEnemy enemy)
    {
        activeEnemy--;
        if (BaseUser.Instance.SettingData.OnShake == 1)
        {
            Handheld.Vibrate();
        }
        GameData.Instance.CurrentHealth -= enemy.cost;
        if (GameData.Instance.CurrentHealth <= 0)
        {
            UpdateUI(false);
        }
        else if (activeEnemy <= 0 && lastEnemy)
        {
            UpdateUI(true);
        }
    }

    /// <summary>
    /// Kills the "wait" timer so the wave does not also start automatically. The post-increment
    /// starts the current index: with CurrentWave 2, wave 2 starts and CurrentWave becomes 3.
    /// </summary>
    private void HandleWhenStartButtonConfirmed(StartWaveButton btn)
    {
        Timing.KillCoroutines("wait");
        int waveID = GameData.Instance.CurrentWave++;
        StartWave(waveID);

        SingletonMonoBehaviour<Gameplay.UIManager>.Instance.HideWaveInfo();

        // timeRemain is 0 before any countdown has run, so no bonus is given then.
        if (timeRemain > 0)
        {
            GameData.Instance.Gold += timeRemain * goldBonusPerSec;
            GemEffect gemEf = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(18) as GemEffect;
            gemEf.myTransform.position = btn.myTransform.position;
            gemEf.Init(timeRemain * goldBonusPerSec, GemEffect.TYPE.GOLD);
        }
        EventManager.OnIsNextWaveCalledEarly(timeRemain);
    }

    private void HandleWhenButtonPressed(StartWaveButton btn)
    {
        // Places the wave info at the button's screen position, as seen by the main camera.
        SingletonMonoBehaviour<Gameplay.UIManager>.Instance.ShowWaveInfo(Camera.main.WorldToScreenPoint(btn.myTransform.position));
    }
    private void HandleWhenStartButtonUnconfirmed(StartWaveButton btn)
    {
        SingletonMonoBehaviour<Gameplay.UIManager>.Instance.HideWaveInfo();
    }

    private void OnFinishReadingMapData()
    {
        // GameData is initialised only once the map reader reports that it has finished.
        GameData.Instance.Init();
    }

    /// <summary>
    /// Cancelling Countdown freezes timeRemain. The spawn coroutine is tagged with this instance's
    /// id so that OnDestroy can kill it.
    /// </summary>
    private void StartWave(int waveID)
    {
        CancelInvoke("Countdown");
        lastEnemy = false;
        EventManager.OnNewWaveStarted(waveID);

        Timing.RunCoroutine(_StartWave(GameData.Instance.GetListEnemyStartInfoByWave(waveID)), Segment.Update, this.GetInstanceID().ToString());
    }
    /// <summary>
    /// Spawns enemies one after another with their delays. Only after the whole list has spawned
    /// does it either start the next-wave timer or mark the last wave. CurrentWave was already
    /// incremented when this wave started, so with TotalWave 5, wave index 4 leaves CurrentWave at
    /// 5 and sets lastEnemy.
    /// </summary>
    private IEnumerator<float> _StartWave(List<EnemyStartInfo> listEnemy)
    {
        for (int i = 0; i < listEnemy.Count; i++)
        {
            yield return Timing.WaitForSeconds(listEnemy[i].time);
            BaseEnemy enemy = SingletonMonoBehaviour<EnemySpawner>.Instance.GetEnemy(listEnemy[i].id);
            enemy.SetUpgradeData(listEnemy[i].increase);
            enemy.Init(MapController.Instance.GetWayPoint(listEnemy[i].gate));
            enemy.gate = listEnemy[i].gate;
            EventManager.OnNewEnemySpawned(enemy);
        }

        if (GameData.Instance.CurrentWave < GameData.Instance.TotalWave)
        {
            Timing.RunCoroutine(_WaitForNextWave(), Segment.Update, "wait");
        }
        else
        {
            lastEnemy = true;
        }
    }

    /// <summary>
    /// Creates the statistics for the coming wave and truncates the wait to whole seconds for the
    /// bonus, so 12.8 gives 12. Countdown then ticks every second, starting after one second. When
    /// the wait ends, the wave starts as it would from the button, and 0 is reported as the time
    /// saved. If the button is confirmed first, the "wait" tag lets that handler kill this
    /// coroutine.
    /// </summary>
    private IEnumerator<float> _WaitForNextWave()
    {
        GameData.Instance.CreateWaveStatistic(GameData.Instance.CurrentWave);
        float t = GameData.Instance.TimeAutoNextWave;
        timeRemain = (int)t;
        InvokeRepeating("Countdown", 1, 1);
        MapController.Instance.ShowStartWaveButton(t);
        yield return Timing.WaitForSeconds(t);
        int waveID = GameData.Instance.CurrentWave++;
        StartWave(waveID);

        EventManager.OnIsNextWaveCalledEarly(0);
    }

    /// <summary>
    /// ReadData replaces this default with the map's own value.
    /// </summary>
    private float timeDeplayEndGame = 2f;

    private int timeRemain;
    void Countdown()
    {
        timeRemain--;
    }

    /// <summary>
    /// EventManager.ResetDelegate is followed by explicit unsubscribes, including the handlers on
    /// the GameData and StartWaveButton events. Each spawner is reset only if its instance exists,
    /// and GameData is reset last.
    /// </summary>
    private void ResetDelegate()
    {
        EventManager.ResetDelegate();

        EventManager.UnitKillAnEnemy -= HandleUnitKillAnEnemy;
        GameData.OnHealthChange -= HandleOnHealthChange;
        StartWaveButton.WhenStartButtonPressed -= HandleWhenButtonPressed;
        StartWaveButton.WhenStartButtonConfirmed -= HandleWhenStartButtonConfirmed;
        StartWaveButton.WhenStartButtonUnconfirmed -= HandleWhenStartButtonUnconfirmed;

        if (HeroSpawner.Exists())
        {
            HeroSpawner.Instance.Reset();
        }
        if (SkillHeroSpawner.Exists())
        {
            SkillHeroSpawner.Instance.Reset();
        }
        if (SoldierSpawner.Exists())
        {
            SoldierSpawner.Instance.Reset();
        }
        if (TowerSpawner.Exists())
        {
            TowerSpawner.Instance.Reset();
        }
        if (EnemySpawner.Exists())
        {
            EnemySpawner.Instance.Reset();
        }
        if (EffectSpawner.Exists())
        {
            EffectSpawner.Instance.Reset();
        }
        if (BulletSpawner.Exists())
        {
            BulletSpawner.Instance.Reset();
        }
        GameData.Reset();
    }
}
