using System;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// A battle popup whose buttons close it and report Continue, Feedback, Replay or Quit to the callback it was
    /// handed.
    /// </summary>
    public class BattlePopupScene : SSController
    {
        protected Action<PopupCallbackType> callback;

        public void OnClickContinue()
        {
            Report(PopupCallbackType.Continue);
        }

        public void OnClickFeedback()
        {
            Report(PopupCallbackType.Feedback);
        }

        public void OnClickReplay()
        {
            Report(PopupCallbackType.Replay);
        }

        public void OnClickQuit()
        {
            Report(PopupCallbackType.Quit);
        }

        protected virtual void Report(PopupCallbackType type)
        {
            SSSceneManager.Instance.Close();
            if (callback != null)
            {
                callback(type);
            }
        }
    }
}
