/*
 * Runs an edge-of-screen button that points at a wave's spawn position, `target`. Init picks the
 * screen edge: when y lies strictly between -7.68 and 7.68 it uses left or right by the sign of x,
 * otherwise top or bottom by the sign of y. It also sets the fixed coordinate and sliding range,
 * scaled from a 1280x720 layout. Update slides the button along that edge toward the target's
 * projection, clamped to the range, and turns `pointer` toward the target. The first press selects
 * through UIManager and raises WhenStartButtonPressed; a second press raises
 * WhenStartButtonConfirmed. That event is static, and every instance subscribes in Awake, so one
 * confirm hides all live buttons.
 */
using DG.Tweening;
using Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace Map
{
    public class StartWaveButton: MonoBehaviour, Gameplay.UIGameplay
	{
		public int id;
		public Transform myTransform;
		public Transform pointer;
        public Image nextWaveTimer;
		public Image myImage;
        public RectTransform myRectTransform;
        private Vector3 target;
        public bool isUsed;
        public LOCATION myLocation;
        public float fixPos;
        public Vector2 rangePos;
        private bool isSelected;

		public void Open() {
            EventManager.OnDeselectUnit(UIManager.Instance.currentUnit);
            isSelected = true;
            myImage.color = Color.red;
            WhenStartButtonPressed(this);
		}

		public void Close() {
            myImage.color = Color.white;
            // Unconfirmed is raised only when the button was selected, so hiding an unselected
            // button raises nothing.
            if (isSelected)
            {
                WhenStartButtonUnconfirmed(this);
            }
            isSelected = false;
		}

		public UIManager.UI_STATE GetUIType() {
            return UIManager.UI_STATE.SOFT;
		}

        public static event PressButton WhenStartButtonPressed;

        public static event PressButton WhenStartButtonConfirmed;

        public static event PressButton WhenStartButtonUnconfirmed;

		void Awake ()
        {           
			WhenStartButtonConfirmed += OnStartButtonConfirmed;
		}

		public void Init (Vector3 pos, int id)
		{
			target = pos;
            isUsed = true;
			this.id = id;
			float xRatio = Screen.width/1280f;
			float yRatio = Screen.height/720f;
			// Example: pos (5, 2) on a 1920x1080 screen goes RIGHT, with fixPos 1830 and rangePos
			// (252, 909.75).
			if (pos.y < 7.68f && pos.y > -7.68f) {
				if (pos.x > 0) {
					myLocation = LOCATION.RIGHT;
					fixPos = xRatio * 1220;
					rangePos = new Vector2 (168, 606.5f)*yRatio;
					// The other axis starts at 0, and Update moves it into range. A depth of 100
					// sets how far in front of the camera the button sits.
					myTransform.position = Camera.main.ScreenToWorldPoint (new Vector3 (fixPos, 0, 100));
				} else {
					myLocation = LOCATION.LEFT;
					fixPos = xRatio * 60;
					rangePos = new Vector2 (160, 585)*yRatio;
					myTransform.position = Camera.main.ScreenToWorldPoint (new Vector3 (fixPos, 0, 100));
				}
			} else {
				if (pos.y > 0) {
					myLocation = LOCATION.TOP;
					fixPos = yRatio * 660;
					rangePos = new Vector2 (295, 1099) * xRatio;
					myTransform.position = Camera.main.ScreenToWorldPoint (new Vector3 (0, fixPos, 100));
				} else {
					myLocation = LOCATION.BOTTOM;
					fixPos = yRatio * 59;
					rangePos = new Vector2 (342, 792) * xRatio;
					myTransform.position = Camera.main.ScreenToWorldPoint (new Vector3 (0, fixPos, 100));
				}
			}
		}

		public void Show (float duration)
		{
            nextWaveTimer.fillAmount  = 0;
            // Kills any running fill tween, so an earlier timer's OnComplete cannot hide the
            // button after a new Show.
            nextWaveTimer.DOKill();
            myImage.color = Color.white;
            // With a duration of zero or less, no timer runs and the button stays up until it is
            // pressed or hidden.
            if (duration > 0)
            {
                nextWaveTimer.DOFillAmount(1, duration).OnComplete(() => Hide());
            }
		}

		public void Hide ()
		{
            Close();
			gameObject.SetActive (false);
		}

		public void OnPressed ()
		{
            SoundManager.Instance.PlayUISound(SoundManager.UI_SOUND.CLICK);
            // The first press goes through UIManager and ends in Open. A press while selected
            // confirms straight away.
            if (!isSelected)
            {
                UIManager.Instance.TryOpenUI(this);
            }
            else
                WhenStartButtonConfirmed(this);
		}

        void OnStartButtonConfirmed (StartWaveButton btn)
        {
            // The btn argument is ignored, so every subscribed instance clears its selection,
            // hides itself and sets the camera to FREE.
            myTransform.DOKill();
            isSelected = false;
            gameObject.SetActive(false);
            CameraController.Instance.cameraState = CameraController.CAMERA_STATE.FREE;
        }

		void OnDestroy ()
		{
			WhenStartButtonConfirmed -= OnStartButtonConfirmed;
		}

        void Update()
        {
            if (myLocation == LOCATION.BOTTOM || myLocation == LOCATION.TOP)
            {
                if (Camera.main != null)
                {
                    Vector3 pos = Camera.main.WorldToScreenPoint(myTransform.position);
                    // Top and bottom buttons follow only the target's screen x. For example, a
                    // target at x 1200 on a 1280-wide screen is clamped to 1099.
                    pos.x = Mathf.Clamp(Camera.main.WorldToScreenPoint(target).x, rangePos.x, rangePos.y);
                    myTransform.position = Camera.main.ScreenToWorldPoint(pos);
                }
			} else {
                if (Camera.main != null)
                {
                    Vector3 pos = Camera.main.WorldToScreenPoint(myTransform.position);
                    pos.y = Mathf.Clamp(Camera.main.WorldToScreenPoint(target).y, rangePos.x, rangePos.y);
                    myTransform.position = Camera.main.ScreenToWorldPoint(pos);
                }
            }

            // Gives the pointer's angle in degrees from the button to the target, ignoring z. A
            // target straight up gives 90, and one to the right gives 0.
            Vector2 dir = target - myTransform.position;
            float angel = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            pointer.rotation = Quaternion.Euler(0, 0, angel);
        }

        public enum LOCATION {
            TOP,BOTTOM,LEFT,RIGHT
        }

        public delegate void PressButton(StartWaveButton btn);
	}
}
