/*
 * Drives one button of the tower option popup. Init sets the icon, cost text and affordability for
 * a given tower and action. PressButton turns clicks into a press-then-confirm sequence that is
 * raised through the shared static events. Every button listens to OnPressed, so pressing one
 * button clears any other button's pending confirmation and restores that button's original icon.
 * A gold change re-enables a grayed button once the gold reaches iCost.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerButton : MonoBehaviour {

	public int id;
	public bool isLock = false;
	public bool isConfirm = false;

	public Image icon;
	public Text cost;

	public Sprite lockImage, confirmImage, flagImage;
   
    public TowerOption.ACTION myAction;
    public delegate void TowerButtonEvent (TowerButton t, TowerOption.ACTION action);

    public Sprite OriginImage;
    public GameObject skillFrame;
    public Image skillLevel;

    public Material grayMat;
    private bool notEnough;
    private int iCost;

    /// <summary>
    /// These static events are shared by every button, so one press reaches all subscribed buttons
    /// and the popup.
    /// </summary>
    public static TowerButtonEvent OnPressed;
    public static TowerButtonEvent OnConfirmed;
    public static TowerButtonEvent OnNotEnoughGold;

    public Color inactiveColor;

    void Awake()
    {
       Gameplay.GameData.OnGoldChange += HandleOnGoldChange;
       OnPressed += HandleOnPressed;
       OnConfirmed += HandleOnConfirmed;
    }

    void HandleOnPressed(TowerButton t, TowerOption.ACTION a)
    {
        // Buttons are matched by id, so a button ignores its own press, and also any press from
        // another button with the same id.
        if(t.id != this.id)
        {
            if(isConfirm)
            {
                isConfirm = false;
                icon.sprite = OriginImage; 
            }
        }  
    }

    void HandleOnConfirmed(TowerButton t, TowerOption.ACTION a)
    {
    }

    void HandleOnGoldChange()
    {
		// Only the change from unaffordable to affordable is handled here; sell and rally carry no
		// price and are skipped. A button whose gold drops below its cost stays active until the
		// next Init.
		if(!isLock && myAction != TowerOption.ACTION.SELL
			&& myAction != TowerOption.ACTION.RALLY && notEnough == true && (int)Gameplay.GameData.Instance.Gold >= iCost) {
            icon.material = null;
			cost.color = Color.yellow;
			notEnough = false;
		}
    }
	
	public void Init(Unit.BaseTower tower, TowerOption.ACTION action) {
		isConfirm = false;
		isLock = false;
		notEnough = false;
		
		myAction = action;
		cost.color = Color.yellow;
        icon.material = null;

        if(skillFrame)
            skillFrame.SetActive(false);

		if(action == TowerOption.ACTION.SELL) {
            icon.sprite = OriginImage;
			cost.text = tower.sellValue.ToString();
			return;
		}
		
		if(action == TowerOption.ACTION.RALLY) {
			icon.sprite = flagImage;
			cost.text = string.Empty;
			notEnough = false;

			
			return;
		}

        if(action == TowerOption.ACTION.SKILL)
        {
            int idx = id;
            // id indexes the tower's mySkills, so skill buttons need an id that is valid for that
            // array.
            int lv = tower.mySkills[idx].level;
            skillFrame.SetActive(true);
            // Fill shows the current level: level 0 fills a third, level 1 two thirds, level 2 the
            // whole bar.
            skillLevel.fillAmount = (lv + 1)/3.0f;
            OriginImage = tower.mySkills[idx].skill.icon;
            icon.sprite = OriginImage;
            //cost
            if(lv < 2)
            {
                // Shows the price of the next level; for example, level 1 shows price[2]. At level
                // 2 the skill is maxed and the button locks.
                iCost = tower.mySkills[idx].skill.price[lv + 1];
                cost.text = string.Empty + iCost;
                if(iCost > (int)Gameplay.GameData.Instance.Gold)
                {
                    icon.material = grayMat;
                    cost.color = inactiveColor;
                    notEnough = true;
                }
            }
            else
            {
                cost.text = "max";
                isLock = true;
            }

            return;
        }

        // The lock check comes before the icon is set, so a locked tower shows lockImage and no
        // price.
        isLock = Gameplay.GameData.Instance.CheckTowerLock(tower.id, tower.level, tower.branch);
        if(isLock) {
            cost.text = "---";
            icon.sprite = lockImage;
            return;
        }
		
		OriginImage = tower.myIcon;
		icon.sprite = OriginImage;
        iCost = tower.cost;

		// Gold is truncated to an int before the comparison.
		if((int)Gameplay.GameData.Instance.Gold < tower.cost) {
            icon.material = grayMat;
			cost.color = inactiveColor;
			notEnough = true;
		} else {
            icon.material = null;
			cost.color = Color.yellow;
			notEnough = false;
		}
		
		cost.text = tower.cost.ToString();
	}
	
    public void PressButton() {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayUISound(SoundManager.UI_SOUND.CLICK);
        // A locked button does nothing unless it is a skill button; a locked skill button still
        // raises OnPressed.
        if(!isLock) {
	        if(notEnough) {
	            OnNotEnoughGold(this, myAction);
	            return;
	        }

            // The first press shows confirmImage and raises OnPressed; the second raises
            // OnConfirmed. The flag then toggles back.
            if(isConfirm == false) {
                icon.sprite = confirmImage;
                OnPressed(this, myAction);
            }
            else 
                OnConfirmed(this, myAction);

            isConfirm = !isConfirm;
        }
        else {
           if(myAction == TowerOption.ACTION.SKILL)  OnPressed(this, myAction);
        }
    }
	
	void OnDestroy() {
		Gameplay.GameData.OnGoldChange -= HandleOnGoldChange;
        OnPressed -= HandleOnPressed;
        OnConfirmed -= HandleOnConfirmed;
	}
}
