/*
 * Settings screen that reports a single popup result to its caller when it closes. OnSet clears
 * the static result and takes the callback from WorldMapSettingData. Other code can then set
 * CallbackType, but only the first value after the reset sticks. OnDisable passes that value to
 * the callback.
 */
using System;
using Data;
using DG.Tweening;
using Gameplay;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// World map setting data.
    /// </summary>
    public class WorldMapSettingData
    {
        public Action<PopupCallbackType> Callback;
    }

    /// <summary>
    /// World map setting scene.
    /// </summary>
    public class WorldMapSettingScene : SSController
    {
        private static PopupCallbackType callbackType;
        public static PopupCallbackType CallbackType
        {
            get
            {
                return callbackType;
            }
            set
            {
                // Only a set made while the value is None takes effect, so later sets before the
                // next OnSet are ignored.
                if (callbackType == PopupCallbackType.None)
                {
                    callbackType = value;
                }
            }
        }
        public Action<PopupCallbackType> Callback;

        public override void OnSet(object data)
        {
            base.OnSet(data);
            // Writing the field directly bypasses the setter's guard, so each opening starts from
            // None.
            callbackType = PopupCallbackType.None;

            if (data is WorldMapSettingData)
            {
                Callback = (data as WorldMapSettingData).Callback;
            }
        }
        public override void OnDisable()
        {
            base.OnDisable();

            if(Callback != null)
            {
                // The callback runs on every disable, with None if nothing was set.
                Callback(CallbackType);
            }
        }
    }
}
