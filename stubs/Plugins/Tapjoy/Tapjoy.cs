// Stand-in for the Tapjoy Unity SDK (TapjoyUnity.Tapjoy): an ad/offerwall stand-in. It connects by
// itself when the game starts, as the SDK's auto-connect does (Connect raises OnConnectSuccess); the
// currency balance is 0 unless currency is awarded (AwardCurrency); tracked events are kept in
// memory, nothing is sent.
using System;
using System.Collections.Generic;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public const string CurrencyName = "Gems";

        public static event Action OnConnectSuccess;
        public static event Action OnConnectFailure;
        public static event Action<string, int> OnGetCurrencyBalanceResponse;
        public static event Action<string> OnGetCurrencyBalanceResponseFailure;
        public static event Action<string, int> OnEarnedCurrency;

        public static bool IsConnected { get; private set; }

        public static int UserLevel { get; private set; }

        public static int UserFriendCount { get; private set; }

        /// <summary>Purchases and events reported to Tapjoy, one line each.</summary>
        public static readonly List<string> TrackedEvents = new List<string>();

        private static int balance;

        [UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void OnGameStart()
        {
            IsConnected = false;
            balance = 0;
            TrackedEvents.Clear();
            Connect();
        }

        public static void Connect()
        {
            IsConnected = true;
            if (OnConnectSuccess != null)
            {
                OnConnectSuccess();
            }
        }

        public static void GetCurrencyBalance()
        {
            if (!IsConnected)
            {
                if (OnGetCurrencyBalanceResponseFailure != null)
                {
                    OnGetCurrencyBalanceResponseFailure("Tapjoy is not connected");
                }
                return;
            }
            if (OnGetCurrencyBalanceResponse != null)
            {
                OnGetCurrencyBalanceResponse(CurrencyName, balance);
            }
        }

        /// <summary>
        /// This stub lowers the balance by the amount, stopping at 0, without checking the
        /// connection and without raising any event. The Tapjoy SDK instead reports each spend
        /// through its spend-response success or failure events.
        /// </summary>
        public static void SpendCurrency(int amount)
        {
            balance = Math.Max(0, balance - amount);
        }

        /// <summary>Currency earned on the offerwall (a completed offer): raises OnEarnedCurrency.</summary>
        public static void AwardCurrency(int amount)
        {
            balance += amount;
            if (OnEarnedCurrency != null)
            {
                OnEarnedCurrency(CurrencyName, amount);
            }
        }

        public static void SetUserLevel(int userLevel)
        {
            UserLevel = userLevel;
        }

        public static void SetUserFriendCount(int friendCount)
        {
            UserFriendCount = friendCount;
        }

        public static void TrackPurchase(string productId, string currencyCode, double productPrice, string campaignId = null)
        {
            TrackedEvents.Add("purchase " + productId + " " + productPrice + " " + currencyCode);
        }

        public static void TrackEvent(string category, string name, string parameter1, string parameter2, string value1Name, long value1)
        {
            TrackEvent(category, name, parameter1, parameter2, value1Name, value1, null, 0, null, 0);
        }

        public static void TrackEvent(string category, string name, string parameter1, string parameter2, string value1Name, long value1, string value2Name, long value2, string value3Name, long value3)
        {
            TrackedEvents.Add(string.Join(" ", category, name, parameter1, parameter2, value1Name, value1, value2Name, value2, value3Name, value3).Trim());
        }
    }
}
