// Stand-in for Unity IAP (UnityEngine.Purchasing): UnityPurchasing.Initialize, the catalog builder
// and the purchasing module. No billing service is rebuilt: initializing hands the listener a
// controller holding the catalog (ids, no store price: currency "XXX", so the game shows its own
// prices); every purchase is answered unpaid (OnPurchaseFailed, PaymentDeclined) and a restore
// brings nothing back. Only test code may set StandardPurchasingModule.AnswerPaidForTests, which
// answers purchases paid with a receipt that only this stand-in's validator accepts.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : IPurchasingModule
    {
        /// <summary>Test-only switch (default false): purchases are answered paid. Nothing outside tests sets it.</summary>
        public static bool AnswerPaidForTests;

        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }

        /// <summary>The Android build takes the GooglePlay id.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, storeIDs != null ? storeIDs.For("GooglePlay", id) : id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition d in builder.products)
            {
                products.Add(new Product(d, new ProductMetadata("0.00 XXX", d.id, "", "XXX", 0m)) { availableToPurchase = true });
            }
            if (products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            CatalogStore store = new CatalogStore(listener, new ProductCollection(products.ToArray()));
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The controller and extensions handed to the listener.</summary>
    internal class CatalogStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal static readonly Dictionary<string, Product> issuedReceipts = new Dictionary<string, Product>();

        readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        internal CatalogStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            if (!StandardPurchasingModule.AnswerPaidForTests)
            {
                Debug.Log("[IAP] purchase of " + product.definition.id + " answered unpaid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.transactionID = Guid.NewGuid().ToString("N");
            product.receipt = "{\"Store\":\"TestStore\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + product.definition.id + "\"}";
            issuedReceipts[product.receipt] = product;
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }

        public void RestoreTransactions(Action<bool> callback)
        {
            Debug.Log("[IAP] restore: nothing to restore");
            if (callback != null) callback(true);
        }
    }
}
