using System.Collections.Generic;
using System.Reflection;
using Bullet;
using Data;
using Environments;
using Newtonsoft.Json;
using Map;
using Skill;
using Unit;
using UnityEngine;
using Xunit;

/// <summary>
/// Combat: damage, status effects, and the stars a won battle saves. The base scene's tables are read as the
/// main menu reads them. Unit, bullet and effect prefabs are art the project does not hold: they are built here in code,
/// with the fields their inspector would set, and handed to Resources, so the game's spawners make and pool them.
/// </summary>
public abstract class BattleCombatWorld : World
{
    protected BattleCombatWorld()
    {
        BaseScene.Create(dataDir);
        MainMenuController.Instance.Init();
        Gameplay.GameData.Reset();
        EnemySpawner.Instance.SetEnemyType();
        for (int id = 0; id < 6; id++)
        {
            var enemy = Prefab(Constant.PrefabPath.Enemy(id)).AddComponent<BaseEnemy>();
            enemy.gameObject.AddComponent<CircleCollider2D>();
            SceneFiller.Fill(enemy);
        }
        // The pop-up words (crit, kill) with one sprite each.
        var words = Effect<TextEffect>(14);
        var word = new[] { new Sprite() };
        words.critText = words.meleeText = words.bowText = words.magicText = words.explodeText = words.headshotText = word;
    }

    protected static GameObject Prefab(string path)
    {
        var go = new GameObject(path);
        go.SetActive(false);
        Resources.Add(path, go);
        go.SetActive(true);
        return go;
    }

    protected static T Effect<T>(int id) where T : BaseEffect
    {
        var e = Prefab(Constant.PrefabPath.Effect(id)).AddComponent<T>();
        e.id = id;
        e.myTransform = e.transform;
        SceneFiller.Fill(e);
        return e;
    }

    // A status effect as its caller applies it: taken from the pool, aimed, timed, then Init.
    protected static T Apply<T>(int id, BaseUnit target, float liveTime, System.Action<T> set = null) where T : DynamicEffect
    {
        var e = (T)EffectSpawner.Instance.GetEffect(id);
        e.target = target;
        e.liveTime = liveTime;
        set?.Invoke(e);
        e.Init();
        return e;
    }

    // An enemy with the stats of the table's id (enemies/enemy_normal.csv), as a wave spawns it on a short lane.
    protected static BaseEnemy Enemy(int id)
    {
        var enemy = EnemySpawner.Instance.GetEnemy(id);
        enemy.Init(new WayPoint { points = { new Vector3(0, 0, 0), new Vector3(10, 0, 0) } });
        return enemy;
    }
}

