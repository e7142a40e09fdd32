/*
 * Shows a selection marker over the selected unit, styled by unit kind, sized by the unit's size
 * value and moved onto it every frame while shown. Handlers are hooked to the static select and
 * deselect events in Start and unhooked in OnDestroy.
 */
using UnityEngine;
using Unit;

public class SelectUnitEffect : BaseEffect {
	
	BaseUnit target;

	public Color enemyColor;
	public Color allyColor;
	public Sprite normalSprite;
	public Sprite heroSprite;
	public Vector2[] unitSize;
	void Start()
	{
		EventManager.SelectUnit += HandleOnSelectUnit;
		EventManager.DeselectUnit += HandleOnDeselectUnit;
	}

	void Update()
	{
		if(target)
		{
			myTransform.position = target.myTransform.position;
		}
	}

	void HandleOnSelectUnit (Unit.BaseUnit unit)
	{
		{
			// Towers are ignored, leaving the marker as it was.
			if(unit is BaseTower)
				return;
			myRenderer.sprite = normalSprite;

			if(unit is BaseTower)
				return ;
			else if(unit is BaseEnemy)
			{
				myRenderer.color = enemyColor;
			}
			else if(unit is BaseHero)
			{
				myRenderer.sprite = heroSprite;
				myRenderer.color = ((BaseHero)unit).selectedColor;
			}
			else
			{
				myRenderer.color = allyColor;
			}
			// Needs one unitSize entry per mySize value.
			myRenderer.size = unitSize[(int)unit.mySize];
			target = unit;
			myTransform.position = target.myTransform.position;
			Show();
		}
	}

	void HandleOnDeselectUnit (BaseUnit unit)
	{
		// Hide also clears target, so Update stops following.
		Hide ();
	}

	public override void Init ()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		target = null;
		gameObject.SetActive (false);
	}

	void Show()
	{
		gameObject.SetActive (true);
	}

	void OnDestroy()
	{
		EventManager.SelectUnit -= HandleOnSelectUnit;
		EventManager.DeselectUnit -= HandleOnDeselectUnit;
	}
}
