using System;
using Unit;
using UnityEngine;

public class EventManager
{
    public static event EventManager.NoParamEvent FinishReadingMapData;

    public static void OnReadMapDataDone()
    {
        if (EventManager.FinishReadingMapData != null)
        {
            EventManager.FinishReadingMapData();
        }
    }

    public static event EventManager.ControlEvent1 RallyDone;

    public static void OnRallyDone(Vector3 position, bool isSuccess)
    {
        if (EventManager.RallyDone != null)
        {
            EventManager.RallyDone(position, isSuccess);
        }
    }

    public static event EventManager.ControlEvent1 TargetDone;

    public static void OnTargetDone(Vector3 position, bool isSuccess)
    {
        if (EventManager.TargetDone != null)
        {
            EventManager.TargetDone(position, isSuccess);
        }
    }

    public static event EventManager.NoParamEvent UIStateChanged;

    public static void OnUIStateChanged()
    {
        if (EventManager.UIStateChanged != null)
        {
            EventManager.UIStateChanged();
        }
    }

    public static event EventManager.EnemyEvent NewEnemySpawned;

    public static void OnNewEnemySpawned(BaseEnemy enemy)
    {
        if (EventManager.NewEnemySpawned != null)
        {
            EventManager.NewEnemySpawned(enemy);
        }
    }

    public static event EventManager.EnemyEvent EnemyPassGate;

    public static void OnEnemyPassGate(BaseEnemy enemy)
    {
        if (EventManager.EnemyPassGate != null)
        {
            EventManager.EnemyPassGate(enemy);
        }
    }

    public static event EventManager.CombatEvent UnitKillAnEnemy;

    public static void OnUnitKillAnEnemy(BaseEnemy enemy, BaseUnit ally)
    {
        if (EventManager.UnitKillAnEnemy != null)
        {
            EventManager.UnitKillAnEnemy(enemy, ally);
        }
    }

    public static event EventManager.TowerEvent TowerObjectCreated;

    public static void OnTowerObjectCreated(BaseTower tower)
    {
        if (EventManager.TowerObjectCreated != null)
        {
            EventManager.TowerObjectCreated(tower);
        }
    }

    public static event EventManager.TowerEvent NewTowerBuilt;

    public static void OnNewTowerBuilt(BaseTower tower)
    {
        if (EventManager.NewTowerBuilt != null)
        {
            EventManager.NewTowerBuilt(tower);
        }
    }

    public static event EventManager.TowerEvent SellTower;

    public static void OnTowerSold(BaseTower tower)
    {
        if (EventManager.SellTower != null)
        {
            EventManager.SellTower(tower);
        }
    }

    public static event EventManager.TowerSkillEvent UpgradeSkill;

    public static void OnUpgradeSkill(Skill.BaseSkill skill, int level)
    {
        if (EventManager.UpgradeSkill != null)
        {
            EventManager.UpgradeSkill(skill, level);
        }
    }

    public static event EventManager.SoldierEvent SoldierObjectCreated;

    public static void OnSoldierObjectCreated(Soldier soldier)
    {
        if (EventManager.SoldierObjectCreated != null)
        {
            EventManager.SoldierObjectCreated(soldier);
        }
    }

    public static event EventManager.NoParamEvent FinishLoadHeroData;

    public static void OnFinishLoadHeroData()
    {
        if (EventManager.FinishLoadHeroData != null)
        {
            EventManager.FinishLoadHeroData();
        }
    }

    public static event EventManager.UnitEvent NewHeroSpawned;

    public static void OnNewHeroSpawned(BaseUnit hero)
    {
        if (EventManager.NewHeroSpawned != null)
        {
            EventManager.NewHeroSpawned(hero);
        }
    }

    public static event EventManager.UnitEvent KillAnHero;

    public static void OnKillAnHero(BaseUnit hero)
    {
        if (EventManager.KillAnHero != null)
        {
            EventManager.KillAnHero(hero);
        }
    }

    public static event EventManager.UnitEvent SelectUnit;

    public static void OnSelectUnit(BaseUnit unit)
    {
        if (EventManager.SelectUnit != null)
        {
            EventManager.SelectUnit(unit);
        }
    }

    public static event EventManager.UnitEvent DeselectUnit;

    public static void OnDeselectUnit(BaseUnit unit)
    {
        if (EventManager.DeselectUnit != null)
        {
            EventManager.DeselectUnit(unit);
        }
    }

    public static event EventManager.WaveEvent NewWaveLoaded;

