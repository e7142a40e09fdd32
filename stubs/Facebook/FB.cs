// Stand-in for the Facebook SDK (Facebook.Unity): a local sign-in. Init and login succeed for a local user, a shared
// link counts as posted, and an app request goes to the friends a host lists in InviteRecipients (none by default).
// Results arrive on the next frame, as the SDK's do.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
        IEnumerable<string> To { get; }
    }

    public static class FB
    {
        sealed class Result : ILoginResult, IShareResult, IAppRequestResult
        {
            public string Error => null;
            public bool Cancelled => false;
            public IEnumerable<string> To { get; set; }
        }

        public static readonly List<string> InviteRecipients = new List<string>();

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                Host.Post(() => onInitComplete());
            }
        }

        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            IsLoggedIn = true;
            Answer(callback, new Result());
        }

        public static void ShareLink(System.Uri contentURL = null, string contentTitle = "", string contentDescription = "", System.Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Answer(callback, new Result());
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Answer(callback, new Result { To = new List<string>(to ?? InviteRecipients) });
        }

        static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            if (callback != null)
            {
                Host.Post(() => callback(result));
            }
        }
    }
}
