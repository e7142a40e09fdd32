/*
 * Shows a tooltip panel with the name, description and stats of the tower button that was pressed.
 * Start stores the singleton and subscribes to TowerButton.OnPressed and TowerOption.HideEvent. It
 * also scales the layout constants by screen width over 1280 and caches the localized speed and
 * range words. On a press the panel activates and moves beside the tower menu. Its text depends on
 * the action: Build shows the basic tower, Skill shows the skill's next level, Upgrade shows the
 * next-level tower, and Sell or Rally hides the panel. OnDisable hides every stat row, so SetStat
 * turns the needed rows back on each time.
 */
using UnityEngine;
using UnityEngine.UI;

public class Instruction : MonoBehaviour
{
	#region Singleton
	public static Instruction Instance;
	#endregion
	private string m_fast = string.Empty;
	private string m_medium = string.Empty;
	private string m_slow = string.Empty;
	private string m_short = string.Empty;
	private string m_long = string.Empty;
	
	public Text title;
	public Text body;
	
	public GameObject stats;
	public GameObject health;
	public GameObject armor;
	public GameObject resist;
	public GameObject damage;
	public GameObject speed;
	public GameObject range;
	
	public Text healthText;
	public Text armorText;
	public Text resistText;
	public Text damageText;
	public Text speedText;
	public Text rangeText;
	
	public RectTransform myTransform;
	
	/// <summary>
	/// Screen-space limits in pixels for a 1280-wide screen. Start rescales them to the real width.
	/// </summary>
	private float topLimit = 490;
	private float botLimit = 221;
	private float leftLimit = 202;
	private float rightLimit = 1078;
	
	/// <summary>
	/// Horizontal screen offset from the tower menu to the panel. At width 1920 the scale is 1.5,
	/// giving 475.5.
	/// </summary>
	private Vector3 distance = new Vector3 (317, 0, 0);
	
	void Start()
	{
		Instance = this;
		TowerButton.OnPressed += HandleOnPress;
		TowerOption.Instance.HideEvent += HandleOnHide;
		
		// Example: 1920 / 1280 = 1.5, so leftLimit becomes 303 and rightLimit becomes 1617.
		float fixx = Screen.width / 1280f;
		distance *= fixx;
		topLimit *= fixx;
		botLimit *= fixx;
		leftLimit *= fixx;
		rightLimit *= fixx;

        m_fast = GlobalFunction.GetText("gameplay/fast");
        m_medium = GlobalFunction.GetText("gameplay/medium");
        m_slow = GlobalFunction.GetText("gameplay/slow");
        m_short = GlobalFunction.GetText("gameplay/short");
        m_long = GlobalFunction.GetText("gameplay/long");
	}

	void HandleOnPress (TowerButton t,TowerOption.ACTION action)
	{
		gameObject.SetActive(true);
		AutoSetPosition(t);
		
		Unit.BaseTower tower = null;
		
		switch (action) {
            case TowerOption.ACTION.BUILD: {
                tower = GameController.Instance.basicTower[t.id];

                // Text keys combine the tower id with level plus branch. For example, id 2 at
                // level 1 with branch 0 gives "gameplay/tower_name_2_1".
                title.text = GlobalFunction.GetText("gameplay/tower_name_" + tower.id + "_" + (tower.level + tower.branch));
                body.text = GlobalFunction.GetText("gameplay/tower_description_" + tower.id + "_" + (tower.level + tower.branch));

                SetStat(tower);
            }
                break;
            case TowerOption.ACTION.SKILL: {
                 tower = TowerOption.Instance.tpc.myTower;
                 Skill.BaseSkill skill = tower.mySkills[t.id].skill;

                 int lv = tower.mySkills[t.id].level;

                 // Shows the level the skill would reach: level 0 shows details for level 1, and
                 // the clamp keeps a level-2 skill showing level 2.
                 lv = Mathf.Clamp(lv + 1, 0, 2);

                 Skill.SkillDetailsData temp = skill.GetDetails(lv);


                 title.text = GlobalFunction.GetText("gameplay/tower_skill_name_" + tower.id + "_" + (tower.level + tower.branch) + "_" + t.id);
                 // The localized template's placeholders {0} to {3} are filled in this order:
                 // value, ratio, fixValue, time.
                 body.text = string.Format(GlobalFunction.GetText("gameplay/tower_skill_details_" + tower.id + "_" + (tower.level + tower.branch) + "_" + t.id), temp.value, temp.ratio, temp.fixValue, temp.time);
            }
                break;
            case TowerOption.ACTION.UPGRADE: {
                     int id = t.id;

                     // Button id 4 maps to upgrade index 0, so it shows the same tower as button
                     // 0.
                     if (id == 4) {
                         id = 0;
                     }

                     tower = TowerOption.Instance.tpc.myTower.nextLevelTower[id];

                     title.text = GlobalFunction.GetText("gameplay/tower_name_" + tower.id + "_" + (tower.level + tower.branch));
                     body.text = GlobalFunction.GetText("gameplay/tower_description_" + tower.id + "_" + (tower.level + tower.branch));

                     SetStat(tower);
                 }
                 break;
             case TowerOption.ACTION.SELL:
             case TowerOption.ACTION.RALLY:
                 gameObject.SetActive(false);
                 break;
        }
	}
	
