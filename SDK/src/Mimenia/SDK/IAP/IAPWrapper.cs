/*
 * Base for store back ends: subclasses set the static Instance, and Purchase forwards each request
 * to whichever one did so last, or logs and drops the request when none has.
 */
using UnityEngine;

namespace Mimenia.SDK.IAP
{
    public abstract class IAPWrapper : MonoBehaviour
    {
        protected static IAPWrapper Instance;

        public static void Purchase(string pBundle)
        {
            if (Instance != null)
            {
                Instance.Buy(pBundle);
            } else
            {
                Debug.LogError("Store not initialized ");
            }
        }

        public abstract void Buy(string pBundle);
    }
}
