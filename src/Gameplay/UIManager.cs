/*
 * Drives the gameplay HUD: it refreshes the gold, health and wave labels when GameData raises its
 * change events, fills a stats panel for the unit picked through EventManager.SelectUnit, and
 * handles camera taps according to myUIState. A tap closes the open popup, deselects the unit, or
 * checks a rally or target point with 2D raycasts and raises RallyDone or TargetDone, and then the
 * state returns to FREE. Every assignment to myUIState raises EventManager.OnUIStateChanged.
 * TryOpenUI and CloseCurrentUI keep at most one popup in currentUI, and isLock briefly refuses new
 * popups right after a rally or target tap.
 */
using System.Collections.Generic;
using Unit;
using Data;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DAMAGE_TYPE = Unit.BaseUnit.DAMAGE_TYPE;
using ATTACK_TYPE = Unit.BaseUnit.ATTACK_TYPE;

namespace Gameplay
{
    public class UIManager : SingletonMonoBehaviour<UIManager>
    {
        public GraphicRaycaster mainGraphicRaycaster;
        /// <summary>
        /// Layer mask a tap must hit for a rally or target point to count as being on the map.
        /// </summary>
        public LayerMask terrain;
        /// <summary>
        /// Layer mask of the rally area; a rally tap needs a hit on both this mask and terrain.
        /// </summary>
        public LayerMask rallyRange;

        /// <summary>
        /// Effect ids handed to EffectSpawner.GetEffect: flagID marks a successful rally, validID a
        /// successful target and invalidID any failed one.
        /// </summary>
        public int flagID;
        public int validID;
        public int invalidID;

        public Text textWaveStatus;
        public Text textHealthStatus;
        public Text textGold;

        public GameObject unitInfo;
        public Image unitIcon;
        public Text unitName;
        public Text unitTag;

        public GameObject health;
        public GameObject damage;
        public GameObject magicDamage;
        public GameObject attackSpeed;
        public GameObject range;
        public GameObject armor;
        public GameObject magicArmor;
        public GameObject moveSpeed;

        public Text healthText;
        public Text damageText;
        public Text magicDamageText;
        public Text attackSpeedText;
        public Text rangeText;
        public Text armorText;
        public Text magicArmorText;
        public Text moveSpeedText;

        public Image ImgSpeedUp;
        public WaveInfoManager waveInfo;
        public List<Sprite> ListSpriteSpeedUp;
        private int totalWave;
        private int totalHealth;

        /// <summary>
        /// Localized speed and range labels, looked up once in Awake and reused by
        /// HandleSelectUnit.
        /// </summary>
        protected string m_fast;
		protected string m_medium;
		protected string m_slow;
		protected string m_short;
		protected string m_long;
		protected string m_melee;

        [SerializeField]
        private UI_STATE _myUIState;
        /// <summary>
        /// The setter raises OnUIStateChanged on every assignment, even when the value is
        /// unchanged, so listeners such as the range indicators react to each write.
        /// </summary>
        public UI_STATE myUIState {
            get {
                return _myUIState;
            }
            set {
                _myUIState = value;
                EventManager.OnUIStateChanged();
            }
        }

        public Unit.BaseUnit currentUnit;
        /// <summary>
        /// In OnTap, SOFT and NORMAL close currentUI, SELECT deselects the unit, and RALLY and
        /// TARGET resolve a map point; FREE and HARD fall to the default case, so for them a tap
        /// only resets the state to FREE.
        /// </summary>
        public enum UI_STATE
        {
            FREE,
            SOFT,
            NORMAL,
            HARD,
            RALLY,
            SELECT,
            TARGET
        }

        /// <summary>
        /// Set for 0.05 s after a rally or target tap; while it is true, TryOpenUI returns false
        /// and opens nothing.
        /// </summary>
        public bool isLock;

        /// <summary>
        /// Every subscription made here is removed again in OnDestroy.
        /// </summary>
        private void Awake()
        {
            GameData.OnGoldChange += HandleOnGoldChange;
            GameData.OnHealthChange += HandleOnHealthChange;
            GameData.OnWaveChange += HandleOnWaveChange;
            TowerButton.OnNotEnoughGold += HandleOnNotEnoughGold;

            EventManager.SelectUnit += HandleSelectUnit;
            EventManager.DeselectUnit += HandleDeselectUnit;

            m_fast = GlobalFunction.GetText("gameplay/fast");
			m_medium = GlobalFunction.GetText("gameplay/medium");
			m_slow = GlobalFunction.GetText("gameplay/slow");
			m_short = GlobalFunction.GetText("gameplay/short");
			m_long = GlobalFunction.GetText("gameplay/long");
			m_melee = GlobalFunction.GetText("gameplay/melee");
        }

