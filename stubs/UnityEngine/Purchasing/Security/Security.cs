// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security). The validator
// always refuses (IAPSecurityException) and Obfuscator decodes nothing: the tangled store keys stay
// hidden.
using System;

namespace UnityEngine.Purchasing.Security
{
    /// <summary>
    /// Imitates Unity IAP's receipt-validation types; unlike the library, whose validator checks
    /// receipts against the keys and bundle ID it is given, this constructor ignores all three, and
    /// the receipt classes here have no constructor, so their properties keep default values.
    /// </summary>
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public enum GooglePurchaseState
    {
        Purchased,
        Cancelled,
        Refunded,
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public string transactionID { get; private set; }
        public string purchaseToken { get; private set; }
        public GooglePurchaseState purchaseState { get; private set; }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public string transactionID { get; private set; }
        public string originalTransactionIdentifier { get; private set; }
        public DateTime cancellationDate { get; private set; }
        public int quantity { get; private set; }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        /// <summary>Always refuses: no store key is available to check a receipt against.</summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException("Receipt cannot be validated: no store key");
        }
    }

    public static class Obfuscator
    {
        /// <summary>Decodes nothing: returns no key.</summary>
        public static byte[] DeObfuscate(byte[] data, int[] order, int key)
        {
            return new byte[0];
        }
    }
}
