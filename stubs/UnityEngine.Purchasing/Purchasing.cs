// Stand-in for UnityEngine.Purchasing (Unity IAP, in-app billing). The store answers unpaid: every
// purchase fails with PaymentDeclined, unless a test has called UnityPurchasing.PayNextPurchase first.
// Store answers come on the next frame. Prices are unknown here, so they read empty.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    /// <summary>
    /// This stub's provider has no GetExtension method, so no store extension can be fetched from
    /// it, unlike Unity IAP.
    /// </summary>
    public interface IExtensionProvider
    {
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        /// <summary>
        /// Both module arguments are ignored, and the builder starts with no products.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product(new ProductDefinition(id, type)));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static int paidPurchases;

        /// <summary>Test hook: the next purchase is paid and goes to ProcessPurchase with a receipt.</summary>
        public static void PayNextPurchase()
        {
            paidPurchases++;
        }

        private static StoreController store;

        /// <summary>Test hook: every subscription bought ends, as a store's does when its period runs out.</summary>
        public static void EndSubscriptions()
        {
            foreach (var product in store?.products.all.Where(p => p.definition.type == ProductType.Subscription) ?? new Product[0])
            {
                product.receipt = null;
            }
        }

        /// <summary>
        /// This stub never calls OnInitializeFailed: initialization always succeeds on the next
        /// frame, with whatever products the builder collected.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = store = new StoreController(listener, new ProductCollection(builder.products.ToArray()));
            FrameLoop.Post(() => listener.OnInitialized(controller, new Extensions()));
        }

        // A paid receipt's Payload is signed with the key the server stand-in checks it with, as a
        // store signs its receipts; nothing else makes a receipt the server confirms.
        private const string ReceiptKey = "fenix-store-stand-in";

        private static string Sign(string text)
        {
            using var hmac = new System.Security.Cryptography.HMACSHA256(System.Text.Encoding.UTF8.GetBytes(ReceiptKey));
            return Convert.ToBase64String(hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text)));
        }

        private class Extensions : IExtensionProvider
        {
        }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener listener;

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                FrameLoop.Post(() =>
                {
                    if (product == null)
                    {
                        listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable)),
                            PurchaseFailureReason.ProductUnavailable);
                    }
                    else if (paidPurchases > 0)
                    {
                        paidPurchases--;
                        var transaction = Guid.NewGuid().ToString("N");
                        product.transactionID = transaction;
                        product.receipt = "{\"Store\":\"stand-in\",\"TransactionID\":\"" + transaction + "\",\"Payload\":\""
                            + Sign(productId + ":" + transaction) + "\"}";
                        listener.ProcessPurchase(new PurchaseEventArgs(product));
                    }
                    else
                    {
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    }
                });
            }

            public void ConfirmPendingPurchase(Product product)
            {
                // A consumable's receipt is finished with; a subscription keeps its receipt.
                if (product.definition.type == ProductType.Consumable)
                {
                    product.receipt = null;
                    product.transactionID = null;
                }
            }
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; } = "";
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Every product reads as purchasable here, whatever its id or type; in Unity IAP this
        /// depends on what the store reports.
        /// </summary>
        public bool availableToPurchase => true;
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        public bool hasReceipt => receipt != null;
    }

    public class ProductCollection
    {
        public ProductCollection(Product[] all)
        {
            this.all = all;
        }

        public Product[] all { get; }

        public Product WithID(string id) => all.FirstOrDefault(product => product.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }
}
