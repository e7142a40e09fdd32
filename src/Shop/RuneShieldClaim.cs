/*
 * Dimming overlay shown while a rune chest opens. It appears unclickable, becomes clickable with
 * its text once the animation finishes, and on click fades out and calls OnClick.
 */
namespace Shop
{
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;

    public class RuneShieldClaim : MonoBehaviour
    {
        public Image bg;
        public Text text;
        public Button btn;
        public System.Action OnClick;

        /// <summary>
        /// Hides instantly, with zero alpha and a disabled button.
        /// </summary>
        public void Init()
        {
            gameObject.SetActive(false);
            Color color = bg.color;
            color.a = 0;
            bg.color = color;
            text.gameObject.SetActive(false);
            btn.interactable = false;
        }

        public void Show()
        {
            SSSceneManager.Instance.ShowLoading(0, 0, false, null, .5f);
            Color color = bg.color;
            color.a = 0;
            text.gameObject.SetActive(false);
            btn.interactable = false;
            gameObject.SetActive(true);
            color.a = .8f;
            // Tweens the background to 80% alpha over .3 seconds; the button stays disabled until
            // SetCanClick.
            bg.DOColor(color, .3f);
        }

        public void Hide()
        {
            text.gameObject.SetActive(false);
            // The object is deactivated only after the .2 second fade ends.
            bg.DOFade(0, .2f).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }

        public void SetCanClick()
        {
            btn.interactable = true;
            text.gameObject.SetActive(true);
            // Hides the loading overlay that Show opened.
            SSSceneManager.Instance.HideLoading();
        }

        public void OnClickBtn()
        {
            Hide();
            if (OnClick != null)
            {
                OnClick();
            }
        }
    }
}
