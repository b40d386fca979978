/*
 * Routes purchases through the Facebook canvas payment dialog and grants the bought bundle when
 * the dialog reports success. Start makes this the shared IAPWrapper instance. The bundle name
 * travels inside the request ID and is read back from it in HandleResult.
 */
using Mimenia.SDK.IAP;
using Facebook.Unity;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Items;
using UnityEngine;

namespace Mimenia.SDK.IAP
{
    public class IAPFBWrapper : IAPWrapper
    {
        static string url = "https://shop.example/fb/purchase.php?item=";

        void Start()
        {
            Instance = this;
        }

        public override void Buy(string pBundle)
        {
            // The request ID is the user ID, the bundle and the time joined by colons. A logged-in
            // Facebook user is required, since the current access token is dereferenced.
            string query = AccessToken.CurrentAccessToken.UserId + ":" + pBundle + ":" + Time.time;
            FB.Canvas.Pay(url + pBundle, "purchaseitem", quantity: 1, requestId: query, callback: HandleResult);
        }

        void HandleResult(IResult result)
        {
            if (result == null)
            {
                Debug.Log("Null Response");
                return;
            }
            

            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.LogError("FB result : " + result.Error);
            }
            else
            {

                string[] values = result.ResultDictionary["request_id"].ToString().Split(':');
                // Only a three-part ID is accepted, so a bundle name that contains a colon is
                // rejected.
                if (values.Length == 3)
                {
                    PlayerItems.purchase(values[1]);
                }
                else
                {
                    Debug.Log("values error ");
                }
            }
        }
    }
}
