using Gameplay;
using UnityEngine;

/// <summary>
/// The battle's pause popup: time stands still while it is open, and its buttons report
/// Continue, Replay or Quit through PausePopupData.callback.
/// </summary>
public class PausePopupScene : SSController
{
    private PausePopupData data;
    private float timeScale = 1;

    public override void OnSet(object data)
    {
        base.OnSet(data);
        this.data = data as PausePopupData;
        timeScale = Time.timeScale;
        Time.timeScale = 0;
    }

    public override void OnHide()
    {
        base.OnHide();
        Time.timeScale = timeScale;
    }

    public void OnClickContinue()
    {
        Report(PopupCallbackType.Continue);
    }

    public void OnClickReplay()
    {
        Report(PopupCallbackType.Replay);
    }

    public void OnClickQuit()
    {
        Report(PopupCallbackType.Quit);
    }

    private void Report(PopupCallbackType type)
    {
        SSSceneManager.Instance.Close();
        if (data != null && data.callback != null)
        {
            data.callback(type);
        }
    }
}
