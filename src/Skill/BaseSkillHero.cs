/*
 * Base component for a hero's skill: it loads per-level stats into mySkill, tracks readiness and
 * runs the cooldown. SetDataAllLevel must come before SetData with a level of zero or more, since
 * SetData reads the stored all-level data. A negative level leaves the skill not ready.
 */
using UnityEngine;
using System.Collections.Generic;
using Unit;
using LocalData;

namespace Skill
{	
	public class BaseSkillHero : MonoBehaviour 
	{
		public BaseSkill.TYPE myType;
		public BaseHero myHero;
		[HideInInspector]
		public List<BaseUnit> victim = new List<BaseUnit>();
		[HideInInspector]
		public SkillData mySkill = new SkillData();
		public TypeSkill typeSkill;
		private SkillAllLevelData dataAllLevel;
		protected bool _isReady;
		public int id = -1;
		public int order = -1;

		public bool IsReady
		{
			get{
				return _isReady;
			}
		}

		public virtual void Awake()
		{	
		}

		public virtual void Start()
		{
		}
		
		public virtual void SetData(int level)
		{						
			if(level < 0)
			{
				_isReady = false;
			}
			else
			{
				mySkill.ParseData(dataAllLevel, level);
				_isReady = true;
			}
		}

		public void SetDataAllLevel(SkillAllLevelData data)
		{
			dataAllLevel = data;
		}

		protected virtual void Show()
		{
		}

		public virtual void Init()
		{			
		}

		public virtual void Stop()
		{
		}

		protected virtual void Hide()
		{			
		}
	
		public virtual bool CheckCondition()
		{
			return _isReady;
		}

		public virtual void StartCooldown()
		{
			// Readiness comes back through Invoke by method name after mySkill.cooldown seconds. A
			// SetReady call made in between does not cancel that pending IReady.
			_isReady = false;
			Invoke("IReady", mySkill.cooldown);
		}

		public virtual void SetReady(bool isReady)
		{
			_isReady = isReady;
		}

		private void IReady()
		{
			_isReady = true;
		}

		/// <summary>
		/// This positioned overload also raises OnHeroSkill with the hero id; the parameterless one
		/// only sets the IDLE0 trigger.
		/// </summary>
		public virtual void PlaySkill(Vector3 position, List<BaseUnit> targets)		
		{
			EventManager.OnHeroSkill(myHero.id);
			myHero.SetTriggerAnim(ConstantAnim.IDLE0);
		}

		public virtual void PlaySkill()
		{	
			myHero.SetTriggerAnim(ConstantAnim.IDLE0);
		}
	}
}
