// Stand-in for the Plugin.InAppBilling package (the Google Play billing plugin) as Game1 and MainActivity use it.
// It is the store of a user who does not pay: it connects, holds no purchases, prices the products asked for, and a
// purchase fails the way the store fails it when the user does not complete the payment (UserCancelled). Only a
// test's own call to CrossInAppBilling.AddPurchaseForTest gives it a purchase; nothing in the app calls that.

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    #region Enums

    /// <summary>
    /// Kind of product.
    /// </summary>
    public enum ItemType
    {
        InAppPurchase
    }

    /// <summary>
    /// State of a purchase.
    /// </summary>
    public enum PurchaseState
    {
        Purchased,
        PaymentPending
    }

    /// <summary>
    /// Why the store refused a request.
    /// </summary>
    public enum PurchaseError
    {
        AppStoreUnavailable,
        BillingUnavailable,
        PaymentInvalid,
        PaymentNotAllowed,
        ProductRequestFailed,
        RestoreFailed,
        ServiceUnavailable,
        InvalidProduct,
        DeveloperError,
        ItemUnavailable,
        AlreadyOwned,
        UserCancelled,
        GeneralError
    }

    #endregion

    #region Data

    /// <summary>
    /// A product of the store with its price.
    /// </summary>
    public class InAppBillingProduct
    {
        /// <summary>
        /// Price in millionths of the currency unit.
        /// </summary>
        public long MicrosPrice { get; set; }

        /// <summary>
        /// Price as the store shows it.
        /// </summary>
        public string LocalizedPrice { get; set; }

        /// <summary>
        /// ISO 4217 code of the currency.
        /// </summary>
        public string CurrencyCode { get; set; }
    }

    /// <summary>
    /// A purchase the user holds.
    /// </summary>
    public class InAppBillingPurchase
    {
        public PurchaseState State { get; set; }

        /// <summary>
        /// Whether the app has acknowledged the purchase; the store refunds one that stays unacknowledged.
        /// </summary>
        public bool IsAcknowledged { get; set; }

        public string PurchaseToken { get; set; }

        public DateTime TransactionDateUtc { get; set; }
    }

    /// <summary>
    /// A request the store refused.
    /// </summary>
    public class InAppBillingPurchaseException : Exception
    {
        public PurchaseError PurchaseError { get; }

        public InAppBillingPurchaseException(PurchaseError error)
            : base("Purchase error: " + error)
        {
            PurchaseError = error;
        }
    }

    #endregion

    #region Service

    /// <summary>
    /// The billing service.
    /// </summary>
    public interface IInAppBilling
    {
        Task<bool> ConnectAsync(bool enablePendingPurchases);

        Task DisconnectAsync();

        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);

        Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);

        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType);

        Task<bool> AcknowledgePurchaseAsync(string purchaseToken);
    }

    /// <summary>
    /// Entry point of the plugin.
    /// </summary>
    public static class CrossInAppBilling
    {
        static readonly InAppBillingStore store = new InAppBillingStore();

        /// <summary>
        /// The billing service of this device.
        /// </summary>
        public static IInAppBilling Current
        {
            get { return store; }
        }

        /// <summary>
        /// For tests only; the app never calls it. Gives the user a purchase of the product, as if it had been bought
        /// in the store, and returns it. The store then lists it, acknowledges it (when Purchased) and refuses to sell
        /// the product again (AlreadyOwned).
        /// </summary>
        public static InAppBillingPurchase AddPurchaseForTest(string productId, PurchaseState state, bool isAcknowledged, DateTime transactionDateUtc)
        {
            var purchase = new InAppBillingPurchase
            {
                State = state,
                IsAcknowledged = isAcknowledged,
                PurchaseToken = Guid.NewGuid().ToString("N"),
                TransactionDateUtc = transactionDateUtc
            };
            store.Purchases.Add((productId, purchase));
            return purchase;
        }

        /// <summary>
        /// For tests only; the app never calls it. Takes back every purchase AddPurchaseForTest gave, so the store is
        /// again that of a user who does not pay.
        /// </summary>
        public static void RemovePurchasesForTest()
        {
            store.Purchases.Clear();
        }
    }

    /// <summary>
    /// The store as a user who does not pay meets it. Every answer is ready at once, so the caller's code after an
    /// await goes on in the caller's thread (the game thread), as the callers expect.
    /// </summary>
    class InAppBillingStore : IInAppBilling
    {
        /// <summary>
        /// Price of every product: 2.99 US dollars.
        /// </summary>
        const long MicrosPrice = 2990000;
        const string CurrencyCode = "USD";

        /// <summary>
        /// Purchases the user holds (only a test adds any), with the product each is of.
        /// </summary>
        public readonly List<(string ProductId, InAppBillingPurchase Purchase)> Purchases = new List<(string, InAppBillingPurchase)>();

        public Task<bool> ConnectAsync(bool enablePendingPurchases)
        {
            return Task.FromResult(true);
        }

        public Task DisconnectAsync()
        {
            return Task.CompletedTask;
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            return Task.FromResult<IEnumerable<InAppBillingPurchase>>(Purchases.Select(p => p.Purchase).ToList());
        }

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
        {
            var products = productIds.Select(id => new InAppBillingProduct
            {
                MicrosPrice = MicrosPrice,
                LocalizedPrice = "$" + (MicrosPrice / 1000000m).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture),
                CurrencyCode = CurrencyCode
            }).ToList();
            return Task.FromResult<IEnumerable<InAppBillingProduct>>(products);
        }

        /// <summary>
        /// The user does not complete the payment, so the store answers UserCancelled; a product the user already
        /// holds is refused with AlreadyOwned.
        /// </summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType)
        {
            var error = Purchases.Any(p => p.ProductId == productId) ? PurchaseError.AlreadyOwned : PurchaseError.UserCancelled;
            return Task.FromException<InAppBillingPurchase>(new InAppBillingPurchaseException(error));
        }

        /// <summary>
        /// True when the token is of a held, Purchased purchase, which is then acknowledged; false otherwise (always,
        /// for a user who holds nothing).
        /// </summary>
        public Task<bool> AcknowledgePurchaseAsync(string purchaseToken)
        {
            var held = Purchases.Select(p => p.Purchase).FirstOrDefault(p => p.PurchaseToken == purchaseToken && p.State == PurchaseState.Purchased);
            if (held == null)
                return Task.FromResult(false);

            held.IsAcknowledged = true;
            return Task.FromResult(true);
        }
    }

    #endregion
}
