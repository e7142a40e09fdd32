/*
 * Runs a hero-skill button. The first press closes the current UI, enters targeting and reports
 * the hero's current skill through OnSelected. It also broadcasts OnButtonPressed so other
 * selected buttons that have not cast yet close. A successful TargetDone casts hero.Skill at that
 * point and sets hasClick. A press while selected closes the button and cancels the skill if it
 * was cast. The cooldowns in UpdateComplete and UpdateDeadUI both schedule CanUseAgain, swap in
 * inactiveMat and start the mask animation with duration 1 / seconds. UpdateLock blocks the button
 * until the hero is neither stunned nor silenced.
 */
using System.Collections;
using Skill;
using UnityEngine;
using UnityEngine.UI;

public class SkillButton : MonoBehaviour
{
	private Unit.BaseHero hero;
	private SkillData data;
	public GameObject selectedGo;
	public Image myImage;
    public GameObject lockGo;
    public Button btn;
    public Animator maskAnim;
    public Material inactiveMat;
	
	public delegate void SkillEvent (Skill.BaseSkillHero skill);
    public delegate void SkillEvent1(SkillButton b);
	
	public static event SkillEvent OnSelected;
	
	public static event SkillEvent1 OnButtonPressed;
	
	// Use this for initialization
	private void Start ()
	{
		OnButtonPressed += SkillButton_OnButtonPressed;
	}

    void SkillButton_OnButtonPressed(SkillButton b)
    {
        // A button ignores its own broadcast. Others close only when selected but not yet cast.
        if (b.GetInstanceID() != GetInstanceID())
        {
            if (isSelected && !hasClick)
            {
                Close();
            }
        }
    }

    public void Open() {
        EventManager.OnDeselectUnit(Gameplay.UIManager.Instance.currentUnit);
        // hasClick starts false on each open and becomes true once a target is accepted and the
        // skill is cast.
        hasClick = false;
        BaseSkillHero skill = hero.GetSkillCurrent();
        selectedGo.SetActive(true);
        isSelected = true;
        Gameplay.UIManager.Instance.myUIState = Gameplay.UIManager.UI_STATE.TARGET;
        EventManager.TargetDone += EventManager_TargetDone;
        EventManager.UIStateChanged += EventManager_UIStateChanged;
        if (OnSelected != null)
            OnSelected(skill);
    }

    public void Close() {
        isSelected = false;
        selectedGo.SetActive(false);
        EventManager.TargetDone -= EventManager_TargetDone;
        EventManager.UIStateChanged -= EventManager_UIStateChanged;
    }
	
	/// <summary>
	/// Resets both flags. The icon is set only when data is not null, and it always uses the hero's
	/// first skill icon.
	/// </summary>
	public void SetData (Unit.BaseHero hero, SkillData data)
	{
        isAvailable = true;
        isSelected = false;
		this.hero = hero;
		this.data = data;
		if (data != null) {
			myImage.sprite = hero.listSkillIcon [0];
            selectedGo.SetActive(false);
		}
    }

    private bool isSelected;
    private bool hasClick;
    public bool isAvailable = true;

    public void OnPressed()
    {
        if (isAvailable)
        {
            if (isSelected)
            {
                Close();
                // A cast skill is cancelled on the hero; otherwise only the UI state goes back to
                // FREE.
                if (hasClick)
                {
                    CancelSkill();
                }
                Gameplay.UIManager.Instance.myUIState = Gameplay.UIManager.UI_STATE.FREE;
            }
            else
            {
                Gameplay.UIManager.Instance.CloseCurrentUI(false);
                Open();
                // OnButtonPressed is invoked with a null check; Start on this instance has
                // subscribed to it.
                if (OnButtonPressed != null)
                    OnButtonPressed(this);
            }
        }
    }

    void EventManager_UIStateChanged()
    {
        // Any UI state change before a target is chosen drops the selection.
        if (!hasClick)
        {
            Close();
        }
    }

    void EventManager_TargetDone(Vector3 position, bool isSuccess)
    {
        if (isSuccess)
        {
            hasClick = true;
            hero.Skill(position);
            // Unsubscribes after the first accepted target, so one selection casts once. A failed
            // target keeps waiting.
            EventManager.TargetDone -= EventManager_TargetDone;
            EventManager.UIStateChanged -= EventManager_UIStateChanged;
        }
    }

    public void UpdateDeadUI()
    {	
		if (gameObject.activeInHierarchy)
		{
			isAvailable = false;
			selectedGo.SetActive(false);
	        // Cancels any earlier scheduled CanUseAgain, so an older cooldown cannot re-enable the
	        // button before the revive time ends.
	        CancelInvoke("CanUseAgain");
			Invoke("CanUseAgain", hero.timeRevive);
			myImage.material = inactiveMat;
			// The animator gets the reciprocal of the time: a 10-second revive gives 0.1.
			maskAnim.SetFloat (Animator.StringToHash ("duration"), 1 / hero.timeRevive);

			maskAnim.SetTrigger (Animator.StringToHash ("cooldown"));
			if (isSelected) {
				Close ();
				if (hasClick) {
					CancelSkill();
				} else {
					Gameplay.UIManager.Instance.myUIState = Gameplay.UIManager.UI_STATE.FREE;
				}
			}
		}
    }

    void CanUseAgain()
    {
        isAvailable = true;
		myImage.material = null;
    }

    void UpdateComplete()
    {
        isAvailable = false;
		Invoke("CanUseAgain", data.cooldown);
		myImage.material = inactiveMat;
		maskAnim.SetFloat (Animator.StringToHash ("duration"), 1 / data.cooldown);
		maskAnim.SetTrigger (Animator.StringToHash ("cooldown"));
    }

    public void CompleteSkill()
    {
        isSelected = true;
        // A cast skill is cancelled on the hero, and the cooldown then starts using data.cooldown
        // seconds.
        if (hasClick) {
			CancelSkill();
		}
        UpdateComplete();
    }

    public void CancelSkill()
    {
        Close();
        if (hero != null)
            hero.CancelSkill();
    }

    public void SetCanSkill(bool canSkill)
    {
        gameObject.SetActive(canSkill);
    }

    public void UpdateLock()
    {
        Close();
        lockGo.SetActive(true);
        btn.interactable = false;
        StartCoroutine(IELockMove());
    }

    IEnumerator IELockMove()
    {
        yield return new WaitForEndOfFrame();
        // Checks again at the end of each frame. The first yield delays the first check by one
        // frame.
        while (hero.isStun || hero.isSilent)
        {
            yield return new WaitForEndOfFrame();
        }
        lockGo.SetActive(false);
        btn.interactable = true;
    }

	public void OnDestroy()
	{
		// OnSelected is static, so clearing it on destroy removes subscribers from every
		// button; only this button's own press handler is removed.
		OnSelected = null;
		hero = null;
		data = null;
		OnButtonPressed -= SkillButton_OnButtonPressed;
	}
}
