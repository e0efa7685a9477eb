// Stand-in for Unity IAP (UnityEngine.Purchasing): the enums the scripts name.
namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason { PaymentDeclined = 5 }

    public enum PurchaseProcessingResult { Complete }
}
