// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): a sign-in stand-in that is signed out
// unless a test signs in (FB.TestSignIn); the login dialog is cancelled, the friends list holds the
// friends a test has set (FB.TestSetFriends, none by default), other Graph API calls and app requests
// answer with an error, and Canvas.Pay answers with no payment unless a test has approved it
// (FB.Canvas.ApproveNextPayment).
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        private static readonly List<object> friends = new List<object>();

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
            friends.Clear();
            Canvas.approvedPayments = 0;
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

        /// <summary>Test-only: the signed-in user's friends who play the game (an id each, no name).</summary>
        public static void TestSetFriends(params string[] userIds)
        {
            friends.Clear();
            foreach (string id in userIds)
            {
                friends.Add(new Dictionary<string, object> { { "id", id } });
            }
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
            if (callback == null)
            {
                return;
            }
            if (IsLoggedIn && query.StartsWith("/me/friends"))
            {
                callback(Result.Data(new List<object>(friends)));
                return;
            }
            callback(Result.Failure(IsLoggedIn ? "Graph API is not reachable" : "Not signed in", false));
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
            internal static int approvedPayments;

            /// <summary>Test-only: the next payment dialog is paid (each call pays for one payment).</summary>
            public static void ApproveNextPayment()
            {
                approvedPayments++;
            }

            /// <summary>A paid order answers with its request_id echoed.</summary>
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                bool paid = approvedPayments > 0;
                Debug.Log("FB.Canvas.Pay " + product + " x" + quantity + (paid ? ": paid" : ": no payment"));
                if (paid)
                {
                    approvedPayments--;
                }
                if (callback != null)
                {
                    callback(paid ? Result.Payment(requestId) : Result.Failure("User canceled the order.", true));
                }
            }
        }
    }
}