public class BattleCombatTests : BattleCombatWorld
{
    // Table: enemy 1 has armour 30 and no resistance, enemy 2 resistance 20 and no armour.
    [Theory]
    [InlineData(1, BaseUnit.DAMAGE_TYPE.PHYSIC, 0, 65f, 50f)]
    [InlineData(1, BaseUnit.DAMAGE_TYPE.MAGIC, 0, 50f, 50f)]
    [InlineData(2, BaseUnit.DAMAGE_TYPE.MAGIC, 0, 36f, 30f)]
    [InlineData(1, BaseUnit.DAMAGE_TYPE.PHYSIC, 100, 39f, 45f)]
    public void DamageFollowsArmourResistanceAndCrits(int targetId, BaseUnit.DAMAGE_TYPE type, int critChance, float damage, float lost)
    {
        var attacker = Enemy(4);
        attacker.critChance = critChance;
        var target = Enemy(targetId);
        float before = target.health;

        attacker.EventAttack(damage, type, BaseUnit.ATTACK_TYPE.RANGED, attacker, target);

        Assert.Equal(lost, before - target.health, 3);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SlowStunAndPoisonApplyAndEndByTheirTimes()
    {
        Effect<SlowEffect>(40).myType = DynamicEffect.EFFECT_TYPE.SLOW;
        Effect<PoisonEffect>(41).myType = DynamicEffect.EFFECT_TYPE.DOT;
        Effect<StunEffect>(38).myType = DynamicEffect.EFFECT_TYPE.STUN;
        var enemy = Enemy(1);

        Apply<SlowEffect>(40, enemy, 2f, e => e.ratio = 30);
        Apply<PoisonEffect>(41, enemy, 2.5f, e => e.damagePerSec = 5);
        Apply<StunEffect>(38, enemy, 1f);
        Host.Step(0.1f);
        Assert.True(enemy.isStun);
        Assert.Equal(0.7f * 0.7f, enemy.moveSpeed, 4);
        Assert.Equal(85f, enemy.health);

        Host.Run(14, 0.1f);
        Assert.False(enemy.isStun);
        Assert.Equal(0.7f * 0.7f, enemy.moveSpeed, 4);
        Assert.Equal(80f, enemy.health);

        Host.Run(15, 0.1f);
        Assert.Equal(0.7f, enemy.moveSpeed);
        Assert.Equal(75f, enemy.health);
        Assert.Empty(enemy.myEffects);
        Assert.Empty(Host.Exceptions);
    }
}

public class BattleCombatRuleTests : BattleCombatWorld
{
    // Of two effects of one type (or, when stackable, of one id), the higher priority stays; a tie goes to the newcomer.
    [Theory]
    [InlineData(false, 43, 1, 0, 1, 0.5f)]
    [InlineData(false, 43, 0, 0, 1, 0.8f)]
    [InlineData(true, 43, 0, 0, 2, 0.4f)]
    [InlineData(true, 40, 1, 0, 1, 0.5f)]
    public void AStrongerEffectOfTheSameKindReplacesAWeakerOne(bool stackable, int secondId, int firstPriority, int secondPriority, int count, float speed)
    {
        foreach (int id in new[] { 40, 43 })
        {
            var slow = Effect<SlowEffect>(id);
            slow.myType = DynamicEffect.EFFECT_TYPE.SLOW;
            slow.isStackable = stackable;
        }
        var enemy = Enemy(1);

        Apply<SlowEffect>(40, enemy, 5f, e => { e.ratio = 50; e.priority = firstPriority; });
        Apply<SlowEffect>(secondId, enemy, 5f, e => { e.ratio = 20; e.priority = secondPriority; });

        Assert.Equal(count, enemy.myEffects.Count);
        Assert.Equal(0.7f * speed, enemy.moveSpeed, 4);
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void BossesShakeOffAStunInHalfTheTime(bool boss, bool stunnedAfterOneAndAHalfSeconds)
    {
        Effect<StunEffect>(38).myType = DynamicEffect.EFFECT_TYPE.STUN;
        var enemy = Enemy(5);
        if (boss)
        {
            enemy.myType.Add(BaseUnit.UNIT_TYPE.BOSS);
        }

        Apply<StunEffect>(38, enemy, 2f);
        Host.Run(15, 0.1f);

        Assert.Equal(stunnedAfterOneAndAHalfSeconds, enemy.isStun);
    }

    // The splash of a golem's rock hurts, and kills, the unit it lands on, not the rock's main target.
    [Theory]
    [InlineData(typeof(RockThrow))]
    [InlineData(typeof(PoisonRockThrow))]
    public void ARockSplashKillIsCreditedWithItsOwnVictim(System.Type rockType)
    {
        var rock = (RockThrow)Prefab(Constant.PrefabPath.Bullet(2)).AddComponent(rockType);
        rock.id = 2;
        SceneFiller.Fill(rock);
        if (rock is PoisonRockThrow poison)
        {
            poison.myPoisonEffect = Effect<PoisonEffect>(41);
        }
        var golem = new GameObject("golem").AddComponent<GolemTower>();
        var target = Enemy(4);
        var bystander = Enemy(0);
        BaseUnit killed = null;
        float dealt = 0;
        golem.OnKill += (damage, type, attack, killer, victim) => killed = victim;
        golem.OnDealDamage += (damage, type, attack, attacker, victim) => dealt += damage;

        var thrown = (RockThrow)BulletSpawner.Instance.GetBullet(2);
        thrown.Init(50f, 1f, 0.8f, golem, target);
        thrown.gameObject.SendMessage("OnTriggerEnter2D", bystander.GetComponent<Collider2D>());

        Assert.True(bystander.isDead);
        Assert.Same(bystander, killed);
        Assert.Equal(25f, dealt);
    }

    // Ratio is the percent chance that a hit kills a non-boss outright: 0 never does, 100 always does.
    [Theory]
    [InlineData(0, false)]
    [InlineData(100, true)]
    public void JarvansExecuteKillsByItsRatio(int ratio, bool kills)
    {
        var heroGo = new GameObject("jarvan");
        heroGo.SetActive(false);
        var hero = heroGo.AddComponent<Jarvan>();
        SceneFiller.Fill(hero);
        var skill = heroGo.AddComponent<JarvanSkill2>();
        skill.myHero = hero;
        heroGo.SetActive(true);
        skill.SetData(0);
        skill.mySkill.ratio = ratio;
        Host.Step();
        var enemy = Enemy(5);

        for (int i = 0; i < 1000 && !enemy.isDead; i++)
        {
            hero.EventAttack(0f, BaseUnit.DAMAGE_TYPE.PHYSIC, BaseUnit.ATTACK_TYPE.RANGED, hero, enemy);
        }

        Assert.Equal(kills, enemy.isDead);
    }

    // Zelos's drain aura slows the enemies that walk into it; once the channel has run its full time they walk at full
    // speed again.
    [Fact]
    public void ZelosDrainAuraSlowEndsWithTheChannel()
    {
        var slow = Effect<SlowEffect>(40);
        slow.myType = DynamicEffect.EFFECT_TYPE.SLOW;
        var heroGo = new GameObject("zelos");
        heroGo.SetActive(false);
        var hero = heroGo.AddComponent<Zelos>();
        SceneFiller.Fill(hero);
        hero.myDetectAttack.myHost = hero;
        var skill = heroGo.AddComponent<ZelosSkill0>();
        skill.myHero = hero;
        skill.slowEfPrefab = slow;
        SceneFiller.Fill(skill);
        heroGo.SetActive(true);
        skill.SetData(0);
        skill.mySkill.time = 3;
        skill.mySkill.time_per_time = 1;
        skill.mySkill.ratio1 = 30;
        hero.myState = StateUnit.SKILL;
        var enemy = Enemy(1);

        // The skill animation's event starts the channel, which opens the aura a frame later.
        skill.SendMessage("ReadySkill0");
        Host.Step(0.1f);
        skill.range.SendMessage("OnTriggerEnter2D", enemy.GetComponent<Collider2D>());
        Assert.Equal(0.7f * enemy.maxMoveSpeed, enemy.moveSpeed, 4);

        Host.Run(40, 0.1f);
        Assert.Equal(enemy.maxMoveSpeed, enemy.moveSpeed);
        Assert.Empty(enemy.myEffects);
        Assert.Empty(Host.Exceptions);
    }

    // A griffin that grabs its prey first clears every effect on it, then holds it stunned.
    [Fact]
    public void AGriffinClearsEveryEffectOnItsPrey()
    {
        Effect<SlowEffect>(40).myType = DynamicEffect.EFFECT_TYPE.SLOW;
        Effect<PoisonEffect>(41).myType = DynamicEffect.EFFECT_TYPE.DOT;
        Effect<StunEffect>(54).myType = DynamicEffect.EFFECT_TYPE.STUN;
        var griffin = new GameObject("griffin").AddComponent<Griffin>();
        SceneFiller.Fill(griffin);
        typeof(Griffin).GetField("canAttack", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(griffin, true);
        var enemy = Enemy(1);
        Apply<SlowEffect>(40, enemy, 5f, e => e.ratio = 30);
        Apply<PoisonEffect>(41, enemy, 5f, e => e.damagePerSec = 5);

        griffin.gameObject.SendMessage("OnTriggerEnter2D", enemy.GetComponent<Collider2D>());

        Assert.Equal(54, Assert.Single(enemy.myEffects).id);
        Assert.Equal(0.7f, enemy.moveSpeed);
    }
}

public class BattleCombatStarTests : World
{
    // Map 0 (maps/map_0.csv): 20 lives, 3 stars from 18 lives left, 2 from 10; 20 enemies of 1 life each. The first
    // `leaks` enemies walk through the gate, the defenders kill the rest as they come.
    [Theory]
    [InlineData(2, 3)]
    [InlineData(3, 2)]
    [InlineData(10, 2)]
    [InlineData(11, 1)]
    public void AWonBattleGivesStarsByTheLivesLeftAndSavesThem(int leaks, int stars)
    {
        BattleStage.Open(dataDir);
        var doomed = new List<BaseEnemy>();
        int spawned = 0;
        EventManager.EnemyEvent defend = enemy =>
        {
            if (++spawned > leaks) doomed.Add(enemy);
        };
        EventManager.NewEnemySpawned += defend;
        try
        {
            BattleStage.CallWave();
            for (int i = 0; i < 2000 && !SSSceneManager.Instance.IsSceneInAnyStack(Constant.SceneName.RewardPopupScene); i++)
            {
                foreach (var enemy in doomed)
                {
                    enemy.EventGetAttacked(1000f, BaseUnit.DAMAGE_TYPE.PHYSIC, BaseUnit.ATTACK_TYPE.RANGED, null, enemy);
                }
                doomed.Clear();
                BattleStage.Run(0.25f);
            }
        }
        finally
        {
            EventManager.NewEnemySpawned -= defend;
        }

        Assert.Equal(20, spawned);
        Assert.Equal(20 - leaks, (int)Gameplay.GameData.Instance.CurrentHealth);
        Assert.True(SSSceneManager.Instance.IsSceneInAnyStack(Constant.SceneName.RewardPopupScene));
        PlayerPrefs.Reload();
        Assert.Equal(stars, JsonConvert.DeserializeObject<Info>(PlayerPrefs.GetString("info")).Maps[0].Star);
        Assert.Empty(Host.Exceptions);
    }
}