    public static void OnNewWaveLoaded(int wave)
    {
        if (EventManager.NewWaveLoaded != null)
        {
            EventManager.NewWaveLoaded(wave);
        }
    }

    public static event EventManager.WaveEvent NewWaveStarted;

    public static void OnNewWaveStarted(int wave)
    {
        if (EventManager.NewWaveStarted != null)
        {
            EventManager.NewWaveStarted(wave);
        }
    }

    public static event Action<int> IsNextWaveCalledEarly;

    public static void OnIsNextWaveCalledEarly(int early)
    {
        if (EventManager.IsNextWaveCalledEarly != null)
        {
            EventManager.IsNextWaveCalledEarly(early);
        }
    }

    public static event EventManager.NoParamEvent StartGame;

    public static void OnStartGame()
    {
        if (EventManager.StartGame != null)
        {
            EventManager.StartGame();
        }
    }

    public static event EventManager.GameEvent FinishGame;

    public static void OnFinishGame(bool isVictory)
    {
        if (EventManager.FinishGame != null)
        {
            EventManager.FinishGame(isVictory);
        }
    }

    public static event EventManager.NoParamEvent PlayerQuitGame;

    public static void OnPlayerQuitGame()
    {
        if (PlayerQuitGame != null)
        {
            PlayerQuitGame();
        }
    }

    public static event EventManager.EventQuest1 BuyItem;

    public static void OnBuyItem(int id, int quantity)
    {
        if (EventManager.BuyItem != null)
        {
            EventManager.BuyItem(id, quantity);
        }
    }

    public static event EventManager.EventQuest1 BuyHero;

    public static void OnBuyHero(int id, int quantity)
    {
        if (EventManager.BuyHero != null)
        {
            EventManager.BuyHero(id, quantity);
        }
    }

    public static event EventManager.EventQuest1 UseItem;

    public static void OnUseItem(int id, int quantity)
    {
        if (EventManager.UseItem != null)
        {
            EventManager.UseItem(id, quantity);
        }
    }

    public static event EventManager.EventQuest0 HeroSkill;

    public static void OnHeroSkill(int id)
    {
        if (EventManager.HeroSkill != null)
        {
            EventManager.HeroSkill(id);
        }
    }

    public static event EventManager.EventQuest1 CompleteMap;

    public static void OnCompleteMap(int idMap, int star)
    {
        if (EventManager.CompleteMap != null)
        {
            EventManager.CompleteMap(idMap, star);
        }
    }

   
    public static Action OnLanguageChange;
    public static Action OnRestoreData;

    public static void LanguageChange()
    {
        GlobalFunction.ClearCacheLocalize();
        if (EventManager.OnLanguageChange != null)
        {
            EventManager.OnLanguageChange();
        }
    }

    public static void RestoreData()
    {
        if (EventManager.OnRestoreData != null)
        {
            EventManager.OnRestoreData();
        }
        GlobalFunction.ClearCacheLocalize();
    }

    public static Action OnNewDay;

    public static void NewDay()
    {
       
#if E_LOG
        Log.Warning("[Daily] Check new day success.***************");
#endif
        if (EventManager.OnNewDay != null)
        {
            OnNewDay();
        }
    }
    public static void ResetDelegate()
    {
        FinishReadingMapData = null;
        RallyDone = null;
        TargetDone = null;
        UIStateChanged = null;

        NewEnemySpawned = null;
        EnemyPassGate = null;

        NewTowerBuilt = null;
        SellTower = null;
        UpgradeSkill = null;

        FinishLoadHeroData = null;
        NewHeroSpawned = null;
        KillAnHero = null;
        SelectUnit = null;
        DeselectUnit = null;

        NewWaveLoaded = null;
        NewWaveStarted = null;
    }

    public delegate void NoParamEvent();
    public delegate void EnemyEvent(BaseEnemy enemy);
    public delegate void TowerEvent(BaseTower tower);
    public delegate void TowerSkillEvent(Skill.BaseSkill skill, int level);
    public delegate void CombatEvent(BaseEnemy enemy, BaseUnit ally);
    public delegate void UnitEvent(BaseUnit unit);
    public delegate void SoldierEvent(Soldier soldier);
    public delegate void WaveEvent(int wave);
    public delegate void WaveEvent1(bool early);
    public delegate void GameEvent(bool isVictory);
    public delegate void ControlEvent1(Vector3 position, bool isSuccess);
    public delegate void EventQuest0(int arg);
    public delegate void EventQuest1(int arg0, int arg1);
}
