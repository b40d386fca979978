using System;
using Mimenia.SDK.BannerRouter;
using Mimenia.SDK.Entities;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tutorial;
using TapjoyUnity;
using UnityEngine;

namespace Mimenia.SDK.Plugins
{
    public class Statistics : MonoBehaviour
    {
        private static Statistics instance;

        private static readonly string[] specialitems = { "jack", "gasoline", "nuts", "screwdriver", "mic", "speaker", "spotlight", "clew", "cat", "pipe", "wheel", "notesheet", "rudder" };

        static string GetRegion(StatisticTag pTag)
        {
            byte t = (byte)pTag;
            if (t < 10)
                return "NONE";
            if (t < 20)
                return "BUILDING";
            if (t < 30)
                return "FARMING";
            if (t < 40)
                return "QUEST";
            if (t < 50)
                return "BONUS";
            if (t < 60)
                return "CLICKER";
            if (t < 70)
                return "MONETIZATION";
            if (t < 80)
                return "TUTORIAL";
            return "UNKNOWN";
        }
        public static StatisticTag GetTagForItm(StatisticTag pSourceTag, string pName)
        {
            if (pSourceTag == StatisticTag.CLICKER)
                if (specialitems.Contains(pName))
                    return StatisticTag.CLICKER_SPECIAL;
            return pSourceTag;
        }
        public static StatisticTag GetTagForCat(StatisticTag pSourceTag, EntityCategory pCategory)
        {
            if (pSourceTag == StatisticTag.HARVEST)
            {
                switch (pCategory)
                {
                    case EntityCategory.House:
                        return StatisticTag.HARVEST_HOUSE;
                    case EntityCategory.Farm:
                        return StatisticTag.HARVEST_FARM;
                    case EntityCategory.Factory:
                        return StatisticTag.HARVEST_BUSINESS;
                    case EntityCategory.Garbage:
                        return StatisticTag.CLEAN_TERRITORY;
                    default:
#if DEBUG || UNITY_EDITOR || FORCE_DEBUG_BUILD
                        Debug.LogError("unknown tag " + pSourceTag + " for " + pCategory);
#endif
                        return pSourceTag;
                }
            }
            else if (pSourceTag == StatisticTag.RUN)
            {
                switch (pCategory)
                {
                    case EntityCategory.House:
                        return StatisticTag.RUN;
                    case EntityCategory.Farm:
                        return StatisticTag.RUN_FARM;
                    case EntityCategory.Factory:
                        return StatisticTag.RUN_BUSINESS;
                    default:
#if DEBUG || UNITY_EDITOR || FORCE_DEBUG_BUILD
                        Debug.LogError("unknown");
#endif
                        return pSourceTag;
                }
            }

#if DEBUG || UNITY_EDITOR || FORCE_DEBUG_BUILD
            Debug.LogError("unknown");
#endif
            return pSourceTag;
        }

        //Events
        public static void StartLoading()
        {
            string tag = "load:start";
        }
        public static void GameLoaded()
        {
            string tag = "load:complete";
            MimeniaAnalytics.Log(AnalyticsTag.LOADING_END);
            MimeniaAnalytics.OnPlayerLoaded();
        }

        public static void UserStuck(string pItem)
        {
            string tag = string.Format("user:stuck:{0}", pItem);
            MimeniaAnalytics.Log(AnalyticsTag.STUCK, pItem);
        }

        public static void BuildStart(string pName, int pN)
        {
            string tag = string.Format("build_start:{0}:{1}", pName, pN.ToString());
            MimeniaAnalytics.Log(AnalyticsTag.BUILD_START, pName, pN);
        }

        public static void BuildComplete(string pName, int pN)
        {
            string tag = string.Format("build_complete:{0}:{1}", pName, pN.ToString());
            MimeniaAnalytics.Log(AnalyticsTag.BUILD_COMPLETE, pName, pN);
        }

        public static void VoteRequest()
        {
            string tag = "vote:request";
            MimeniaAnalytics.Log(AnalyticsTag.VOTE_REQUEST);
        }

