// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security) and the generated
// GooglePlayTangle / AppleTangle classes, which hold no key data here. Validation is done offline
// against those keys, so with none no receipt can be verified: Validate always throws
// IAPSecurityException, as the real validator does for a receipt it cannot verify.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public enum GooglePurchaseState { Purchased = 0, Cancelled = 1, Refunded = 2 }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public string transactionID { get; private set; }
        public GooglePurchaseState purchaseState { get; private set; }
        public string purchaseToken { get; private set; }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public string transactionID { get; private set; }
        public string originalTransactionIdentifier { get; private set; }
        public DateTime subscriptionExpirationDate { get; private set; }
        public DateTime cancellationDate { get; private set; }
        public int quantity { get; private set; }
    }

    public class CrossPlatformValidator
    {
        readonly byte[] m_googlePublicKey;
        readonly byte[] m_appleRootCert;
        readonly string m_appBundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            m_googlePublicKey = googlePublicKey ?? new byte[0];
            m_appleRootCert = appleRootCert ?? new byte[0];
            m_appBundleId = appBundleId;
        }

        /// <summary>Checks the receipt's signature with the store's key; throws IAPSecurityException
        /// when it cannot be verified, which with no key data is always.</summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            string store = ReadStore(unityIAPReceipt);
            if (store == "GooglePlay")
            {
                if (m_googlePublicKey.Length == 0) throw new IAPSecurityException("No Google Play public key to verify the receipt with.");
            }
            else if (store == "AppleAppStore" || store == "MacAppStore")
            {
                if (m_appleRootCert.Length == 0) throw new IAPSecurityException("No Apple root certificate to verify the receipt with.");
            }
            else
            {
                throw new IAPSecurityException("Cannot validate a receipt from store '" + store + "'.");
            }
            // Keys were given, but this stand-in does no signature checking: nothing is verified.
            throw new IAPSecurityException("The receipt signature of " + m_appBundleId + " could not be verified.");
        }

        /// <summary>The Store field of a Unity IAP receipt (a JSON object), or null.</summary>
        static string ReadStore(string receipt)
        {
            if (string.IsNullOrEmpty(receipt)) throw new IAPSecurityException("Empty receipt.");
            int key = receipt.IndexOf("\"Store\"", StringComparison.Ordinal);
            if (key < 0) return null;
            int colon = receipt.IndexOf(':', key);
            int open = colon < 0 ? -1 : receipt.IndexOf('"', colon);
            int close = open < 0 ? -1 : receipt.IndexOf('"', open + 1);
            return close < 0 ? null : receipt.Substring(open + 1, close - open - 1);
        }
    }

    public class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
