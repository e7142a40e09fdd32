/*
 * Holds Animator parameter and state name hashes, tag names and a few shared ints for all units.
 * The hashes are computed once with Animator.StringToHash when the class is first used. Callers
 * can then pass ints to SetTrigger, Play or tag checks instead of strings. Everything is public
 * static, and nothing here runs per frame.
 */
using UnityEngine;

public static class ConstantAnim
{
		#region HASH
		/// <summary>
		/// Each hash depends only on its string, so two fields built from the same string hold the
		/// same int and are interchangeable.
		/// </summary>
		public static int NONE = Animator.StringToHash("none");
		public static int RECALL = Animator.StringToHash("recall");
		public static int RECALL0 = Animator.StringToHash("recall0");
		public static int IDLE = Animator.StringToHash("idle");
		public static int INIT_IDLE = Animator.StringToHash("init_idle");
		public static int INIT = Animator.StringToHash("init");
		public static int HIDE = Animator.StringToHash("hide");
		public static int IDLE0 = Animator.StringToHash("idle0");
		public static int IDLE1 = Animator.StringToHash("idle1");
		public static int IDLE2 = Animator.StringToHash("idle2");
		public static int MOVE = Animator.StringToHash("move");
		public static int MOVE_UP = Animator.StringToHash("move_up");
		public static int MOVE_DOWN = Animator.StringToHash("move_down");
		public static int MOVE0 = Animator.StringToHash("move0");
		public static int MOVE1 = Animator.StringToHash("move1");
		public static int DURATION = Animator.StringToHash("duration");
		public static int COOLDOWN = Animator.StringToHash("cooldown");
		public static int PASSIVE0 = Animator.StringToHash("passive0");
		public static int PASSIVE1 = Animator.StringToHash("passive1");
		public static int PASSIVE2 = Animator.StringToHash("passive2");
		public static int ATTACK = Animator.StringToHash("attack");
		public static int ATTACK_RANGE = Animator.StringToHash("attack_range");
		public static int ATTACK0 = Animator.StringToHash("attack0");
		public static int ATTACK1 = Animator.StringToHash("attack1");
		public static int ATTACK2 = Animator.StringToHash("attack2");
		public static int ATTACK3 = Animator.StringToHash("attack3");
		public static int SKILL0 = Animator.StringToHash("skill0");
		public static int SKILL0_End = Animator.StringToHash("skill0_end");
		public static int SKILL1 = Animator.StringToHash("skill1");
		public static int SKILL2 = Animator.StringToHash("skill2");
		public static int SKILL3 = Animator.StringToHash("skill3");
		public static int INIT_ATTACK0 = Animator.StringToHash("init_attack0");
		public static int INIT_IDLE0 = Animator.StringToHash("init_idle0");
		public static int DIE0 = Animator.StringToHash("die0");
		public static int DIE = Animator.StringToHash("die");
		public static int FLIP = Animator.StringToHash("flip");

		public static int ATTACK_SPEED = Animator.StringToHash("attack_speed");
		public static int MOVE_SPEED = Animator.StringToHash("move_speed");
		public static int NEW = Animator.StringToHash("new");
		public static int FINISH = Animator.StringToHash("finish");
		public static int PENDING = Animator.StringToHash("pending");
		public static int SWITCH = Animator.StringToHash("switch");
		public static int Show = Animator.StringToHash("show");
		/// <summary>
		/// Hide and HIDE both hash "hide", so they hold the same value.
		/// </summary>
		public static int Hide = Animator.StringToHash("hide");
		#endregion
	
		#region ANIM TAG
		/// <summary>
		/// The plain string tags serve APIs that compare by string, such as
		/// AnimatorStateInfo.IsTag. The *_TAG_HASH fields below are for comparing against
		/// AnimatorStateInfo.tagHash.
		/// </summary>
		public static string ATTACK_TAG = "attack";
		public static string MOVE_TAG = "move";
		public static string DIE_TAG = "die";
		public static string IDLE_TAG = "idle";
		/// <summary>
		/// MOVE_TAG_HASH, IDLE_TAG_HASH, ATTACK_TAG_HASH, DIE_TAG_HASH and INIT_TAG_HASH equal
		/// MOVE, IDLE, ATTACK, DIE and INIT above, because the strings match.
		/// </summary>
		public static int MOVE_TAG_HASH = Animator.StringToHash("move");
		public static int IDLE_TAG_HASH = Animator.StringToHash("idle");
		public static int ATTACK_TAG_HASH = Animator.StringToHash("attack");
		public static int DIE_TAG_HASH = Animator.StringToHash("die");
		public static int INIT_TAG_HASH = Animator.StringToHash("init");
		public static int INIT_MOVE_TAG_HASH = Animator.StringToHash("init_move");
		/// <summary>
		/// Unlike the static fields, SKILL_TAG and INIT_MOVE_TAG are const, so they are compiled
		/// into callers and can be used as switch case labels.
		/// </summary>
		public const string SKILL_TAG = "skill";
		public const string INIT_MOVE_TAG = "init_move";
		#endregion

		#region BOOL HASH
		/// <summary>
		/// The bool parameters carry a "b_" prefix, so their hashes differ from the MOVE and IDLE
		/// triggers that share the same word.
		/// </summary>
		public static int BOOL_MOVE = Animator.StringToHash("b_move");
		public static int BOOL_IDLE = Animator.StringToHash("b_idle");
	
		#endregion

		/// <summary>
		/// A plain int, not a hash, and not derived from any string.
		/// </summary>
		public static int AllyAndEnemy = 14;
}
