/*
 * Shows a circle whose scale comes from a range value. The instance flagged isPrimary follows
 * EventManager selection: it shows the attack range of a selected tower or hero and the range of a
 * hero skill that is waiting for a target, and it hides on deselect. Every instance reacts to
 * tower option buttons: the primary one hides on a rally press, while a non-primary one previews
 * an upgrade's attack range or the tower's rally range. Listeners for the end of a preview are
 * added when it starts and removed when a matching end event fires.
 */
using DG.Tweening;
using Unit;
using UnityEngine;

namespace Gameplay 
{
    public class range : MonoBehaviour {
        public SpriteRenderer myRenderer;
        public Color rallyColor;
        public Color rangeColor;

        private Transform myTransform;
        public bool isPrimary;
        /// <summary>
        /// When this is set, Update moves the circle onto this unit every frame, so the circle
        /// follows a moving hero.
        /// </summary>
        private BaseUnit tranformTarget;
        private void Awake() {
            myTransform = transform;
            if (isPrimary)
            {
                EventManager.SelectUnit += EventManager_SelectUnit;
                EventManager.DeselectUnit += EventManager_DeselectUnit;
                SkillButton.OnSelected += SkillButton_OnSelected;
            }
                TowerButton.OnPressed += HandleOnPressed;
        }

        private void SkillButton_OnSelected(Skill.BaseSkillHero skill)
        {
            if (skill.mySkill.range > 0f)
            {
                gameObject.SetActive(true);
                // Scale is the range divided by 3.3174 on both axes: a range of 6.6348 gives a
                // scale of 2.
                myTransform.localScale = new Vector3(skill.mySkill.range / 3.3174f, skill.mySkill.range / 3.3174f);
                myTransform.position = skill.transform.position;
                // Follows the casting hero until the target is chosen or the UI state changes.
                tranformTarget = skill.myHero;
                myRenderer.color = rallyColor;
                EventManager.TargetDone += EventManager_TargetDone;
                EventManager.UIStateChanged += EventManager_UIStateChanged;
            }
        }

        private void EventManager_DeselectUnit(BaseUnit unit)
        {
            gameObject.SetActive(false);
            tranformTarget = null;
        }
        private void EventManager_SelectUnit(BaseUnit unit)
        {
            // Only towers and heroes get a circle, and other units leave it as it was; heroes are
            // followed, while towers keep a fixed position.
            if (unit is BaseTower || unit is BaseHero) {
                gameObject.SetActive(true);
                 tranformTarget = null;
                myTransform.localScale = new Vector3(unit.attackRange / 3.3174f, unit.attackRange / 3.3174f);
                myTransform.position = unit.myTransform.position;
                myRenderer.color = rangeColor;
                if (unit is BaseHero) {
                    tranformTarget = unit;
                }
            }
        }

        private void EventManager_TargetDone(Vector3 position, bool isSuccess)
        {
             tranformTarget = null;
            // Both end listeners are removed, so one skill selection hides the circle only once.
            EventManager.TargetDone -= EventManager_TargetDone;
            EventManager.UIStateChanged -= EventManager_UIStateChanged;
            gameObject.SetActive(false);
        }

        private void EventManager_RallyDone(Vector3 position, bool isSuccess)
        {
            EventManager.RallyDone -= EventManager_RallyDone;
            EventManager.UIStateChanged -= EventManager_UIStateChanged;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Any UI state change ends a skill or rally preview.
        /// </summary>
        private void EventManager_UIStateChanged()
        {
             tranformTarget = null;
            EventManager.TargetDone -= EventManager_TargetDone;
            EventManager.RallyDone -= EventManager_RallyDone;
            EventManager.UIStateChanged -= EventManager_UIStateChanged;
            gameObject.SetActive(false);
        }

        void Update () {
            if (tranformTarget != null)
            {
                myTransform.position = tranformTarget.myTransform.position;
            }
        }

        private void HandleOnPressed(TowerButton t, TowerOption.ACTION a)
        {
            if (isPrimary)
            {
                if(a == TowerOption.ACTION.RALLY)
                {
                    gameObject.SetActive(false);
                }
            }
            else
            {
                gameObject.SetActive(true);
                myTransform.position = TowerOption.Instance.myTransform.position;
                switch(a)
                {
                    case TowerOption.ACTION.UPGRADE:
                        BaseTower b;
                        // Buttons with id 0 or 4 preview the first next-level tower and all others
                        // the second; the circle uses the upgraded tower's maxAttackRange.
                        if(t.id == 0 || t.id == 4)
                            b = TowerOption.Instance.tpc.myTower.nextLevelTower[0];
                        else
                            b = TowerOption.Instance.tpc.myTower.nextLevelTower[1];
                        myTransform.localScale = new Vector3(b.maxAttackRange / 3.3174f, b.maxAttackRange / 3.3174f);
                        myRenderer.color = rangeColor;
                        // Stays visible until TowerOption hides, and then HandleTowerOptionHide
                        // unsubscribes itself.
                        TowerOption.Instance.HideEvent += HandleTowerOptionHide;
                        break;
                    case TowerOption.ACTION.RALLY:
                        b = TowerOption.Instance.tpc.myTower;
                        myTransform.localScale = new Vector3(b.rallyRange / 3.3174f, b.rallyRange / 3.3174f);
                        myRenderer.color = rallyColor;
                        // The preview ends on RallyDone or on the next UI state change.
                        EventManager.RallyDone += EventManager_RallyDone;
                        EventManager.UIStateChanged += EventManager_UIStateChanged;
                        break;
                    default:
                        // Any other action hides the preview.
                        gameObject.SetActive(false);
                        break;
                }
            }
        }

        private void HandleTowerOptionHide()
        {
            gameObject.SetActive(false);
            TowerOption.Instance.HideEvent -= HandleTowerOptionHide;
        }

        private void OnDestroy()
        {
            if (isPrimary)
            {
                EventManager.SelectUnit -= EventManager_SelectUnit;
                EventManager.DeselectUnit -= EventManager_DeselectUnit;
                SkillButton.OnSelected -= SkillButton_OnSelected;
            }
            TowerButton.OnPressed -= HandleOnPressed;
            // Removing a handler that was never added does nothing for C# events, so these lines
            // run whether or not a preview was open.
            EventManager.TargetDone -= EventManager_TargetDone;
            EventManager.RallyDone -= EventManager_RallyDone;
            EventManager.UIStateChanged -= EventManager_UIStateChanged;
            if (TowerOption.Instance != null)
                TowerOption.Instance.HideEvent -= HandleTowerOptionHide;
        }
    }
}
