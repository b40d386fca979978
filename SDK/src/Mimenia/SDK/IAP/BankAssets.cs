/*
 * Keeps the catalogue of in-app purchase bundles and a local purchase history. A virtualGood holds
 * one offer, built in code or from a network JSON object. checkNetBundle merges a list of such
 * objects into BankBundles.list, using getBundle to decide between updating an offer and adding
 * one. assets and AssetsList turn the catalogue into product IDs. The order and buy records are
 * space-delimited strings kept in PlayerPrefs under their own keys.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Mimenia.SDK.Items;

namespace Mimenia.SDK.IAP
{
    public enum bankPromoIcons { NONE, HIT, NEW, HOT, BEST };

    [System.Serializable]
    public class virtualGood
    {
        public string price;

        [SerializeField]
        private string _tag;

        public string page;

        public bankPromoIcons showBanner;

        public int bonusInside;

        public string exPrice;

        [IdAttribute(typeof(ItemDatabase))]
        public int id;

        public int amount;

        
        public string currency = "USD";
        public bool canPurchase = true;

        /// <summary>
        /// currency and canPurchase keep their field defaults, USD and true, until store data
        /// overwrites them.
        /// </summary>
        public virtualGood(string pageName, string tagName, string pPrice, int pItem, int pAmount, bankPromoIcons pShowBanner = bankPromoIcons.NONE, string priceEx = "0.00")
        {
            page = pageName;
            price = pPrice;
            showBanner = pShowBanner;
            _tag = tagName;
            id = pItem;
            amount = pAmount;
            exPrice = priceEx;
        }

        public virtualGood(string pPageName, JsonObject data)
        {
            update(pPageName, data);
        }

        /// <summary>
        /// Only page, tag, price and exPrice are read, and id, amount, showBanner and currency are
        /// left as they were, so an offer made from JSON keeps 0, NONE and USD.
        /// </summary>
        public void update(string pPageName, JsonObject data)
        {
            page = pPageName;

            if (data.ContainsKey("tag"))
            {
                _tag = data["tag"].ToString();
            } else
            {
                Debug.LogError("empty tag in network offer");
                _tag = string.Empty;
            }

            // A missing price is logged and replaced by the fixed text 99.99, so the offer still
            // has a price to show.
            if (data.ContainsKey("price"))
            {
                price = data["price"].ToString();
            } else
            {
                Debug.LogError("empty price in network offer");
                price = "99.99";
            }

            if (data.ContainsKey("exprice"))
            {
                exPrice = data["exprice"].ToString();
            } else
            {
                exPrice = "0.00";
            }

            if (data.ContainsKey("bonus"))
            {
                List<object> bns = (List<object>)data["bonus"];
                for (int i = 0; i < bns.Count; i++)
                {
                    Debug.LogError("error in net bonus of bundle " + tag);
                }
            }
        }

        /// <summary>
        /// Every lookup and product ID uses this form: a stored tag gold with identifier x gives
        /// gold.x.
        /// </summary>
        public string tag
        {
            get
            {
                return _tag + "." + CurrentBundle.identifier;
            }
        }

        public string icon
        {
            get
            {
                switch (showBanner) {
                    case bankPromoIcons.BEST:
                        return "stiker_best";
                    case bankPromoIcons.HIT:
                        return "stiker_hit";
                    case bankPromoIcons.HOT:
                        return "stiker_hot";
                    case bankPromoIcons.NEW:
                        return "stiker_new";
                    default:
                        return string.Empty;
                }
            }
        }
    }

    public static class BankAssets
    {

        /// <summary>
        /// pData must be a List&lt;object&gt; whose items are JsonObject, or the casts throw.
        /// Offers without a tag are ignored; a matching bundle is updated in place, and otherwise a
        /// new one is appended to BankBundles.list.
        /// </summary>
        public static void checkNetBundle(string pPageName, object pData)
        {
            List<object> offers = (List<object>)pData;
            virtualGood buyBundle;
            foreach (JsonObject offer in offers)
            {
                if (offer.ContainsKey("tag"))
                {
                    buyBundle = getBundle(offer["tag"].ToString());
                    if (buyBundle == null)
                    {
                        BankBundles.list.Add(new virtualGood(pPageName, offer));
                    } else
                    {
                        buyBundle.update(pPageName, offer);
                    }
                }
            }
        }

        /// <summary>
        /// Compares against the suffixed tag, so pTag must include the bundle identifier.
        /// BankBundles.list is searched before SpecialOffers and the first match wins. Null slots
        /// are skipped, and a null result means no match.
        /// </summary>
        public static virtualGood getBundle(string pTag)
        {
            foreach (var item in BankBundles.list) {
                if (item != null && item.tag == pTag)
                    return item;
            }
            foreach (var item in BankBundles.SpecialOffers) {
                if (item != null && item.tag == pTag)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Lists the tags of both collections, regular bundles first; IAPUnityWrapper registers
        /// exactly these strings as store products.
        /// </summary>
        public static string[] assets()
        {
            List<string> r = new List<string>();
            foreach (var item in BankBundles.list) r.Add(item.tag);
            foreach (var item in BankBundles.SpecialOffers) r.Add(item.tag);
            return r.ToArray();
        }

        /// <summary>
        /// Same as assets, but without SpecialOffers.
        /// </summary>
        public static List<string> AssetsList()
        {
            List<string> r = new List<string>();
            foreach (var item in BankBundles.list) r.Add(item.tag);

            return r;
        }

        /// <summary>
        /// Each ID is stored wrapped in single spaces, so after adding a and then b the value is "
        /// a  b ". Searching for " a " therefore cannot match an ID such as ab.
        /// </summary>
        public static bool haveOrder(string pID)
        {
            string orders = string.Empty;
            if (PlayerPrefs.HasKey("orders"))
            {
                orders = PlayerPrefs.GetString("orders");
            }
            return orders.Contains(" " + pID + " ");
        }

        public static void addOrder(string pID)
        {
            string orders = string.Empty;
            if (PlayerPrefs.HasKey("orders"))
            {
                orders = PlayerPrefs.GetString("orders");
            }
            // Adding an ID that is already present leaves PlayerPrefs untouched.
            if (!orders.Contains(" " + pID + " "))
            {
                orders = orders + " " + pID + " ";
                PlayerPrefs.SetString("orders", orders);
            }
        }

        /// <summary>
        /// Returns 0 when no record exists. Otherwise the record is trimmed, each double space
        /// becomes a comma and the pieces are counted: " a  b " becomes "a,b" and gives 2.
        /// </summary>
        public static int BuyCount
        {
            get
            {
                string byed = Buyed();
                if (string.IsNullOrEmpty(byed))
                {
                    return 0;
                }
                else
                {
                    byed = byed.Trim().Replace("  ", ",");
                    return byed.Split(',').Length;
                }
            }
        }

        public static string Buyed()
        {
            if (PlayerPrefs.HasKey("byed"))
            {
                return PlayerPrefs.GetString("byed");
            }
            return string.Empty;
        }

        /// <summary>
        /// The first sku is stored alone and later ones are appended after one space, so adding a
        /// and then b gives "a b".
        /// </summary>
        public static void addBuy(string sku)
        {
            string str;
            if (PlayerPrefs.HasKey("byed"))
            {
                str = PlayerPrefs.GetString("byed") + " " + sku;
            }
            else
            {
                str = sku;
            }
            PlayerPrefs.SetString("byed", str);
        }
    }
}