        /// <summary>
        /// The camera events need CameraController.Instance, so they are wired in Start; playType
        /// is copied here, so a wave change handled before Start reads the serialized value.
        /// </summary>
        private void Start()
        {
            CameraController.Instance.OnCameraMove += CameraController_Instance_OnCameraMove;
            CameraController.Instance.OnCameraZoom += CameraController_Instance_OnCameraZoom;
            CameraController.Instance.OnTap += CameraController_Instance_OnTap;
            EventManager.RallyDone += EventManager_RallyDone;
            EventManager.TargetDone += EventManager_TargetDone;
            playType = GameData.Instance.playType;
        }

        /// <summary>
        /// Marks the tapped point with the valid effect on success and the invalid effect
        /// otherwise.
        /// </summary>
        private void EventManager_TargetDone(Vector3 position, bool isSuccess)
        {
            if (isSuccess)
            {
                SetEffectOnMap(position, validID);
            }
            else
            {
                SetEffectOnMap(position, invalidID);
            }
        }

        /// <summary>
        /// Marks the tapped point with the flag effect on success and the invalid effect otherwise.
        /// </summary>
        private void EventManager_RallyDone(Vector3 position, bool isSuccess)
        {
            if (isSuccess)
            {
                SetEffectOnMap(position, flagID);
            }
            else
            {
                SetEffectOnMap(position, invalidID);
            }
        }

        private void CameraController_Instance_OnTap(Vector3 position)
        {
            // The tap arrives in screen coordinates and is converted to world space for the
            // raycasts and the markers.
            Vector3 pos = Camera.main.ScreenToWorldPoint(position);
            switch(myUIState) {
                case UI_STATE.SOFT:
                case UI_STATE.NORMAL:
                    if(currentUI != null) {
                        currentUI.Close();
                    }
                    break;
                case UI_STATE.SELECT:
                        EventManager.OnDeselectUnit(currentUnit);
                    break;
                case UI_STATE.RALLY:
                    // A zero direction makes both casts test only the tap point itself, so the
                    // distance limits do not matter; a rally succeeds only when the point lies on
                    // terrain and inside the rally range.
                    RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.zero, Mathf.Infinity, terrain.value);
                    RaycastHit2D hit2 = Physics2D.Raycast(pos, Vector2.zero, 100f, rallyRange.value);
                    if(hit.collider != null && hit2.collider != null) {
                        EventManager.OnRallyDone(pos, true);
                    }
                    else {
                        EventManager.OnRallyDone(pos, false);
                    }
                    isLock = true;
                    // Invoke calls Unlock by its name after 0.05 s, so renaming Unlock would
                    // silently stop the unlock.
                    Invoke("Unlock", 0.05f);
                    break;
                case UI_STATE.TARGET:
                    // A target needs only a terrain hit, with no rally-range check.
                    hit = Physics2D.Raycast(pos, Vector2.zero, Mathf.Infinity, terrain.value);
                    if(hit.collider != null) {
                        EventManager.OnTargetDone(pos, true);
                    }
                    else {
                        EventManager.OnTargetDone(pos, false);
                    }
                    isLock = true;
                    Invoke("Unlock", 0.05f);
                    break;
                default:
                break;
            }
            // This runs for every state, FREE included, so each tap raises OnUIStateChanged; after
            // a rally or target tap, listeners get RallyDone or TargetDone first and the state
            // change second.
            myUIState = UI_STATE.FREE;
        }

        private void CameraController_Instance_OnCameraZoom()
        {
            // Only SOFT popups close on zoom or pan; NORMAL ones stay open until a tap.
            if(myUIState == UI_STATE.SOFT) {
                currentUI.Close();
            }
        }

        private void CameraController_Instance_OnCameraMove()
        {
            if(myUIState == UI_STATE.SOFT) {
                currentUI.Close();
            }
        }

