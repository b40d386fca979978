// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): a sign-in stand-in that is signed out
// unless a test signs in (FB.TestSignIn); the login dialog is cancelled, Graph API calls and app
// requests answer with an error, and Canvas.Pay answers with no payment.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>Each start of the game begins signed out and uninitialised.</summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void OnGameStart()
        {
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
        }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>Test-only: signs in as the given Facebook user, as if the login dialog had been accepted.</summary>
        public static void TestSignIn(string userId)
        {
            AccessToken.CurrentAccessToken = new AccessToken(userId);
        }

        /// <summary>Answers with the current session when signed in; otherwise the dialog is cancelled.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Result result = IsLoggedIn ? Result.Success(AccessToken.CurrentAccessToken) : Result.Failure("User cancelled login", true);
            if (callback != null)
            {
                callback(result);
            }
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (callback != null)
            {
                callback(Result.Failure(IsLoggedIn ? "Graph API is not reachable" : "An active access token must be used", false));
            }
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            if (callback != null)
            {
                callback(Result.Failure("User cancelled the request", true));
            }
        }

        public static class Canvas
        {
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                Debug.Log("FB.Canvas.Pay " + product + " x" + quantity + ": no payment");
                if (callback != null)
                {
                    callback(Result.Failure("User canceled the order.", true));
                }
            }
        }
    }
}
