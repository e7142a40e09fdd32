/*
 * Holds one enemy skill's data and a readiness flag: SetData arms it, CheckCondition reports the
 * flag, and PlaySkill starts a cooldown that clears it for data.cooldown seconds.
 */
using UnityEngine;
using Unit;

namespace Skill
{
	public class BaseSkillEnemy : MonoBehaviour
	{
		[SerializeField]
		protected SkillData data;
		public BaseEnemy enemy;
		public bool isReady;
		public BaseSkill.TYPE skillType;

		public virtual void SetData(SkillData data)
		{
			this.data = data;
			isReady = true;
		}

		public virtual SkillData GetData()
		{
			return data;
		}

		public virtual bool CheckCondition()
		{
			return isReady;
		}

		public virtual void StartCooldown()
		{
			isReady = false;
			// Invoke finds SetReady by its name, so renaming that method would leave the skill
			// never ready again.
			Invoke("SetReady", data.cooldown);
		}

		void SetReady(){
			isReady = true;
		}

		public virtual void PlaySkill(){
			StartCooldown();
		}
	}

}
