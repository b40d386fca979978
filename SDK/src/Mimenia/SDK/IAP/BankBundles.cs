/*
 * Scene component holding the bank bundle and special-offer lists. They are exposed through static
 * properties that read the last instance to run Awake.
 */
using UnityEngine;
using System.Collections.Generic;

// This class stores the list of bundles available in the bank.
namespace Mimenia.SDK.IAP
{
    public class BankBundles : MonoBehaviour
    {
        [Header("Special offer bundles")]
        [SerializeField]
        private List<virtualGood> specialOffers = new List<virtualGood>();

        [Header("Bank bundles"), SerializeField]
        private List<virtualGood> savedList = new List<virtualGood>();





        /// <summary>
        /// Returns null, not an empty list, until an instance has run Awake.
        /// </summary>
        public static List<virtualGood> list {
            get { return instance == null ? null : instance.savedList; }
        }

        public static List<virtualGood> SpecialOffers {
            get { return instance == null ? null : instance.specialOffers; }
        }




        private static BankBundles instance;

        private void Awake()
        {
            instance = this;
        }
    } // BanKBundles
}