	void HandleOnHide()
	{
		gameObject.SetActive(false);
	}
	
	void AutoSetPosition (TowerButton t)
	{
		Vector3 point = Camera.main.WorldToScreenPoint(TowerOption.Instance.myTransform.position);
		
		Vector3 rs;
		
		// Ids 0, 2, 4 and 5 put the panel left of the menu, and ids 1 and 3 put it right. Any
		// other id leaves a zero vector, the screen origin.
		switch (t.id) {
		case 0:
		case 2:
		case 4:
		case 5:
            rs = point - distance;
			break;
		case 1:
		case 3:
            rs = point + distance;
			break;
		default:
            rs = new Vector3();
			break;
		}
		
		// If the chosen side falls outside the limits, the panel flips to the other side. Example:
		// point.x 400 minus 317 gives 83, which is below 202, so x becomes 717. Only x is
		// corrected.
		if (rs.x < leftLimit) {
			rs.x = point.x + distance.x;
		} else if (rs.x > rightLimit) {
			rs.x = point.x - distance.x;
		}
		
        // The z of rs comes from the menu's projected depth, so the panel is placed at that depth.
        myTransform.position = Camera.main.ScreenToWorldPoint(rs);
	}
	
	void SetStat(Unit.BaseTower tower)
	{
        stats.SetActive(true);

        damage.SetActive(true);
        damageText.text = string.Empty + (int)tower.minRangedDamage + " - " + (int)tower.maxRangedDamage;

        speed.SetActive(true);
        // Speed words are buckets: attackSpeed 4 or more is slow, 2 up to 4 is medium, and below 2
        // is fast. A larger value therefore reads as slower.
        if (tower.attackSpeed >= 4) {
            speedText.text = m_slow; 
        } else if (tower.attackSpeed >= 2) {
            speedText.text = m_medium;
        } else {
            speedText.text = m_fast;
        }

        range.SetActive(true);
        // Range 5 or more is long, 3 up to 5 is medium, and below 3 is short. The medium word is
        // shared with speed.
        if (tower.attackRange >= 5) {
            rangeText.text = m_long;
        } else if (tower.attackRange >= 3) {
            rangeText.text = m_medium;
        } else {
            rangeText.text = m_short;
        }

        // Barrack towers show their soldier's health, armor and resistance, and the damage line is
        // replaced with minDamage and maxDamage.
        if (tower is Unit.BarrackTower) {
            health.SetActive(true);
            healthText.text = string.Empty + (int)((Unit.BarrackTower)tower).mySoldier.maxHealth;

            armor.SetActive(true);
            armorText.text = string.Empty + (int)((Unit.BarrackTower)tower).mySoldier.maxArmor;

            resist.SetActive(true);
            resistText.text = string.Empty + (int)((Unit.BarrackTower)tower).mySoldier.maxResistance;

            damageText.text = string.Empty + (int)tower.minDamage + " - " + (int)tower.maxDamage;
        } else {
            health.SetActive(false);
            armor.SetActive(false);
            resist.SetActive(false);
        }
	}
	
	void OnDestroy()
	{
		TowerButton.OnPressed -= HandleOnPress;
        TowerOption.Instance.HideEvent -= HandleOnHide;
	}

    void OnDisable() {
        //close all gameObject
        health.SetActive(false);
        armor.SetActive(false);
        resist.SetActive(false);
        range.SetActive(false);
        speed.SetActive(false);
        damage.SetActive(false);
    }
}
