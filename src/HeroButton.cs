/*
 * Binds one hero to a portrait button that shows its icon, health, experience and level, and lets
 * the player pick a target position for the hero. Assigning myHero hooks the hero's selection
 * event, and Init fills the visuals and hooks the damage, death and experience events. On
 * selection the button opens as the TARGET UI and listens on the static EventManager until a
 * target arrives or the UI state changes; Close then removes those listeners. Death disables the
 * button for the revive time, and UpdateLock disables it while the hero is stunned.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Gameplay;
using Unit;
using Skill;

public class HeroButton : MonoBehaviour, UIGameplay
{

	public int id;
	public Image heroIcon;
	public Image frame;
	/// <summary>
	/// Index 0 is the unselected frame and index 1 the selected one, so the array needs at least
	/// two sprites.
	/// </summary>
	public Sprite[] frameState;
	public Image mask;
	public Image healthBar;
    public Image expBar;
    public Text level;
    public GameObject lockGo;
    public Button btn;

    private BaseHero hero;
    public BaseHero myHero
    {
        get { return hero; }
        set
        {
            hero = value;
            if (hero != null)
            {
                id = hero.id;
                hero.HeroSelected += Hero_HeroSelected;
            }
        }
    }

    public SkillButton mySkill;
    public Material inactiveMat;

    private bool isSelected = false;
    private bool isAvailable;

    private float expUpLevel;
    private float expCurrent;
    private float expRequireUpLevel;
    
    public void Open()
    {
        isSelected = true;
        frame.sprite = frameState[1];
    }

    public void Close()
    {
        frame.sprite = frameState[0];
        isSelected = false;

        EventManager.TargetDone -= EventManager_TargetDone;
        EventManager.UIStateChanged -= EventManager_UIStateChanged;
    }

    public UIManager.UI_STATE GetUIType()
    {
        return UIManager.UI_STATE.TARGET;
    }

    private void Hero_HeroSelected()   // when selected
    {
        UIManager.Instance.TryOpenUI(this);

        EventManager.TargetDone += EventManager_TargetDone;
        EventManager.UIStateChanged += EventManager_UIStateChanged;
    }

    private void EventManager_UIStateChanged()
    {
        Close();
    }

    private void EventManager_TargetDone(Vector3 position, bool isSuccess)
    {
        if (isSuccess)
        {
            // Depth is taken from height: a target at y = 3 gets z = 0.3, so lower targets get
            // smaller z.
            position.z = position.y / 10;
            myHero.HandleOnSelectPosition(position);
        }
        EventManager.OnDeselectUnit(myHero);
    }

    public void Init()
	{
        if (myHero == null)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        List<SkillData> activeSkills = myHero.GetInfoSkillsActive();

        if (activeSkills.Count > 0)
        {
            mySkill.SetData(myHero, activeSkills[0]);
        }

        heroIcon.sprite = myHero.myIcon;
        frame.sprite = frameState[0];
        healthBar.fillAmount = 1f;
        isSelected = false;
        isAvailable = true;
        myHero.OnTakeDamage += HandleOnTakeDamage;
        myHero.OnGetKilled += MyHero_OnGetKilled;
        myHero.OnUpExp += HandleOnUpExp;

        UpdateExpUpLevel();
    }

    /// <summary>
    /// Acts as a toggle. A press while selected deselects the hero and closes the current UI;
    /// otherwise the hero is asked to select itself. Presses are ignored while the hero is dead.
    /// </summary>
    public void OnPressed()
    {
        if (isAvailable)
        {
            if (isSelected)
            {
                EventManager.OnDeselectUnit(myHero);
                UIManager.Instance.CloseCurrentUI(true);
            }
            else
            {
                hero.SelectUnit();
            }
        }
    }

    private void MyHero_OnGetKilled(float damage, BaseUnit.DAMAGE_TYPE damageType, BaseUnit.ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
    {
        isAvailable = false;
        frame.sprite = frameState[0];
        // The method is invoked by name after timeRevive seconds. The mask tween drains from full
        // to empty over the same time, so a 10-second revive shows a 10-second sweep.
        Invoke("CanUseAgain", hero.timeRevive);
        mask.fillAmount = 1;
        mask.DOFillAmount(0, hero.timeRevive);
        heroIcon.material = inactiveMat;

        if (isSelected)
        {
            UIManager.Instance.CloseCurrentUI(true);
        }
        
    }

    void CanUseAgain()
    {
        isAvailable = true;
        healthBar.fillAmount = 1;
        heroIcon.material = null;
    }

	// when hero take damage
    private void HandleOnTakeDamage(float damage, BaseUnit.DAMAGE_TYPE damageType, BaseUnit.ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
    {
        // Fills the bar with the damaged unit's health fraction: 30 of 120 fills a quarter.
        healthBar.fillAmount = target.health / target.maxHealth;
    }

    private void HandleOnUpExp()
    {
        expBar.fillAmount = (myHero.exp - expCurrent) / (expUpLevel - expCurrent);
    }

    public void UpdateLock()
    {
        Close();
        lockGo.SetActive(true);
        btn.interactable = false;
        StartCoroutine(IELockMove());
    }

    /// <summary>
    /// The first wait holds the lock for at least one frame. After that, the stun flag is checked
    /// once per frame until it clears.
    /// </summary>
    IEnumerator IELockMove()
    {
        yield return new WaitForEndOfFrame();
        while (myHero.isStun)
        {
            yield return new WaitForEndOfFrame();
        }

        lockGo.SetActive(false);
        btn.interactable = true;
    }

    private void OnDestroy()
    {
        // EventManager events are static, so they would keep references to this destroyed button.
        // Removing a handler that was never added has no effect.
        EventManager.TargetDone -= EventManager_TargetDone;
        EventManager.UIStateChanged -= EventManager_UIStateChanged;
        if (hero != null)
        {
            hero.HeroSelected -= Hero_HeroSelected;
            hero.OnTakeDamage -= HandleOnTakeDamage;
            hero.OnGetKilled -= MyHero_OnGetKilled;
            hero.OnUpExp -= HandleOnUpExp;
        }
        hero = null;
    }

    internal void UpdateExpUpLevel()
    {
        level.text = myHero.level.ToString();
        // The thresholds come from the global table for this level and the previous one. With 200
        // at level 2 and 500 at level 3, a level 3 hero with 350 exp fills (350 - 200) / 300 = 0.5
        // of the bar. HandleOnUpExp reuses these cached values.
        expUpLevel = GlobalFunction.GetExpHeroUpLevel(myHero.level);
        expCurrent = GlobalFunction.GetExpHeroUpLevel(myHero.level - 1);
        expRequireUpLevel = expUpLevel - expCurrent;
        expBar.fillAmount = (myHero.exp - expCurrent) / expRequireUpLevel;
    }
}
