/*
 * Context popup shown over a TowerPointController. CallOptionAtPoint hides every button, then
 * enables a subset based on the point's tower: four build buttons for an empty point, otherwise
 * rally, sell, and upgrade or skill buttons. Button presses preview a build or start rally
 * placement. Confirmations build, upgrade, sell or raise a skill, and each path ends by closing
 * the UI through UIManager. Close deselects the tower and raises HideEvent.
 */
using UnityEngine;

public class TowerOption : MonoBehaviour, Gameplay.UIGameplay {
    
	public enum ACTION {BUILD, UPGRADE, SELL, RALLY, SKILL}
	
	public static TowerOption Instance;
	
	public TowerPointController tpc;

	public TowerButton[] myButton;
    [HideInInspector]
    public Transform myTransform;
    public RectTransform myRectTransform;
    public Animator myAnim;
    public float timeBuild;
	
	public delegate void PopupHide();
	public PopupHide HideEvent;

	//IMPLEMENT UI
    public void Open() 
    {
		
		CallOptionAtPoint(tpc);
    }

    public void Close() {
		
		if(tpc && tpc.myTower) {
			EventManager.OnDeselectUnit(tpc.myTower);
			// A tower whose canAttack is false is pushed back to the spawner and detached from the
			// point.
			if(!tpc.myTower.canAttack) {
				SingletonMonoBehaviour<Unit.TowerSpawner>.Instance.PushTower(tpc.myTower);
				tpc.myTower = null;
			}
		}
		if(HideEvent != null) {
			HideEvent();
		}
		
		gameObject.SetActive(false);
	}
	
	public Gameplay.UIManager.UI_STATE GetUIType() {
		return Gameplay.UIManager.UI_STATE.SOFT;
	}

	void Awake() {
        Instance = this;
        myTransform = transform;
        TowerButton.OnPressed += HandleOnPressed;
        TowerButton.OnConfirmed += HandleOnConfirmed;
    }

    void HandleOnPressed(TowerButton t, TowerOption.ACTION a)
    {
		switch(a) {			
			case ACTION.BUILD:
				// Pressing another build button replaces the earlier tower: the old one returns to
				// the spawner before the new one is fetched from basicTower[t.id].
				if(tpc.myTower != null)
                	SingletonMonoBehaviour<Unit.TowerSpawner>.Instance.PushTower(tpc.myTower);
                Unit.BaseTower bt = SingletonMonoBehaviour<Unit.TowerSpawner>.Instance.GetTower(SingletonMonoBehaviour<GameController>.Instance.basicTower[t.id].id,
                    SingletonMonoBehaviour<GameController>.Instance.basicTower[t.id].level,
                    SingletonMonoBehaviour<GameController>.Instance.basicTower[t.id].branch);

				bt.myTransform.position = tpc.myTransform.position;
				tpc.myTower = bt;
				
				EventManager.OnSelectUnit(bt);
				break;
				
			case ACTION.RALLY:
                    Gameplay.UIManager.Instance.myUIState = Gameplay.UIManager.UI_STATE.RALLY;
					// The rally button is only enabled for HasUnitTower towers, which makes this
					// cast hold. The popup closes but leaves the spawner open.
					EventManager.RallyDone += ((Unit.HasUnitTower)tpc.myTower).HandleOnRallyDone;
					EventManager.UIStateChanged += ((Unit.HasUnitTower)tpc.myTower).HandleOnRallyCancel;
                    Gameplay.UIManager.Instance.CloseCurrentUI(closeSpawner: false);
				break;
				
			case ACTION.UPGRADE:
				
				break;
		}
	}

