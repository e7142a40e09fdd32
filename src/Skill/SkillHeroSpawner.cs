/*
 * Pools skill instances per id in a dictionary of lists. GetSkill takes the first pooled instance,
 * or loads and instantiates the prefab from Resources, inactive and parented here. PushSkill
 * deactivates a skill, moves it under this object on ConstantLayer.nothing and appends it to its
 * id's list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Skill
{
	public class SkillHeroSpawner : SingletonMonoBehaviour<SkillHeroSpawner>
	{
		private Dictionary<int, List<BaseSkillHero>> map = new Dictionary<int, List<BaseSkillHero>> ();
	
		public BaseSkillHero GetSkill (int id)
		{
			if (id < 0) 
			{
				return null;
			}
		
			// Skills that have been handed out are not tracked; the lists hold only returned ones.
			// A first request for an id creates its empty list, so later requests for that id take
			// this branch.
			if (map.ContainsKey (id)) 
			{
				if (map [id].Count > 0) 
				{
					BaseSkillHero skill = map [id] [0];
					map [id].RemoveAt (0);
					return skill;		
				} 
				else 
				{
					BaseSkillHero skill = InstantiateSkill (id);
					if (skill != null) 
					{
						return skill;		
					}
				}
			} else
			{
				List<BaseSkillHero> tmpList = new List<BaseSkillHero>();
				map.Add(id, tmpList);
				BaseSkillHero skill = InstantiateSkill (id);
				return skill;	
			}
			return null;
		}
	
		public void PushSkill (BaseSkillHero skill)
		{
			if (skill != null) 
			{
				// The key is the skill's own id field, so GetSkill(n) reuses a pushed skill only
				// when that field equals n.
				if (!map.ContainsKey (skill.id)) {
					List<BaseSkillHero> tmpList = new List<BaseSkillHero> ();
					map.Add (skill.id, tmpList);
				}
				skill.transform.parent = transform;			
				skill.gameObject.layer = ConstantLayer.nothing;
				skill.gameObject.SetActive(false);
            	map [skill.id].Add (skill);
			}
		}

		public void Clear()
		{
			map.Clear();
		}
	
		private BaseSkillHero InstantiateSkill (int id)
		{
			GameObject skillObject = Resources.Load (Constant.PrefabPath.SkillHero (id)) as GameObject;	
		
			if (skillObject != null) 
			{
				Transform instance = ((GameObject)Instantiate (skillObject)).transform;
				BaseSkillHero skill = instance.GetComponent<BaseSkillHero> ();
				if (skill != null) 
				{
					skill.transform.parent = transform;
					skill.gameObject.SetActive(false);
					return skill;
				}
			}		
			return null;
		}
	}
}