        public static void VoteFollow()
        {
            string tag = "vote:jump";
            MimeniaAnalytics.Log(AnalyticsTag.VOTE_FOLLOW);
        }

        public static void LevelUp(int pLevel)
        {
            string tag = string.Format("level:got:{0}", pLevel);
            BannerRouter.BannerRouter.SetEvent(RouterEvent.LEVEL, Player.Current.level.ToString());
            MimeniaAnalytics.Log(AnalyticsTag.LEVELUP, pLevel);
        }

        public static void TutorialStage(string pTag, bool pStart)
        {
            string tag = string.Format("tutorial:{0}:{1}", pTag, pStart ? "started" : "ended");
            if (pStart)
            {
                MimeniaAnalytics.Log(AnalyticsTag.TUTORIAL_STAGE_BEGIN, pTag);
            }
            else
            {
                MimeniaAnalytics.Log(AnalyticsTag.TUTORIAL_STAGE_END, pTag);
            }
        }
        public static void QuestStage(string pTag, bool pStart)
        {
            string tag = string.Format("quest:{0}:{1}", pStart ? "got" : "done", pTag);
            if (pStart)
            {
                MimeniaAnalytics.Log(AnalyticsTag.QUEST_BEGIN, pTag);
            }
            else
            {
                MimeniaAnalytics.Log(AnalyticsTag.QUEST_END, pTag);
            }
        }

        public static void CityRenamed()
        {
            string tag = "town:named";
            MimeniaAnalytics.Log(AnalyticsTag.RENAMED);
        }

        public static void CitizenOffer(string pItemName)
        {
            string tag = string.Format("citizen_offer:{0}", pItemName);
            MimeniaAnalytics.Log(AnalyticsTag.CITIZEN_OFFER);
        }

        public static void OrderDone(string pPlaceName)
        {
            string tag = string.Format("order:{0}:made", pPlaceName);
            MimeniaAnalytics.Log(AnalyticsTag.ORDER_DONE, pPlaceName);
        }
        public static void OrderCancel(string pPlaceName)
        {
            string tag = string.Format("order:{0}:cancelled", pPlaceName);
            MimeniaAnalytics.Log(AnalyticsTag.ORDER_CANCEL, pPlaceName);
        }
        public static void Repaired(string pPlaceName)
        {
            string tag = string.Format("building_restored:{0}", pPlaceName);
            MimeniaAnalytics.Log(AnalyticsTag.REPAIRED, pPlaceName);
        }

        public static void StorageUpgraded(int pNewLevel)
        {
            string tag = string.Format("storage:upgrade:{0}", pNewLevel);
            MimeniaAnalytics.Log(AnalyticsTag.STORAGE_UP, pNewLevel);
        }

        public static void SaleBuilding(string pType)
        {
            string tag = string.Format("building_sold:{0}", pType);
            MimeniaAnalytics.Log(AnalyticsTag.BUILD_SALE, pType);
        }

        public static void ResourceEvents(string pCurrency, int pAmount, StatisticTag pStatisticTag)
        {
        }

        public static void TrackPurchase(virtualGood pGood)
        {
            Items.Item itm = new Items.Item(pGood.id);
            float price = 0;
            float.TryParse(pGood.price, out price);
            Tapjoy.TrackPurchase(pGood.tag, "USD", price);
            Tapjoy.TrackEvent("Monetization", "Purchase",
                UIBank.statisticTag.ToString(), pGood.tag, "Level",
                Player.Current.level);
            MimeniaAnalytics.Log(AnalyticsTag.DONATE, pGood.tag);
        }

