// Stand-in for the Microsoft Store's WinRT API (Windows.Services.Store), which needs Windows, a
// Store-associated app and the Store itself: only the members LanguageIAP calls. Test-only: it is
// compiled with a second copy of 009's files in Store.Tests.csproj, never into the 009 product.
// It answers unpaid: nobody is signed in (no collections id), no purchase goes through, the
// catalogue, the user's collection and the add-on licences are empty, balances are 0 and a
// fulfilment is refused. Only a test's own call (SignInForTest, BuyForTest) changes that.
using Evritra.Voice.IAP.IAP;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Windows.Services.Store
{
    public enum StorePurchaseStatus
    {
        Succeeded,
        AlreadyPurchased,
        NotPurchased,
        NetworkError,
        ServerError
    }

    public enum StoreConsumableStatus
    {
        Succeeded,
        InsufficentQuantity,
        NetworkError,
        ServerError
    }

    public enum StoreDurationUnit
    {
        Minute,
        Hour,
        Day,
        Week,
        Month,
        Year
    }

    public class StorePrice
    {
        public string FormattedBasePrice { get; set; }
        public string FormattedPrice { get; set; }
    }

    public class StoreSubscriptionInfo
    {
        public bool HasTrialPeriod { get; set; }
        public StoreDurationUnit BillingPeriodUnit { get; set; }
        public uint BillingPeriod { get; set; }
    }

    public class StoreSku
    {
        public bool IsSubscription { get; set; }
        public StoreSubscriptionInfo SubscriptionInfo { get; set; }
    }

    public class StoreProduct
    {
        public string StoreId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ExtendedJsonData { get; set; }
        public StorePrice Price { get; set; }
        public IReadOnlyList<StoreSku> Skus { get; set; } = new List<StoreSku>();

        /// <summary>
        /// No purchase dialog can be shown here, so nothing is bought.
        /// </summary>
        public Task<StorePurchaseResult> RequestPurchaseAsync()
        {
            return Task.FromResult(new StorePurchaseResult { Status = StorePurchaseStatus.NotPurchased });
        }
    }

    public class StoreProductQueryResult
    {
        public IReadOnlyDictionary<string, StoreProduct> Products { get; set; } = new Dictionary<string, StoreProduct>();
        public Exception ExtendedError { get; set; }
    }

    public class StoreProductResult
    {
        public StoreProduct Product { get; set; }
    }

    public class StorePurchaseResult
    {
        public StorePurchaseStatus Status { get; set; }
        public Exception ExtendedError { get; set; }
    }

    public class StoreConsumableResult
    {
        public StoreConsumableStatus Status { get; set; }
        public uint BalanceRemaining { get; set; }
        public Exception ExtendedError { get; set; }
    }

    public class StoreLicense
    {
        public string SkuStoreId { get; set; }
        public bool IsActive { get; set; }
    }

    public class StoreAppLicense
    {
        public IReadOnlyDictionary<string, StoreLicense> AddOnLicenses { get; set; } = new Dictionary<string, StoreLicense>();
    }

    public class StoreContext : IInitializeWithWindow
    {
        private string _collectionsId = "";
        private readonly Dictionary<string, uint> _balances = new Dictionary<string, uint>();

        public static StoreContext GetDefault()
        {
            return new StoreContext();
        }

        /// <summary>
        /// No purchase dialog is shown here, so there is nothing to give the owner window to.
        /// </summary>
        public void Initialize(IntPtr hwnd)
        {
        }

        #region Test calls

        /// <summary>
        /// Signs a Store account in: its collections id is handed out from then on.
        /// </summary>
        public void SignInForTest(string collectionsId)
        {
            _collectionsId = collectionsId;
        }

        /// <summary>
        /// Records a bought, not yet fulfilled quantity of a consumable add-on.
        /// </summary>
        public void BuyForTest(string storeId, uint quantity)
        {
            _balances[storeId] = Balance(storeId) + quantity;
        }

        #endregion

        public Task<StoreProductQueryResult> GetAssociatedStoreProductsAsync(IEnumerable<string> productKinds)
        {
            return Task.FromResult(new StoreProductQueryResult());
        }

        public Task<StoreProductQueryResult> GetStoreProductsAsync(IEnumerable<string> productKinds, IEnumerable<string> storeIds)
        {
            return Task.FromResult(new StoreProductQueryResult());
        }

        public Task<StoreProductResult> GetStoreProductForCurrentAppAsync()
        {
            return Task.FromResult(new StoreProductResult());
        }

        public Task<StoreProductQueryResult> GetUserCollectionAsync(IEnumerable<string> productKinds)
        {
            return Task.FromResult(new StoreProductQueryResult());
        }

        public Task<StoreAppLicense> GetAppLicenseAsync()
        {
            return Task.FromResult(new StoreAppLicense());
        }

        public Task<StorePurchaseResult> RequestPurchaseAsync(string storeId)
        {
            return Task.FromResult(new StorePurchaseResult { Status = StorePurchaseStatus.NotPurchased });
        }

        public Task<string> GetCustomerCollectionsIdAsync(string serviceTicket, string publisherUserId)
        {
            return Task.FromResult(string.IsNullOrEmpty(serviceTicket) ? "" : _collectionsId);
        }

        public Task<string> GetCustomerPurchaseIdAsync(string serviceTicket, string publisherUserId)
        {
            return Task.FromResult(string.IsNullOrEmpty(serviceTicket) ? "" : _collectionsId);
        }

        /// <summary>
        /// Draws the quantity from what was bought; with too little left nothing is drawn.
        /// </summary>
        public Task<StoreConsumableResult> ReportConsumableFulfillmentAsync(string productStoreId, uint quantity, Guid trackingId)
        {
            uint balance = Balance(productStoreId);
            var result = new StoreConsumableResult { Status = StoreConsumableStatus.InsufficentQuantity, BalanceRemaining = balance };
            if (quantity > 0 && quantity <= balance)
            {
                _balances[productStoreId] = balance - quantity;
                result.Status = StoreConsumableStatus.Succeeded;
                result.BalanceRemaining = balance - quantity;
            }
            return Task.FromResult(result);
        }

        public Task<StoreConsumableResult> GetConsumableBalanceRemainingAsync(string productStoreId)
        {
            return Task.FromResult(new StoreConsumableResult { Status = StoreConsumableStatus.Succeeded, BalanceRemaining = Balance(productStoreId) });
        }

        private uint Balance(string storeId)
        {
            uint balance;
            return storeId != null && _balances.TryGetValue(storeId, out balance) ? balance : 0;
        }
    }
}
