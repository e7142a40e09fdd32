/*
 * Pools hero instances by id in two lists: listHero holds inactive, reusable heroes and
 * listActiveHero tracks heroes handed out. GetHero moves a hero from the pool to the active list,
 * or loads a new one from Resources. PushHero sends it back, resetting its renderer and death
 * flag.
 */
using UnityEngine;
using Unit;
using System.Collections.Generic;

public class HeroSpawner : SingletonMonoBehaviour<HeroSpawner>
{
	private List<BaseHero> listHero = new List<BaseHero>();
	private List<BaseHero> listActiveHero = new List<BaseHero>();

	public BaseHero GetHero(int id)
	{
		int n = listHero.FindIndex (x => x.id == id);
		BaseHero unit = null;
		if(n >= 0)
		{
			unit = listHero[n];
			listHero.RemoveAt(n);
			listActiveHero.Add(unit);
			return unit;
		}
		else
		{
			// A fresh hero is deactivated before it is returned, just like pooled heroes that
			// PushHero deactivated, so callers activate it themselves. A missing prefab yields
			// null and nothing is tracked.
			unit = InstantiateHero(id);
			if(unit != null)
			{
				unit.gameObject.SetActive(false);
				listActiveHero.Add(unit);
				return unit;
			}
			return unit;		
		}
	}
	
	public BaseHero GetHeroActive(int id)
	{
		int n = listActiveHero.FindIndex (x => x.id == id);
		if(n >= 0)
		{
			return listActiveHero[n];
		}
		return null;		
	}	

	private BaseHero InstantiateHero(int id)
	{
		BaseHero hero = Resources.Load<BaseHero>(Constant.PrefabPath.Hero(id));
		BaseHero _hero = null;
		if(hero)
		{				
			_hero = (BaseHero) Instantiate(hero);
			_hero.transform.SetParent(transform);
			_hero.transform.localScale = Vector3.one;
			_hero.transform.position = Vector3.zero;				
		}
		return _hero;
	}
	
	public void PushHero(BaseHero hero)
	{
		if(hero != null)
		{
			hero.gameObject.SetActive(false);
			hero.myRenderer.enabled = true;
			hero.isDead = false;
			listHero.Add(hero);
			listActiveHero.Remove(hero);
		}
	}

	public void Clear()
	{
		// Only references are dropped; the hero GameObjects stay in the scene under this spawner.
		listHero.Clear();
		listActiveHero.Clear();
	}
	
	public void PreloadHero(int heroId)
	{
		// Preloading instantiates once and pools the instance at once, so a later GetHero for that
		// id skips Resources.Load.
		BaseHero hero = GetHero(heroId);
		if(hero != null)
		{
			PushHero(hero);
		}
	}
}
