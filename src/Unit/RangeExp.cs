/*
 * Trigger area around a hero that grants it experience for enemies killed inside. It subscribes to
 * each entering enemy's OnGetKilled and unsubscribes when the enemy exits. At Start it disables
 * itself once the host has reached the maximum hero level.
 */
using UnityEngine;
using Data;

namespace Unit
{
	public class RangeExp : MonoBehaviour
	{
		public BaseHero myHost;
		void Start()
		{
			if(myHost.level >= BaseData.Instance.configHero.MaxLevelHero)
			{
				gameObject.SetActive(false);
			}
			else
			{
				gameObject.SetActive(true);
			}
		}

		void OnTriggerEnter2D(Collider2D other)
		{
			BaseEnemy enemy = other.GetComponent<BaseEnemy>();
			if(enemy)
			{
				enemy.OnGetKilled += HandleOnGetKilled;
			}
		}

		void OnTriggerExit2D(Collider2D other)
		{
			BaseEnemy enemy = other.GetComponent<BaseEnemy>();
			if(enemy)
			{
				enemy.OnGetKilled -= HandleOnGetKilled;
			}
		}

		void HandleOnGetKilled (float damage, BaseUnit.DAMAGE_TYPE damageType, BaseUnit.ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
		{
			myHost.SetExpEnemyKill(target as BaseEnemy, true);
		}
		
	}
}