    void HandleOnConfirmed(TowerButton t, TowerOption.ACTION a)
    {
        switch(a) {
            case ACTION.BUILD:

			// The point's sprite is hidden while a tower stands on it; selling turns it back on.
			tpc.myRenderer.enabled = false;
			if(tpc.myTower != null)
                SingletonMonoBehaviour<Unit.TowerSpawner>.Instance.PushTower(tpc.myTower);
			
			Unit.BaseTower bt = SingletonMonoBehaviour<Unit.TowerSpawner>.Instance.GetTower(SingletonMonoBehaviour<GameController>.Instance.basicTower[t.id].id,
				SingletonMonoBehaviour<GameController>.Instance.basicTower[t.id].level,
				SingletonMonoBehaviour<GameController>.Instance.basicTower[t.id].branch);
			bt.myTransform.position = tpc.myTransform.position;
			// Unlike the press preview, the confirmed build calls InitTower with this point.
			bt.InitTower(tpc);
			tpc.myTower = bt;

			EventManager.OnNewTowerBuilt(bt);
			Gameplay.UIManager.Instance.CloseCurrentUI(closeSpawner: true);
			break;
			case ACTION.UPGRADE:
				// Buttons 0 and 4 upgrade along branch 0, and other buttons along branch 1. This
				// matches CallOptionAtPoint, where buttons 4 and 0 carry nextLevelTower[0].
				if(t.id == 0 || t.id == 4) {
					tpc.myTower.OnUpgrade(0);
					EventManager.OnNewTowerBuilt(tpc.myTower);
				}
				else {
					tpc.myTower.OnUpgrade(1);
					EventManager.OnNewTowerBuilt(tpc.myTower);
				}



			Gameplay.UIManager.Instance.CloseCurrentUI(closeSpawner: true);
			break;

			case ACTION.SELL:
				tpc.myTower.OnSell();
				
				// Both events get the tower before the point's reference to it is cleared.
				EventManager.OnTowerSold(tpc.myTower);
				EventManager.OnDeselectUnit(tpc.myTower);
				tpc.myTower = null;

				tpc.myRenderer.enabled = true;

			Gameplay.UIManager.Instance.CloseCurrentUI(closeSpawner: true);
				break;
			case ACTION.SKILL:
				tpc.myTower.OnUpgradeSkill(t.id);
                // The level is read after OnUpgradeSkill, so the event reports the level the skill
                // now has.
                EventManager.OnUpgradeSkill(tpc.myTower.mySkills[t.id].skill, tpc.myTower.mySkills[t.id].level);
                Gameplay.UIManager.Instance.CloseCurrentUI(closeSpawner: true);
				break;
		}
    }

	public void Init() {
		for(int i = 0; i < myButton.Length; i++)
			myButton[i].gameObject.SetActive(false);
	}
	
	public void CallOptionAtPoint(TowerPointController point) {
		
		Init();
		
		tpc = point;
		myTransform.position = point.myTransform.position;
		if(point.myTower == null) {
			// The handlers look up basicTower[t.id], so this relies on button i having id i and on
			// basicTower holding at least four entries.
			for(int i = 0; i < 4; i++) {
				myButton[i].gameObject.SetActive(true);
                myButton[i].Init(SingletonMonoBehaviour<GameController>.Instance.basicTower[i], ACTION.BUILD);
			}
		}
		else {
			if(point.myTower is Unit.HasUnitTower) {
				myButton[3].gameObject.SetActive(true);
				myButton[3].Init(point.myTower, ACTION.RALLY);
			}

			EventManager.OnSelectUnit(point.myTower );

			// Zero next levels gives skill buttons 0 and 1. One gives a single upgrade on button
			// 4, and two give branch upgrades on buttons 0 and 1. Sell goes on button 5 unless the
			// tower is unsellable.
			switch(point.myTower.nextLevelTower.Length) {
				case 0:
					if(!point.myTower.unsellable) {
						myButton[5].gameObject.SetActive(true);
						myButton[5].Init(point.myTower, ACTION.SELL);
					}
				
					myButton[0].gameObject.SetActive(true);
					myButton[0].Init(point.myTower ,ACTION.SKILL);
					
					myButton[1].gameObject.SetActive(true);
					myButton[1].Init(point.myTower ,ACTION.SKILL);
				break;
			
				case 1:
					if(!point.myTower.unsellable) {
						myButton[5].gameObject.SetActive(true);
						myButton[5].Init(point.myTower, ACTION.SELL);
					}
				
					myButton[4].gameObject.SetActive(true);				
					myButton[4].Init(point.myTower.nextLevelTower[0], ACTION.UPGRADE);
				break;
			
				case 2:
					if(!point.myTower.unsellable) {
						myButton[5].gameObject.SetActive(true);
						myButton[5].Init(point.myTower, ACTION.SELL);
					}
				
					myButton[0].gameObject.SetActive(true);
					myButton[0].Init(point.myTower.nextLevelTower[0], ACTION.UPGRADE);
					
					myButton[1].gameObject.SetActive(true);
					myButton[1].Init(point.myTower.nextLevelTower[1], ACTION.UPGRADE);
				break;
			}
		}

		gameObject.SetActive(true);
		myAnim.SetTrigger(ConstantAnim.IDLE);
	}
	
	void OnDestroy() {
        TowerButton.OnPressed -= HandleOnPressed;
        TowerButton.OnConfirmed -= HandleOnConfirmed;
    }
}
