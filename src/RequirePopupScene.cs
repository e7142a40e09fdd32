/*
 * Yes/no confirmation popup: RequirePopupData supplies the text and a callback, the buttons record
 * the answer, and the callback receives it when the scene is disabled.
 */
using UnityEngine;
using UnityEngine.UI;


//popup can nguoi dung dong y
public class RequirePopupData
{
    public string details;
    public string title;
    public System.Action<bool> callback;
}

public class RequirePopupScene : SSController
{
    public Text lbBtnExit;
    public Text lbBtnOk;
    public Text lbTitle;
    public Text lbContent;

    RequirePopupData data;
    bool isOk;

    public RequirePopupScene() { }

    public override void OnSet(object data)
    {
        base.OnSet(data);
        // Reset on each show so that closing without a button reports false.
        isOk = false;
        this.data = data as RequirePopupData;

        // Data of any other type leaves data null, so nothing is drawn and no callback runs.
        if (this.data != null)
        {
            LoadUI();
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();

        if (data != null)
        {
            if (data.callback != null)
            {
                data.callback(isOk);
            }
        }
    }

    void LoadUI()
    {
        lbContent.text = data.details;

        // An empty title keeps whatever title the label already shows.
        if (!string.IsNullOrEmpty(data.title))
        {
            lbTitle.text = data.title;
        }
    }
    
    public void OnClickBtn(bool isOk)
    {
        this.isOk = isOk;
        SSSceneManager.Instance.Close(false);
    }
}