        private void OnDestroy() {
            GameData.OnGoldChange -= HandleOnGoldChange;
            GameData.OnHealthChange -= HandleOnHealthChange;
            GameData.OnWaveChange -= HandleOnWaveChange;
            TowerButton.OnNotEnoughGold -= HandleOnNotEnoughGold;

            EventManager.SelectUnit -= HandleSelectUnit;
            EventManager.DeselectUnit -= HandleDeselectUnit;
            EventManager.RallyDone -= EventManager_RallyDone;
            EventManager.TargetDone -= EventManager_TargetDone;
        }

        private void HandleDeselectUnit(Unit.BaseUnit unit)
        {
            // Works on currentUnit rather than the argument. The unit's handlers are removed
            // before the field is cleared, so a deselected or dead unit stops updating the panel;
            // the panel is hidden even when nothing was selected.
            if(currentUnit) {
				currentUnit.OnGetKilled -= HandleOnGetKilled;
				currentUnit.OnTakeDamage -= HandleOnTakeDamage;
				currentUnit.OnDealDamage -= HandleOnDealDamage;
                currentUnit = null;
            }
            unitInfo.SetActive(false);
        }

        public void UpdateUISpeedUp(int speed)
        {
            // Speed 1 shows the first sprite, while 2 and any other value show the second, so
            // ListSpriteSpeedUp needs at least two entries.
            if (speed == 1)
            {
                ImgSpeedUp.sprite = ListSpriteSpeedUp[0];
            }
            else if (speed == 2)
            {
                ImgSpeedUp.sprite = ListSpriteSpeedUp[1];
            }
            else
            {
                ImgSpeedUp.sprite = ListSpriteSpeedUp[1];
            }
        }

        private void HandleSelectUnit(Unit.BaseUnit unit)
        {
            // The unit's damage and death events are bound first so the panel stays live. The stat
            // rows then depend on the unit kind: ordinary units show their own health, armor,
            // resistance and move speed, barracks show their soldier's values, and other towers
            // hide those four rows.
            currentUnit = unit;
            currentUnit.OnGetKilled += HandleOnGetKilled;
            currentUnit.OnTakeDamage += HandleOnTakeDamage;
            currentUnit.OnDealDamage += HandleOnDealDamage;
            unitInfo.SetActive(true);
            unitIcon.sprite = unit.myAvatar;
            unitName.text = unit.myName;
            unitTag.text = string.Empty;
            // Tags are joined with line breaks and no trailing one: tags A and B give "A\nB", and
            // no tags leave the label empty.
            for(int i=0 ; i<unit.myTag.Length; i++) {
                unitTag.text += unit.myTag[i];
                if(i<unit.myTag.Length-1) {
                    unitTag.text += "\n";
                }
            }

            if(!(unit is BaseTower)) {
                health.SetActive(true);
                // Values are cast to int, which truncates: health 45.7 of 100 shows "45/100".
                healthText.text = string.Empty + (int) unit.health + "/" + (int) unit.maxHealth;
                armor.SetActive(true);
                armorText.text = ((int) unit.armor).ToString();
                magicArmor.SetActive(true);
                magicArmorText.text = string.Empty + (int) unit.resistance;
                moveSpeed.SetActive(true);
                // A move speed of 3 or more reads fast, 1.5 up to 3 reads medium and below 1.5
                // reads slow; 2 gives medium.
                if (unit.maxMoveSpeed >= 3)
                    moveSpeedText.text = m_fast;
                else if (unit.maxMoveSpeed >= 1.5f)
                    moveSpeedText.text = m_medium;
                    else moveSpeedText.text = m_slow;
            }
            else if (unit is BarrackTower) 
            {
                health.SetActive(true);
                // Barracks show their soldier's max stats rather than current values.
                healthText.text = string.Empty + (int)((BarrackTower)unit).mySoldier.maxHealth;
                armor.SetActive(true);
                armorText.text = string.Empty + (int)((BarrackTower)unit).mySoldier.maxArmor;
                magicArmor.SetActive(true);
                magicArmorText.text = string.Empty + (int)((BarrackTower)unit).mySoldier.maxResistance;
                moveSpeed.SetActive(true);
                if (((BarrackTower)unit).mySoldier.maxMoveSpeed >= 3f)
                {
                    moveSpeedText.text = m_fast;
                }
                else
                {
                    if (((BarrackTower)unit).mySoldier.maxMoveSpeed >= 1.5f)
                    {
                        moveSpeedText.text = m_medium;
                    }
                    else
                    {
                        moveSpeedText.text = m_slow;
                    }
                }
            }
            else {
                health.SetActive(false);
                armor.SetActive(false);
                magicArmor.SetActive(false);
                moveSpeed.SetActive(false);
            }
            // The damage, magic damage, attack speed and range rows are shown for every unit kind.
            damage.SetActive(true);
            damageText.text = string.Empty + (int) unit.minDamage + " - " + (int) unit.maxDamage;
            magicDamage.SetActive(true);
            // The magic damage row shows the unit's ranged damage span.
            magicDamageText.text = string.Empty + (int) unit.minRangedDamage + " - " + (int) unit.maxRangedDamage;
            attackSpeed.SetActive(true);
            // A larger attackSpeed value is labelled slower: 0.8 reads fast, 1.5 reads medium, and
            // 2 or more reads slow.
            if (unit.attackSpeed >= 2f)
                attackSpeedText.text = m_slow;
            else if (unit.attackSpeed >= 1f)
                attackSpeedText.text = m_medium;
            else attackSpeedText.text = m_fast;
            range.SetActive(true);
            // A range of 3.5 or more is long, 2.8 to 3.5 is medium, 0.5 to 2.8 is short and below
            // 0.5 is melee; 3.0 gives medium.
            if (unit.attackRange >= 3.5f)
                rangeText.text = m_long;
            else if (unit.attackRange >= 2.8f)
                rangeText.text = m_medium;
            else if (unit.attackRange >= 0.5)
                rangeText.text = m_short;
            else rangeText.text = m_melee;
        }