        public static void TrackEvent(string pCategory, string pEvent, string pEntity, string paramString = null, long? paramValue = null, string paramString2 = null, long? paramValue2 = null)
        {
            if (string.IsNullOrEmpty(pEntity))
            {
                if (pEvent.Contains(":"))
                {
                    string[] parts = pEvent.Split(new char[] { ':' });
                    pEvent = parts[0].Trim();
                    pEntity = parts[1].Trim();
                }
            }
            Tapjoy.TrackEvent(pCategory, pEvent + "_" + pEntity, string.Empty, string.Empty, "Level", Player.Current.level, paramString, paramValue ?? 0, paramString2, paramValue2 ?? 0);
            Tapjoy.TrackEvent(pCategory, pEvent, pEntity, string.Empty, "Level", Player.Current.level, paramString, paramValue ?? 0, paramString2, paramValue2 ?? 0);
        }

        public static void SetUserLevel(int pLevel) { Tapjoy.SetUserLevel(pLevel); }
        public static void SetAge(int pVal) { }
        public static void SetGender(string pVal) { }
        public static void SetBDate(string pVal)
        {
            string buff = string.Empty;
            // A closing space ends a year that stands last.
            foreach (char c in pVal + " ")
            {
                if (c >= '0' && c <= '9')
                    buff += c;
                else
                {
                    if (buff.Length == 4)
                    {
                        int buffint;
                        if (int.TryParse(buff, out buffint))
                        {
                            SetAge(DateTime.Now.Year - buffint);
                            return;
                        }
                    }
                    buff = string.Empty;
                }
            }
        }
        public static void SetUserFriendCount(int pCount) { Tapjoy.SetUserFriendCount(pCount); }

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
                StartLoading();
                DontDestroyOnLoad(gameObject);
                Player.OnAfterLoaded += PlayerOnOnAfterLoaded;
                Player.OnLevelUp += OnLevelup;
                Tutorials.OnBegin += OnTutorialStageBegin;
                Tutorials.OnEnd += OnTutorialStageEnd;
                CBQuestManager.OnQuestBegin += OnQuestBegin;
                CBQuestManager.OnQuestComplete += OnQuestComplete;
                EntityBuilder.OnGlobalConfirm += OnPlaced;
                EntityBuilder.OnGlobalBuilt += OnBuilt;
                UpdateSettings();
            }
            else
                Destroy(gameObject);
        }

        public static void UpdateSettings()
        {
        }

        private void OnPlaced(EntityBuilder pEntity, bool pBool) { BuildStart(pEntity.EntityData.name, Player.Current.Entities.GetEntityNo(pEntity)); }
        private void OnBuilt(EntityBase pEntity, bool pBool) { BuildComplete(pEntity.EntityData.name, Player.Current.Entities.GetEntityNo(pEntity)); }
        private void OnQuestBegin(QuestActionsOrder pQuest) { QuestStage(pQuest.OwnerQuest.name, true); }
        private void OnQuestComplete(QuestActionsOrder pQuest) { QuestStage(pQuest.OwnerQuest.name, false); }

        private void OnTutorialStageBegin(Tutorial.Tutorial pTutorial, int pCnt)
        {
            TutorialStage((pTutorial.SavegameKey) + (pCnt > 1 ? pCnt.ToString() : string.Empty), true);
            pTutorial.OnStartEvent -= OnTutorialStepStart;
            pTutorial.OnStartEvent += OnTutorialStepStart;
        }
        private void OnTutorialStepStart(ITutorialStageController pController)
        {
            TutorialStage(pController.currentStage.name, true);
        }
        private void OnTutorialStageEnd(Tutorial.Tutorial pTutorial, int pCnt)
        {
            TrackEvent("Tutorial", "Stage_" + pTutorial.SavegameKey, string.Empty);
            TutorialStage((pTutorial.SavegameKey) + (pCnt > 1 ? pCnt.ToString() : string.Empty), false);
        }

        private void PlayerOnOnAfterLoaded(Player _player, bool _firstLoad)
        {
            Player.OnAfterLoaded -= PlayerOnOnAfterLoaded;
            GameLoaded();
        }
        private void OnLevelup(Player pPlayer)
        {
            if (pPlayer.IsCurrent())
            {
                LevelUp(pPlayer.level);
            }
        }
    }
}
