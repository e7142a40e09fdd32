/*
 * Notification popup that shows string data and blanks the label otherwise; unlike
 * NotifyPopupScene, it neither resizes nor closes itself.
 */
namespace UI
{
    using UnityEngine;
    using UnityEngine.UI;

    public class NotifyRequirePopupScene : SSController
    {
        public Text lbText;

        public NotifyRequirePopupScene() { }

        public override void OnSet(object data)
        {
            base.OnSet(data);
            lbText.gameObject.SetActive(true);
            lbText.text = string.Empty;

            if (data is string)
            {
                lbText.text = data as string;
            }
        }
    }
}