        /// <summary>
        /// Refreshes the live stat labels whenever the selected unit takes a hit; it is bound only
        /// to the unit currently selected.
        /// </summary>
        private void HandleOnTakeDamage(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            if(currentUnit) {
				healthText.text = (int) currentUnit.health + "/" + (int) currentUnit.maxHealth;
				armorText.text = ((int) currentUnit.armor).ToString();
				magicArmorText.text = ((int) currentUnit.resistance).ToString();
				damageText.text = string.Empty + (int) currentUnit.minDamage + " - " + (int) currentUnit.maxDamage;
			}
        }

        /// <summary>
        /// Gives the same refresh when the selected unit deals damage.
        /// </summary>
        private void HandleOnDealDamage(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            if(currentUnit) {
				healthText.text = (int) currentUnit.health + "/" + (int) currentUnit.maxHealth;
				armorText.text = ((int) currentUnit.armor).ToString();
				magicArmorText.text = ((int) currentUnit.resistance).ToString();
				damageText.text = string.Empty + (int) currentUnit.minDamage + " - " + (int) currentUnit.maxDamage;
			}
        }

        /// <summary>
        /// Deselects the dead unit through EventManager, which reaches HandleDeselectUnit and
        /// unbinds these handlers.
        /// </summary>
        private void HandleOnGetKilled(float damage, DAMAGE_TYPE damageType, ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
        {
            EventManager.OnDeselectUnit(target);
        }

        private void HandleOnHealthChange()
        {
            textHealthStatus.text = string.Empty + (int) GameData.Instance.CurrentHealth;
        }

        private void HandleOnGoldChange()
        {
            textGold.text = string.Empty + GameData.Instance.Gold;
        }

        private void HandleOnWaveChange()
        {
            // Campaign shows current/total and endless shows only the current number. Wave 0 is
            // shown as 1, so a 10-wave campaign reads "1/10" before the first wave; other play
            // types leave the label unchanged.
            if (playType == PlayType.Campaign)
            {
                if (GameData.Instance.CurrentWave == 0)
                    textWaveStatus.text = string.Empty + 1 + "/" + GameData.Instance.TotalWave;
                else
                    textWaveStatus.text = string.Empty + GameData.Instance.CurrentWave + "/" + GameData.Instance.TotalWave;
            }
            else if (playType == PlayType.Endless)
            {
                if (GameData.Instance.CurrentWave == 0)
                    textWaveStatus.text = string.Empty + 1;
                else
                     textWaveStatus.text = string.Empty + GameData.Instance.CurrentWave;
            }
        }
        public PlayType playType;
        private void HandleOnNotEnoughGold(TowerButton t, TowerOption.ACTION a)
        {
        }
        public void SetHideBtnSpeedUp(bool isEnable)
        {
            ImgSpeedUp.gameObject.SetActive(isEnable);
        }
        /// <summary>
        /// Places the wave panel near a screen point. The width splits at 10% and 90%: near either
        /// edge the panel is pinned at 8% or 92% of the width, with its height clamped between 10%
        /// and 90% and a matching pivot. In the middle it sits a tenth of the screen height above a
        /// point in the lower half, or below one in the upper half. On 1920x1080, a point at (1800,
        /// 50) gives pivot (1,0) at screen (1766.4, 108).
        /// </summary>
        public void ShowWaveInfo(Vector3 position)
        {
            Vector2 pivot;
            Vector3 pos;
            if (position.x > Screen.width * 0.9f) {
                if (position.y < Screen.height * 0.1f) {
                    pivot = new Vector2(1,0);
                    pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.92f, Screen.height * 0.1f, 0));
                }
                else if (position.y < Screen.height * 0.9f) {
                    pivot = new Vector2(1, 0.5f);
                    pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.92f, position.y, 0));
                }
                else {
                    pivot = new Vector2(1,1);
                    pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.92f, Screen.height * 0.9f, 0));
                }
            }
            else if (position.x > Screen.width * 0.1f) {
                if (position.y < Screen.height / 2) {
                    pivot = new Vector2(0.5f,0);
                    // Screen.height/10 is integer division, so a height of 1080 gives 108.
                    pos = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y + Screen.height/10, 0));
                }
                else {
                    pivot = new Vector2(0.5f,1);
                    pos = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y - Screen.height/10, 0));
                }
            }
            else {
                if (position.y < Screen.height * 0.1f) {
                    pivot = new Vector2(0,0);
                    pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.08f, Screen.height * 0.1f, 0));
                }
                else if (position.y < Screen.height * 0.9f) {
                    pivot = new Vector2(0, 0.5f);
                    pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.08f, position.y, 0));
                }
                else {
                    pivot = new Vector2(0,1);
                    pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.08f, Screen.height * 0.9f, 0));
                }
            }
            waveInfo.myTransform.pivot = pivot;
            // z is fixed at 100 after the conversion, replacing the depth that ScreenToWorldPoint
            // produced.
            pos.z = 100;
            waveInfo.myTransform.position = pos;
            // The panel is activated before ShowWaveInfo so that its rows, hidden by
            // WaveInfoManager.OnDisable, can be refilled.
            waveInfo.gameObject.SetActive(true);
            waveInfo.ShowWaveInfo();
        }

        public void HideWaveInfo()
        {
            // Deactivating the panel triggers WaveInfoManager.OnDisable, which hides every row.
            waveInfo.gameObject.SetActive(false);
        }
        #region UI
        public UIGameplay currentUI;
        public List<HeroButton> listBtnHero = new List<HeroButton>();

        private void Unlock() {
            isLock = false;
        }

        private void SetEffectOnMap(Vector3 pos, int id)
        {
            // Depth follows the vertical position: a point at y = -3 gets z = -0.3.
            pos.z = pos.y / 10;
            BaseEffect effect = EffectSpawner.Instance.GetEffect(id);
            effect.myTransform.position = pos;
            effect.Init();
        }

        /// <summary>
        /// Refuses while isLock is set. The old popup is closed without resetting the state,
        /// because the new popup's GetUIType replaces it at once, so each open raises only one
        /// UIStateChanged.
        /// </summary>
        public bool TryOpenUI(UIGameplay ui) {
            if(isLock) {
                return false;
            }

            CloseCurrentUI(false);
            currentUI = ui;
            myUIState = ui.GetUIType();
            currentUI.Open();
            return true;
        }

        /// <summary>
        /// When closeSpawner is true, the state also returns to FREE and UIStateChanged is raised;
        /// when false, the state is left for the caller to set. currentUI is cleared either way.
        /// </summary>
        public void CloseCurrentUI(bool closeSpawner) {
            if(currentUI != null) {
                currentUI.Close();
            }
            if(closeSpawner) {
                myUIState = UI_STATE.FREE;
            }
            currentUI = null;
        }
        #endregion
    }
}
