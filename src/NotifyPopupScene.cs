/*
 * Short-lived notification popup: it shows string data, widens its background to fit the text and
 * closes itself after two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

//popup hien thi thong bao
public class NotifyPopupScene : SSController
{
    public Text lbText;
    public Image imgBg;

    public NotifyPopupScene() { }

    public override void OnSet(object data)
    {
        base.OnSet(data);
        lbText.gameObject.SetActive(true);
        lbText.text = string.Empty;

        if (data is string)
        {
            lbText.text = data as string;
            // Width is the text's preferred width plus 20 but never under 500, so 600 gives 620
            // and 300 gives 500; height stays 100.
            imgBg.rectTransform.sizeDelta = new Vector2(Mathf.Max(500, lbText.preferredWidth + 20), 100);
        }

        Invoke("Hide", 2);
    }

    public void Hide()
    {
        // Cancelling first means a manual Hide does not leave the timed call pending.
        CancelInvoke("Hide");
        SSSceneManager.Instance.Close(false);
    }
}
