// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security): the validator
// rejects every receipt (IAPSecurityException), except, while the test-only
// StandardPurchasingModule.AnswerPaidForTests is set, a receipt this stand-in issued. The
// generated tangle key classes hold no data.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    class TestReceipt : IPurchaseReceipt
    {
        public string productID { get; set; }
        public DateTime purchaseDate { get; set; }
        public string transactionID { get; set; }
    }

    public class CrossPlatformValidator
    {
        /// <summary>
        /// The keys and bundle id are ignored, whereas Unity IAP's validator checks receipts
        /// against them.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, byte[] unityChannelPublicKey, string appBundleId) { }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            Product product;
            if (StandardPurchasingModule.AnswerPaidForTests && unityIAPReceipt != null && CatalogStore.issuedReceipts.TryGetValue(unityIAPReceipt, out product))
            {
                // purchaseDate is the time of this check, not the purchase time that a real store
                // receipt carries.
                return new IPurchaseReceipt[] { new TestReceipt { productID = product.definition.id, purchaseDate = DateTime.Now, transactionID = product.transactionID } };
            }
            throw new IAPSecurityException("Receipt rejected: no store key to check it against");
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

    public class UnityChannelTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
