/*
 * Two-way choice popup that shows a message and two reward items. The pressed button sets a choice
 * type, and the callback receives it when the scene is disabled.
 */
namespace UI
{
    using UnityEngine;
    using UnityEngine.UI;

    public class RequireChoicePopupData
    {
        public RewardItem leftItem;
        public RewardItem rightItem;
        public System.Action<RequireChoiceCallbackType> callback;
        public string message;
    }

    public class RequireChoicePopupScene : SSController
    {
        public Text ContentLb;

        public RewardItemUI leftItem;
        public RewardItemUI rightItem;

        private RequireChoiceCallbackType callbackType;
        /// <summary>
        /// Taken from the popup data in OnSet and called on every disable.
        /// </summary>
        public System.Action<RequireChoiceCallbackType> callback;

        public RequireChoicePopupScene()
        {

        }

        public override void OnSet(object data)
        {
            base.OnSet(data);
            // Reset on each show so that closing without a button reports None.
            callbackType = RequireChoiceCallbackType.None;

            if (data is RequireChoicePopupData)
            {
                callback = (data as RequireChoicePopupData).callback;
                LoadUI(data as RequireChoicePopupData);
            }
        }

        void LoadUI(RequireChoicePopupData data)
        {
            if (data != null)
            {
                ContentLb.text = data.message;
                // A null item leaves that slot's previous contents in place.
                leftItem.SetData(data.leftItem);
                rightItem.SetData(data.rightItem);
            }
            else
            {
                ContentLb.text = string.Empty;
            }
        }

        public override void OnDisable()
        {
            base.OnDisable();
            if(callback != null)
            {
                callback(callbackType);
            }
        }

        //------------------------UI-------------------
        public void OnClickBtn(int index)
        {
            // Button 0 means reward video, 1 means gem, and any other index means exit.
            if(index == 0)
            {
                callbackType = RequireChoiceCallbackType.RewardVideo;
            }
            else if(index == 1)
            {
                callbackType = RequireChoiceCallbackType.Gem;
            }
            else
            {
                callbackType = RequireChoiceCallbackType.Exit;
            }

            SSSceneManager.Instance.Close(false);
        }
    }
}
