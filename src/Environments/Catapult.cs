/*
 * Ranged attacker that ignores flying units: the detection callbacks keep enemyInSight and target
 * current, and Start reads the level's cooldown, damage range and splash radius from a CSV. Update
 * starts an attack animation when the unit is in ATTACK state, ready, and holding a target, then
 * re-arms through ReadyToAttack after attackSpeed seconds. Attack spawns a RockThrow at firePoint
 * aimed at the target latched when the swing began.
 */
using System;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using Unit;
using Bullet;
namespace Environments
{
  public class Catapult : BaseUnit, HasRangeUnit
  {
    public Transform firePoint;
    public TextAsset text;
    public enum AI_STATE
    {
      NONE,
      ATTACK
    }

    public AI_STATE AIState;
    public bool readyToAttack;
    float radius;
    protected BaseUnit tempTarget;
    public void OnDetectEnemyInRange(BaseUnit enemy) {
        if (!enemy.myType.Contains(BaseUnit.UNIT_TYPE.FLY)) {
            enemyInSight.Add(enemy);
            // Only the first enemy detected while there is no target becomes the target; later
            // ones wait in enemyInSight.
            if (!target) {
                target = enemy;
                AIState = AI_STATE.ATTACK;
            }
        }
    }

    public void OnEnemyGetOutRange(BaseUnit enemy) {
        if (!enemy.myType.Contains(BaseUnit.UNIT_TYPE.FLY)) {
            enemyInSight.Remove(enemy);
            if (enemy.gameObject.GetInstanceID() == target.gameObject.GetInstanceID()) {
                target = null;
                // Falls back to the oldest enemy still in range, since FindTarget takes the list's
                // first entry.
                target = FindTarget();
                if (target == null) {
                    AIState = AI_STATE.NONE;
                }
                else {
                    AIState = AI_STATE.ATTACK;
                }
            }
        }
    }

    void Start()
    {
      int level = Gameplay.GameData.Instance.level;
      var data = CSVReader.Read(text);
      attackSpeed = float.Parse(data[level]["cooldown"]);
      minRangedDamage =float.Parse(data[level]["min_damage"]);
      maxRangedDamage = float.Parse(data[level]["max_damage"]);
      radius = float.Parse(data[level]["radius"]);
    }
    
    protected BaseUnit FindTarget()
    {
        if (enemyInSight.Count == 0)
        {
            return null;
        }else
      return enemyInSight[0];
    }

    void Update () {
      if (AIState == AI_STATE.ATTACK && readyToAttack && target) {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayGolemCast ();
        readyToAttack = false;
        // Latched so that Attack still aims at this enemy even if target changes before Attack
        // runs.
        tempTarget = target;
        BaseEnemy enemy = (BaseEnemy)target;
        myAnim.SetTrigger (ConstantAnim.ATTACK);
        Invoke ("ReadyToAttack", attackSpeed);
      }
    }

    protected void ReadyToAttack(){
      readyToAttack = true;
    }
    public void Attack(){
      if (tempTarget) {
        // Float Random.Range includes both ends, so min 10 and max 20 give a value from 10 to 21.
        float damage = UnityEngine.Random.Range(minRangedDamage, maxRangedDamage + 1);
        if (damage < 0) damage = 0;
        RockThrow temp = (RockThrow)SingletonMonoBehaviour<BulletSpawner>.Instance.GetBullet(2);
        temp.myTransform.position = firePoint.position;
        temp.Init(damage, radius, 1,this, tempTarget);
      }
    } 
  }
}
