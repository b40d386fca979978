/*
 * Connects the game to Tapjoy. It reacts to connection, currency and player events, shows a
 * recurring banner and the offer wall, and turns earned Tapjoy currency into an in-game reward.
 * Awake subscribes to Tapjoy and Player events, and OnDestroy removes the same handlers. A
 * successful connection fetches the currency balance and creates the Default placement that
 * ShowOffers and OffersCached rely on. Any positive balance, whether from a balance query or an
 * earned-currency event, goes to addItems, which spends it and shows the UITapJoy window.
 */
using System.Collections;
using Mimenia.SDK.GUI;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Tools;
using TapjoyUnity;
using UnityEngine;

namespace Mimenia.SDK.Plugins
{
    public class TapjoyMimenia : MonoBehaviour
    {
        [System.NonSerialized] public bool isConnected = false;

        long lastTimeAdd = 0;

        private static TJPlacement place;
        private static TJPlacement banner;

        void Awake()
        {
            Debug.Log("C#: Tapjoy start and adding Tapjoy Delegates");
            Tapjoy.OnConnectSuccess += HandleConnectSuccess;
            Tapjoy.OnConnectFailure += HandleConnectFailure;
            Tapjoy.OnGetCurrencyBalanceResponse += OnGetCurrencyBalanceResponseHandler;
            Tapjoy.OnGetCurrencyBalanceResponseFailure += OnGetCurrencyBalanceResponseFailureHandler;
            Tapjoy.OnEarnedCurrency += OnGetCurrencyEarnedHandler;
            Player.OnAfterLoaded += OnGameLoaded;
            Player.OnLevelUp += OnLevelUp;

            // Covers a connection made before this component woke, whose success event it would
            // have missed.
            if (Tapjoy.IsConnected)
                HandleConnectSuccess();
        }

        void OnLevelUp(Player pPlayer)
        {
            Tapjoy.SetUserLevel(Player.Current.level);
            BannerRouter.BannerRouter.SetEvent(BannerRouter.RouterEvent.LEVEL, Player.Current.level.ToString());
        }

        void OnGameLoaded(Player pPlayer, bool firstLoad)
        {
            if (firstLoad && pPlayer.IsCurrent())
            {
                Tapjoy.SetUserLevel(Player.Current.level);
            }
        }

        private void OnDestroy()
        {
            Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
            Tapjoy.OnConnectFailure -= HandleConnectFailure;
            Tapjoy.OnGetCurrencyBalanceResponse -= OnGetCurrencyBalanceResponseHandler;
            Tapjoy.OnGetCurrencyBalanceResponseFailure -= OnGetCurrencyBalanceResponseFailureHandler;
            Tapjoy.OnEarnedCurrency -= OnGetCurrencyEarnedHandler;
            Player.OnAfterLoaded -= OnGameLoaded;
            Player.OnLevelUp -= OnLevelUp;
        }

        /// <summary>
        /// Countdown in seconds to the next banner; static, so shared by all instances, and reset
        /// by ShowBanner.
        /// </summary>
        private static float timer = 60f * 5;
        private static float bannerInterval = 60f * 5;
        /// <summary>
        /// A banner is due when the countdown lands between 0 and -10. If Buyed returns a non-empty
        /// value or level is negative, the timer is parked at -15; after that, Update returns at
        /// once on later frames and no more banners run for the session.
        /// </summary>
        void Update()
        {
            if (timer < -15f) return;
            timer -= Time.deltaTime;
            if (timer < 0f && timer > -10f)
            {
                if (string.IsNullOrEmpty(BankAssets.Buyed()) && Player.Current.level >= 0)
                {
                    ShowBanner();
                }
                else
                {
                    timer = -15f;
                }
            }
        }

        /// <summary>
        /// The first call only creates the placement and requests content, so the first banner
        /// shows on a later call. After that, each call shows ready content or requests more.
        /// </summary>
        public static void ShowBanner()
        {
            timer = bannerInterval;
            if (banner == null)
            {
                banner = TJPlacement.CreatePlacement("Banner");

                banner.RequestContent();
            }
            else
            {
                if (banner.IsContentReady()) banner.ShowContent(); else banner.RequestContent();
            }
        }

        /// <summary>
        /// False until HandleConnectSuccess has created the placement.
        /// </summary>
        public static bool OffersCached { get { if (place == null) return false; return place.IsContentReady(); } }

        /// <summary>
        /// When content is not ready this only requests it, so the offer wall opens on a later call
        /// once content has loaded.
        /// </summary>
        public static void ShowOffers()
        {
            if (place == null)
            {
                Debug.Log("Place null");
            }
            else
            {
                if (place.IsContentReady())
                {
                    Debug.Log("Show");
                    place.ShowContent();
                }
                else
                {
                    Debug.Log("request");
                    place.RequestContent();
                }
            }
        }

        /// <summary>
        /// Stopping coroutines first leaves only one pending lateAsk; the offer placement is
        /// refreshed if its content is not ready.
        /// </summary>
        void OnApplicationPause(bool paused)
        {
            if (!paused)
            {
                this.StopAllCoroutines();
                StartCoroutine(lateAsk());
                if (place != null && !place.IsContentReady()) place.RequestContent();
            }
        }

        IEnumerator lateAsk()
        {
            yield return new WaitForSeconds(2f);
            Tapjoy.GetCurrencyBalance();
        }

        /// <summary>
        /// Spends the whole reported balance and shows the amount in UITapJoy. A call less than 5
        /// Clocks.time units after the last reward is not rewarded; it restarts lateAsk, so the
        /// balance is queried again two seconds later.
        /// </summary>
        void addItems(int balance)
        {
            if (Clocks.time - lastTimeAdd < 5) //Иногда бывает ответы идут один за другим несколько
            {
                this.StopAllCoroutines();
                StartCoroutine(lateAsk());
                return;
            }

            lastTimeAdd = Clocks.time;

            Tapjoy.SpendCurrency(balance);
            GUIManager.Instance.GetWindow<UITapJoy>().Show(balance);
        }
        void OnGetCurrencyEarnedHandler(string currencyName, int balance)
        {
            if (balance > 0) addItems(balance);
        }

        private void OnGetCurrencyBalanceResponseHandler(string currencyName, int balance)
        {
            if (balance > 0) addItems(balance);
        }

        private void OnGetCurrencyBalanceResponseFailureHandler(string errorMessage)
        {
        }

        public void HandleConnectSuccess()
        {
            Tapjoy.GetCurrencyBalance();
            isConnected = true;
            // Until this runs, place is null and ShowOffers only logs.
            place = TJPlacement.CreatePlacement("Default");
            place.RequestContent();
        }

        public void HandleConnectFailure()
        {
        }

        public void HandleViewWillOpen(int viewType) { }

        public void HandleViewDidOpen(int viewType)
        {
        }

        public void HandleViewWillClose(int viewType)
        {
        }

        public void HandleViewDidClose(int viewType)
        {
            // Any currency earned while the view was open reaches addItems through the balance
            // response handler.
            Tapjoy.GetCurrencyBalance();
        }
    }
}
