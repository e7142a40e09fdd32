using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Facebook.Unity;
using UnityEngine;

namespace SocialTD2
{
    /// <summary>
    /// The Facebook SDK for the Facebook rewards screen. Like and join open the page or the group outside the
    /// game and report when the player is back (the screen calls InitFB on resume), true only if the player left
    /// the game meanwhile (SetLeaveApp); share, invite and login report the SDK's result.
    /// </summary>
    public class FacebookService
    {
        private bool isLeaveApp;
        private int numberInvite;
        private FBType openedType = FBType.NONE;
        private Action<FBType, bool> openedCallback;

        public void InitFB()
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                FB.Init(FB.ActivateApp);
            }

            if (openedCallback != null)
            {
                Action<FBType, bool> callback = openedCallback;
                openedCallback = null;
                callback(openedType, isLeaveApp);
            }
        }

        public void SetLeaveApp(bool isLeave)
        {
            isLeaveApp = isLeave;
        }

        public void LikeFB(Action<FBType, bool> callback)
        {
            OpenOutside("https://www.facebook.com/" + SingletonMonoBehaviour<SocialManager>.Instance.FBFANPAGE_ID, FBType.LIKE, callback);
        }

        public void JoinGroupFB(Action<FBType, bool> callback)
        {
            OpenOutside("https://www.facebook.com/groups/" + SingletonMonoBehaviour<SocialManager>.Instance.FBGROUP_ID, FBType.JOIN, callback);
        }

        private void OpenOutside(string url, FBType type, Action<FBType, bool> callback)
        {
            isLeaveApp = false;
            openedType = type;
            openedCallback = callback;
            Application.OpenURL(url);
        }

        public void ShareFB(Action<FBType, bool> callback)
        {
            FB.ShareLink(new Uri(SingletonMonoBehaviour<SocialManager>.Instance.STORE_LINK), callback: result =>
            {
                callback?.Invoke(FBType.SHARE, Succeeded(result));
            });
        }

        public void InviteFB(Action<FBType, bool> callback)
        {
            numberInvite = 0;
            FB.AppRequest(SingletonMonoBehaviour<SocialManager>.Instance.STORE_LINK, callback: result =>
            {
                if (Succeeded(result) && result.To != null)
                {
                    numberInvite = result.To.Count();
                }
                callback?.Invoke(FBType.INVITE, Succeeded(result));
            });
        }

        /// <summary>
        /// The number of friends the last invite went to.
        /// </summary>
        public int GetNumberInvite()
        {
            return numberInvite;
        }

        public void Login(Action<FBType, bool> callback)
        {
            FB.LogInWithReadPermissions(new List<string>() { "public_profile" }, result =>
            {
                callback?.Invoke(FBType.LOGIN, Succeeded(result) && FB.IsLoggedIn);
            });
        }

        private static bool Succeeded(IResult result)
        {
            return result != null && string.IsNullOrEmpty(result.Error) && !result.Cancelled;
        }
    }
}
