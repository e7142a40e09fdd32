using Gameplay;
using UnityEngine;

/// <summary>
/// The battle's pause popup: time stands still while it is open, and its buttons report
/// Continue, Replay or Quit through PausePopupData.callback. Replay and Quit leave the battle
/// unfinished, which the quests are told of.
/// </summary>
public class PausePopupScene : BattlePopupScene
{
    private float timeScale = 1;

    public override void OnSet(object data)
    {
        base.OnSet(data);
        callback = (data as PausePopupData)?.callback;
        timeScale = Time.timeScale;
        Time.timeScale = 0;
    }

    protected override void Report(PopupCallbackType type)
    {
        if (type == PopupCallbackType.Replay || type == PopupCallbackType.Quit)
        {
            EventManager.OnPlayerQuitGame();
        }
        base.Report(type);
    }

    public override void OnHide()
    {
        base.OnHide();
        Time.timeScale = timeScale;
    }
}
