/*
 * Wraps the Windows Store API for a desktop app's language add-ons: it lists them, buys them,
 * records their fulfillment and reads licenses and subscriptions. The constructor binds one
 * StoreContext to the process's main window, and every method then shares that context.
 * GetProductForCurrentRegion keeps only products whose CustomDeveloperData lists the configured
 * region, parses each into a StoreProductInfo, and groups them by category. ChargePurchasedAddon
 * and FulfillPastPurchase share a flow: get an access token, turn it into a customer collections
 * id, ask a backend to charge or list orders, then report consumable fulfillment to the Store.
 */
using Evritra.Voice.VoiceViewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Windows.Services.Store;
using WinRT;
using Evritra.Voice.Common;

namespace Evritra.Voice.IAP.IAP
{
    /// <summary>
    /// Holds one StoreContext for its lifetime, so each instance is tied to the window handle
    /// captured when it was built.
    /// </summary>
    public class LanguageIAP
    {
        /// <summary>
        /// Shared by every Store call below; it is assigned once in the constructor.
        /// </summary>
        StoreContext _storeContext = null;
        IInitializeWithWindow _initWindow = null;
        /// <summary>
        /// Compared with the lowercased entries of each product's available_region list, so only a
        /// lowercase value can match.
        /// </summary>
        private string _purchaseRegion;

        /// <summary>
        /// Desktop processes must give the StoreContext an owner window through
        /// IInitializeWithWindow before any purchase dialog can appear.
        /// </summary>
        public LanguageIAP(string region)
        {
            _storeContext = StoreContext.GetDefault();
            _initWindow = _storeContext.As<IInitializeWithWindow>();
            // The handle is read once here, so the instance stays bound to whatever main window
            // handle the process reports at construction time.
            _initWindow.Initialize(Process.GetCurrentProcess().MainWindowHandle);
            _purchaseRegion = region;
        }

        /// <summary>
        /// GetProductForCurrentApp
        /// </summary>
        /// <returns></returns>
        public async Task<ObservableCollection<ObservableCollection<StoreProductInfo>>> GetProductForCurrentRegion()
        {
            // Associated add-ons of all three consumable and durable kinds are fetched; region
            // filtering happens afterwards, on the client.
            string[] productKinds = new string[] { "Consumable", "Durable", "UnmanagedConsumable" };

            var addOns = await _storeContext.GetAssociatedStoreProductsAsync(productKinds);
            if (addOns.ExtendedError != null)
            {
                Logger.Instance.Error("LanguageIAP", "GetProductForCurrentRegion",
                    $"Add on is null add message: {addOns.ExtendedError}");
                // Callers get null both on a Store error and, through ProductsGroup, when no
                // product passes the region filter.
                return null;
            }

            ObservableCollection<StoreProductInfo> storeProducts = new ObservableCollection<StoreProductInfo>();
            foreach (KeyValuePair<string, StoreProduct> item in addOns.Products)
            {
                StoreProduct product = item.Value;
                Logger.Instance.Info("LanguageIAP", "GetProductForCurrentRegion", "Current region: " + _purchaseRegion
                    + ", Product info: " + product.Title);
                // Products without ExtendedJsonData are skipped, because both the region check and
                // the parser read that JSON.
                if(product != null && product.ExtendedJsonData != null)
                {
                    // A product is kept only if at least one of its SKUs lists _purchaseRegion;
                    // any JSON error counts as not supported.
                    var states = CheckRegionSupport(_purchaseRegion, product.ExtendedJsonData);
                    if(states)
                    {
                        var pruductInfo = StoreProductParser(product);
                        if (pruductInfo != null)
                        {
                            storeProducts.Add(pruductInfo);
                        }
                    }
                    else
                    {
                        Logger.Instance.Error("LanguageIAP", "GetProductForCurrentRegion", "Region not match with client custom. Current region: " + _purchaseRegion);
                    }
                }
            }

            // Turns the flat list into per-category groups; an empty list becomes null here.
            return ProductsGroup(storeProducts);
        }

        /// <summary>
        /// Request to Buy a Consumable Add-on
        /// </summary>
        /// <param name="storeId"></param>
        public async Task<StorePurchaseStatus> PurchaseAddOnAsync(string storeId)
        {
            // The purchase dialog is opened through the context initialized with the main window
            // handle.
            var purchaseResult = await _storeContext.RequestPurchaseAsync(storeId);

            switch (purchaseResult.Status)
            {
                case StorePurchaseStatus.Succeeded:
                    break;

                case StorePurchaseStatus.AlreadyPurchased:
                    break;

                case StorePurchaseStatus.NotPurchased:
                    break;

                case StorePurchaseStatus.NetworkError:
                    break;

                case StorePurchaseStatus.ServerError:
                    break;

                default:
                    break;
            }

            // The Store status is passed back unchanged; the switch above does not alter it.
            return purchaseResult.Status;
        }

        //After a purchase succeeds, if the add-on is consumable, client needs to report that they've delivered the add-on to the customer.
        //If you are able, Microsoft suggests that you get a receipt from your service that you can show in this app. Consumables cannot be restored if they are purchased again later.
        //When a purchase is successful, you would use something like the following to report the delivery of the add-on:
        //https://docs.microsoft.com/en-us/windows/uwp/monetize/in-app-purchases-and-trials#reporting-fulfillment-of-consumables
        public async Task<Tuple<bool, string>> ChargePurchasedAddon(string productStoreId)
        {
            // The token response is expected to carry an mstoken field, which becomes the service
            // ticket for the collections id.
            var token = await VoiceViewModel.CuiRequestAgent.GetADAccessToken();
            var response = token.DeserializeByJsonNet<MSCollectionTokenResp>();
            if(!string.IsNullOrWhiteSpace(response?.mstoken))
            {
                // "LanguageAssist" is passed as the publisher user id; the call is retried once
                // when it yields an empty id.
                var userPurchaseId = await _storeContext.GetCustomerCollectionsIdAsync(
                    response.mstoken, "LanguageAssist");
                if (string.IsNullOrEmpty(userPurchaseId))
                {
                    userPurchaseId = await _storeContext.GetCustomerCollectionsIdAsync(
                        response.mstoken, "LanguageAssist");
                }
                if (string.IsNullOrEmpty(userPurchaseId))
                {
                    // Item1 of the returned tuple is success; Item2 carries the raw backend reply
                    // only when that reply could not be parsed.
                    return new Tuple<bool, string>(false, "");
                }

                //make charge request.
                string chargeRes = await VoiceViewModel.CuiRequestAgent.RequestPurchaseCharge(
                    "{\"token\":\"" + response.mstoken + "\", \"storeIdKey\":\"" + userPurchaseId
                    + "\", \"productId\":\"" + productStoreId + "\"}");

                if (string.IsNullOrEmpty(chargeRes))
                {
                    return new Tuple<bool, string>(false, "");
                }

                Logger.Instance.Info("LanguageIAP", "ChargePurchasedAddon", "Charge info " + chargeRes);

                try
                {
                    var jChargeRes = Newtonsoft.Json.Linq.JObject.Parse(chargeRes);
                    // Only a code of exactly "10000" leads to fulfillment; any other code, or a
                    // reply with no code, falls through to the final false result.
                    if (jChargeRes != null && jChargeRes["code"] != null)
                    {
                        //process result(1+10000)
                        if (jChargeRes["code"].ToString() == "10000")
                        {
                            //calling fulfillment.
                            var trackingId = Guid.NewGuid();
                            // Reports a quantity of 1 under a new tracking id; the one retry
                            // reuses that same id, so both calls describe the same fulfillment.
                            StoreConsumableResult result = await _storeContext.ReportConsumableFulfillmentAsync(productStoreId, 1, trackingId);
                            // A retry happens only when a result came back with a non-success
                            // status; a null result goes straight to the failure branch.
                            if (result != null && result.Status != StoreConsumableStatus.Succeeded)
                            {
                                result = await _storeContext.ReportConsumableFulfillmentAsync(productStoreId, 1, trackingId);
                            }

                            if (result == null || result.Status != StoreConsumableStatus.Succeeded)
                            {
                                Logger.Instance.Info("LanguageIAP", "ChargePurchasedAddon", $"ReportConsumableFulfillmentAsync Error {result?.ExtendedError}");
                                return new Tuple<bool, string>(false, "");
                            }
                            Logger.Instance.Info("LanguageIAP", "ChargePurchasedAddon", $"ReportConsumableFulfillmentAsync return {result.Status}");
                            return new Tuple<bool, string>(true, "");
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance.Error("LanguageIAP", "ChargePurchasedAddon", e.Message);
                    // Unlike the other failure paths, this one returns the raw charge reply so the
                    // caller can inspect it.
                    return new Tuple<bool, string>(false, chargeRes);
                }
            }
            return new Tuple<bool, string>(false, "");
        }

        /// <summary>
        /// Fulfill consumable purchases that have not yet been fulfilled
        /// </summary>
        /// <returns></returns>
        public async Task<PurchaseFulfillResult> FulfillPastPurchase()
        {
            // Stays FulfilledAll unless an order fails below, so a reply whose JSON has no "items"
            // key also ends as FulfilledAll.
            PurchaseFulfillResult fulfillResult = PurchaseFulfillResult.FulfilledAll;
            var token = await VoiceViewModel.CuiRequestAgent.GetADAccessToken();
            var response = token.DeserializeByJsonNet<MSCollectionTokenResp>();
            if(!string.IsNullOrWhiteSpace(response?.mstoken))
            {
                var userPurchaseId = await _storeContext.GetCustomerCollectionsIdAsync(
                    response.mstoken, "LanguageAssist");
                if (string.IsNullOrEmpty(userPurchaseId))
                {
                    userPurchaseId = await _storeContext.GetCustomerCollectionsIdAsync(
                        response.mstoken, "LanguageAssist");
                }
                if (string.IsNullOrEmpty(userPurchaseId))
                {
                    return PurchaseFulfillResult.UnknownError;
                }

                // The backend is asked for this customer's orders that still need fulfilling; the
                // body has the same unescaped shape as the charge request.
                string fulfillRes = await VoiceViewModel.CuiRequestAgent.QueryAndFulfillAddon(
                    "{\"token\":\"" + response.mstoken + "\", \"storeIdKey\":\"" + userPurchaseId + "\"}");
                Logger.Instance.Info("LanguageIAP", "FulfillPastPurchase", "Fulfill orders:" + fulfillRes);

                if (!string.IsNullOrWhiteSpace(fulfillRes))
                {
                    try
                    {
                        var jFulfillRes = Newtonsoft.Json.Linq.JObject.Parse(fulfillRes);
                        if (jFulfillRes != null && jFulfillRes["items"] != null)
                        {
                            // An empty items array returns early with NoneNeedFulfill, just like
                            // an empty or blank reply.
                            if (jFulfillRes["items"].Count() == 0)
                            {
                                Logger.Instance.Info("LanguageIAP", "FulfillPastPurchase", "No order need to fulfill");
                                return PurchaseFulfillResult.NoneNeedFulfill;
                            }
                            // Every order is handled even after one fails, so a single failure
                            // marks the whole run FullfillFailed without stopping the rest.
                            for (int i = 0; i < jFulfillRes["items"].Count(); i++)
                            {
                                Logger.Instance.Info("LanguageIAP", "FulfillPastPurchase", $"Fulfill order:{jFulfillRes["items"][i]}");
                                var paymentStatus = jFulfillRes["items"][i]?["cui_payment_status"]?.ToString();
                                // Only orders whose cui_payment_status is exactly "success" are
                                // fulfilled; every other status counts as a failure.
                                if ("success".Equals(paymentStatus))
                                {
                                    var storeIdKey = jFulfillRes["items"][i]?["productId"]?.ToString();
                                    var trackingId = Guid.NewGuid();
                                    // The order's productId is used as the Store id, with quantity
                                    // 1 and one tracking id shared by the first attempt and its
                                    // single retry.
                                    StoreConsumableResult result = await _storeContext.ReportConsumableFulfillmentAsync(storeIdKey, 1, trackingId);
                                    if (result != null && result.Status != StoreConsumableStatus.Succeeded)
                                    {
                                        result = await _storeContext.ReportConsumableFulfillmentAsync(storeIdKey, 1, trackingId);
                                    }

                                    if (result == null || result.Status != StoreConsumableStatus.Succeeded)
                                    {
                                        Logger.Instance.Error("LanguageIAP", "FulfillPastPurchase", $"Fulfill result:{result?.Status}");
                                        fulfillResult = PurchaseFulfillResult.FullfillFailed;
                                    }
                                }
                                else
                                {
                                    fulfillResult = PurchaseFulfillResult.FullfillFailed;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A parse error is only logged, so the method returns whatever result had
                        // been built up before the exception.
                        Logger.Instance.Error("LanguageIAP", "FulfillPastPurchase", e.Message);
                    }
                }
                else
                {
                    Logger.Instance.Info("LanguageIAP", "FulfillPastPurchase", "No order need to fulfill");
                    return PurchaseFulfillResult.NoneNeedFulfill;
                }
            }
            else
            {
                // No usable mstoken means nothing could be queried at all, which is reported as
                // UnknownError.
                fulfillResult = PurchaseFulfillResult.UnknownError;
            }
            Logger.Instance.Info("LanguageIAP", "FulfillPastPurchase", $"return {fulfillResult}");
            return fulfillResult;
        }

        /// <summary>
        /// Parser product info to class.
        /// </summary>
        /// <param name="storeProduct"></param>
        /// <returns></returns>
        private StoreProductInfo StoreProductParser(StoreProduct product)
        {
            // Basic fields come straight from the StoreProduct; the category data is optional and
            // read only from the first SKU availability.
            StoreProductInfo productInfo = new StoreProductInfo();
            productInfo.StoreId = product.StoreId;
            productInfo.Description = product.Description;
            productInfo.Title = product.Title;

            productInfo.BasePrice = product.Price.FormattedBasePrice;
            productInfo.DisplayPrice = product.Price.FormattedPrice;
            // Compares the formatted price strings, so for example a base price of "$9.99" with a
            // formatted price of "$4.99" gives IsDiscount true.
            productInfo.IsDiscount = product.Price.FormattedBasePrice != product.Price.FormattedPrice;

            // CustomDeveloperData is itself a JSON string embedded in ExtendedJsonData, so it is
            // parsed a second time below.
            var CustomDeveloperData = JObject.Parse(product.ExtendedJsonData)["DisplaySkuAvailabilities"]?[0]?["Sku"]
                ?["Properties"]?["CustomDeveloperData"].ToString();
            // Without developer data, Category stays unset, and ProductsGroup then puts such
            // products in a group with a null key.
            if (string.IsNullOrEmpty(CustomDeveloperData))
            {
                return productInfo;
            }

            var jObCustomDeveloperData = JObject.Parse(CustomDeveloperData);
            productInfo.Category = jObCustomDeveloperData["category"]?.ToString();
            productInfo.Header = jObCustomDeveloperData["header"]?.ToString();

            // Example: {"category":"A","category_order":["x","y"]} gives Category "A" and
            // CategoryOrder ["x","y"], in their listed order.
            if (jObCustomDeveloperData["category_order"] != null)
            {
                productInfo.CategoryOrder = new List<string>();
                foreach (var value in jObCustomDeveloperData["category_order"])
                {
                    productInfo.CategoryOrder.Add(value.ToString());
                }
            }
            return productInfo;
        }

        /// <summary>
        /// Scans every DisplaySkuAvailabilities entry and returns true on the first
        /// available_region value that matches; missing arrays, empty developer data and any
        /// exception all lead to false.
        /// </summary>
        private bool CheckRegionSupport(string region, string ExtendedJsonData)
        {
            try
            {
                JObject json = JObject.Parse(ExtendedJsonData);
                if (json == null)
                {
                    Logger.Instance.Info("LanguageIAP", "CheckRegionSupport", "error message: " + ExtendedJsonData);
                    return false;
                }

                var skuInfoArray = json["DisplaySkuAvailabilities"];
                if (skuInfoArray == null)
                {
                    return false;
                }

                for (int i = 0; i < skuInfoArray.Count(); i++)
                {
                    // SKUs without CustomDeveloperData are skipped instead of failing the product,
                    // so another SKU can still match.
                    var CustomDeveloperData = skuInfoArray[i]["Sku"]?["Properties"]?["CustomDeveloperData"]?.ToString();
                    
                    if (string.IsNullOrWhiteSpace(CustomDeveloperData))
                    {
                        continue;
                    }

                    var jOb = JObject.Parse(CustomDeveloperData);

                    if (jOb["available_region"] != null)
                    {
                        foreach (var item in jOb["available_region"])
                        {
                            // Example: available_region ["US","cn"] with region "us" lowercases
                            // "US" to "us" and returns true.
                            var avaggRegion = item.ToString()?.ToLower();
                            if (avaggRegion == region)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Turns ProductKind flags into the kind strings the Store query methods take, always in
        /// this fixed order.
        /// </summary>
        private string[] GetProductKinds(ProductKind productKind)
        {
            List<string> strings = new List<string>();
            // Example: Consumable | Durable yields ["Consumable","Durable"].
            if ((productKind & ProductKind.Application) == ProductKind.Application)
            {
                strings.Add("Application");
            }
            if ((productKind & ProductKind.Consumable) == ProductKind.Consumable)
            {
                strings.Add("Consumable");
            }
            if ((productKind & ProductKind.Durable) == ProductKind.Durable)
            {
                strings.Add("Durable");
            }
            if ((productKind & ProductKind.UnmanagedConsumable) == ProductKind.UnmanagedConsumable)
            {
                strings.Add("UnmanagedConsumable");
            }
            if ((productKind & ProductKind.Game) == ProductKind.Game)
            {
                strings.Add("Game");
            }

            return strings.ToArray();
        }

        /// <summary>
        /// Returns null for a null or empty input; otherwise it returns one ObservableCollection
        /// per Category value.
        /// </summary>
        private ObservableCollection<ObservableCollection<StoreProductInfo>> ProductsGroup(ObservableCollection<StoreProductInfo> storeProducts)
        {
            Logger.Instance.Info("LanguageIAP", "ProductsGroup", "Begin");
            if (storeProducts == null || storeProducts.Count <= 0)
            {
                return null;
            }

            ObservableCollection<ObservableCollection<StoreProductInfo>> productsGroup = new ObservableCollection<ObservableCollection<StoreProductInfo>>();
            // GroupBy keeps groups in the order their keys first appear, and it accepts a null
            // Category as a key.
            IEnumerable<IGrouping<string, StoreProductInfo>> result = storeProducts.GroupBy<StoreProductInfo, string>(p => p.Category);
            // The category of the first product decides which group goes to the front of the
            // result.
            var current = storeProducts.FirstOrDefault()?.Category;
            foreach (IGrouping<string, StoreProductInfo> grouping in result)
            {
                // BasePrice is the formatted price string, so items inside a group are ordered as
                // text, not as numbers.
                var list = grouping.OrderBy(p => p.BasePrice);

                if (list == null)
                {
                    continue;
                }

                productsGroup.Add(list.ToObservableCollection());
                // When the just-added group has the first product's category and other groups are
                // already present, it is moved to index 0.
                if (grouping.Key == current)
                {
                    if (productsGroup.Count > 1)
                    {
                        productsGroup.Move(productsGroup.Count - 1, 0);
                    }
                }
            }

            Logger.Instance.Info("LanguageIAP", "ProductsGroup", "End");
            return productsGroup;
        }


        /// <summary>
        /// Get user purchase id(this id is unique for user).
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetPurchaseIdAsync()
        {
            // Uses a fixed ticket string with the "LanguageAssist" publisher user id, not a token
            // fetched at runtime.
            var userPurchaseId = await _storeContext.GetCustomerPurchaseIdAsync(
                "<SERVICE_TICKET>",
                "LanguageAssist");

            return userPurchaseId;
        }

        public async Task<string> GetCollectionIdAsync(string storeId)
        {
            // Client needs to call this API to retrieve the customer's MicrosoftStoreUserId first to avoid direct PII transmission.
            var mstoken = storeId ??
                "<SERVICE_TICKET>";
            var collectionId = await _storeContext.GetCustomerCollectionsIdAsync(mstoken, "LanguageAssist");
            return collectionId;
        }

        public async Task<StoreProduct> GetAppInfoAsync()
        {
            var result = await _storeContext.GetStoreProductForCurrentAppAsync();
            // Returns null when the query result itself is null.
            return result?.Product ?? null;
        }

        /// <summary>
        /// Get store product info by IDs
        /// </summary>
        /// <param name="productKind"></param>
        /// <param name="storeIds"></param>
        /// <returns></returns>
        public async Task<List<StoreProduct>> GetProductInfoAsync(ProductKind productKind, string[] storeIds)
        {
            // The ProductKind flags are converted to strings, and only the given store ids of
            // those kinds are looked up.
            string[] productKinds = GetProductKinds(productKind);
            StoreProductQueryResult queryResult = await this._storeContext.GetStoreProductsAsync(productKinds, storeIds);
            if (queryResult.ExtendedError != null)
            {
                // Null tells the caller the query failed; an empty list means it succeeded but
                // nothing matched.
                return null;
            }
            List<StoreProduct> storeProducts = new List<StoreProduct>();
            foreach (KeyValuePair<string, StoreProduct> item in queryResult.Products)
            {
                StoreProduct storeProduct = item.Value;
                // Null products in the map are dropped, so the list may be shorter than the map.
                if (storeProduct != null)
                {
                    storeProducts.Add(storeProduct);
                }
            }
            return storeProducts;
        }

        /// <summary>
        /// Get user collections(non-consumable/subscriptions and so on)
        /// </summary>
        /// <param name="productKind"></param>
        /// <returns></returns>
        public async Task<List<StoreProduct>> GetUserCollectionAsync(ProductKind productKind)
        {
            string[] productKinds = GetProductKinds(productKind);
            // Lists the user's owned products of the requested kinds; the error and null-entry
            // handling match GetProductInfoAsync.
            var queryResult = await _storeContext.GetUserCollectionAsync(productKinds);
            if (queryResult.ExtendedError != null)
            {
                return null;
            }

            List<StoreProduct> storeProducts = new List<StoreProduct>();
            foreach (KeyValuePair<string, StoreProduct> item in queryResult.Products)
            {
                StoreProduct storeProduct = item.Value;
                if (storeProduct != null)
                {
                    storeProducts.Add(storeProduct);
                }
            }
            return storeProducts;
        }

        /// <summary>
        /// Get app's licenses for the current user.
        /// </summary>
        /// <returns></returns>
        public async Task<List<StoreLicense>> GetLicenseInfoAsync()
        {
            // Only add-on licenses are collected; the license of the app itself is not part of the
            // returned list.
            var appLicense = await this._storeContext.GetAppLicenseAsync();
            if (appLicense == null)
            {
                return null;
            }

            var storeLicenses = new List<StoreLicense>();
            foreach (var item in appLicense.AddOnLicenses)
            {
                StoreLicense storelicense = item.Value;
                if (storelicense != null)
                {
                    storeLicenses.Add(storelicense);
                }
            }
            return storeLicenses;
        }

        /// <summary>
        /// Consume the user's consumable Add-on quantity
        /// </summary>
        /// <param name="addOnStoreId"></param>
        /// <param name="quantity"></param>
        /// <returns></returns>
        public async Task<bool> ConsumeAddOnAsync(string addOnStoreId, uint quantity, Guid trackingId = new Guid())
        {
            // When the caller passes no tracking id, the default empty Guid is replaced by a fresh
            // one, so each call is tracked on its own.
            if (trackingId.Equals(new Guid()))
            {
                trackingId = Guid.NewGuid();
            }
            StoreConsumableResult result = await this._storeContext.ReportConsumableFulfillmentAsync(addOnStoreId, quantity, trackingId);
            // An extended error returns false before the status is looked at.
            if (result.ExtendedError != null)
            {
                return false;
            }

            switch (result.Status)
            {
                // Succeeded is the only status that returns true.
                case StoreConsumableStatus.Succeeded:
                    return true;

                case StoreConsumableStatus.InsufficentQuantity:
                    return false;

                case StoreConsumableStatus.NetworkError:
                    return false;

                case StoreConsumableStatus.ServerError:
                    return false;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Get the amount of the Add-On that is remaining in the app.
        /// </summary>
        /// <param name="addOnStoreId"></param>
        /// <returns></returns>
        public async Task<uint> GetRemainingBalance(string addOnStoreId)
        {
            // A blank id returns 0 without calling the Store, so 0 cannot tell an empty balance
            // apart from a bad id.
            if (string.IsNullOrWhiteSpace(addOnStoreId))
            {
                return 0;
            }

            var result = await _storeContext.GetConsumableBalanceRemainingAsync(addOnStoreId);
            if (result.ExtendedError != null)
            {
                return 0;
            }

            switch (result.Status)
            {
                case StoreConsumableStatus.Succeeded:
                    break;

                case StoreConsumableStatus.InsufficentQuantity:
                    break;

                case StoreConsumableStatus.NetworkError:
                    break;

                case StoreConsumableStatus.ServerError:
                    break;

                default:
                    break;
            }

            // BalanceRemaining is returned whatever the status is; only an extended error forces
            // 0.
            return result.BalanceRemaining;
        }

        public async Task<bool> SetupSubscriptionInfoAsync(string subscriptionStoreId)
        {
            // An active license for the subscription ends the check early with true.
            bool isUserHasSubscription = await CheckIfUserHasSubscriptionAsync(subscriptionStoreId);
            if (isUserHasSubscription)
            {
                return true;
            }

            var Product = await GetSubscriptionProductAsync(subscriptionStoreId);
            // False comes back only when no associated Durable product has this exact StoreId; in
            // every other case the result is true.
            if (Product == null)
            {
                return false;
            }
            // Reads the first SKU, so the product is expected to have at least one SKU.
            bool hasTrialPeriod = Product.Skus[0].SubscriptionInfo.HasTrialPeriod;

            return true;
        }

        public async Task GetSubscriptionsInfoAsync()
        {
            // Subscriptions are looked up among the associated Durable products and recognized by
            // each SKU's IsSubscription flag.
            var queryResult = await _storeContext.GetAssociatedStoreProductsAsync(GetProductKinds(ProductKind.Durable)); // Get Subscription store ID
            if (queryResult.ExtendedError != null)
            {
                return;
            }

            foreach (KeyValuePair<string, StoreProduct> item in queryResult.Products)
            {
                foreach (StoreSku sku in item.Value.Skus)
                {
                    if (sku.IsSubscription)
                    {
                        var billingPeriodUnit = sku.SubscriptionInfo.BillingPeriodUnit; // Unit of billing... days/weeks/months/years/Forever
                        var billingPeriod = sku.SubscriptionInfo.BillingPeriod; // Number of billing period units
                    }
                }
            }
        }

        /// <summary>
        /// Checks if user has a given subscription
        /// </summary>
        /// <param name="subscriptionStoreId">StoreID of given subscription</param>
        /// <returns></returns>
        public async Task<bool> CheckIfUserHasSubscriptionAsync(string subscriptionStoreId)
        {
            // We SHOULD check if the user has a given subscription (OEM specific to minimize errors and maximize uptime)
            StoreAppLicense appLicense = await _storeContext.GetAppLicenseAsync();  // Get license info for user
            // Every add-on license is scanned; the first active one whose SKU id starts with the
            // given id wins.
            foreach (KeyValuePair<string, StoreLicense> item in appLicense.AddOnLicenses)
            {
                StoreLicense license = item.Value;
                //check if user has said subscription already to minimze error calls once we link multiple subscriptions with Language Assist
                if (license.SkuStoreId.StartsWith(subscriptionStoreId) && license.IsActive)
                {
                    return true;
                }
            }
            return false;
        }

        private async Task<StoreProduct> GetSubscriptionProductAsync(string subscriptionStoreId)
        {
            // Uses the same Durable query as GetSubscriptionsInfoAsync and returns null on a Store
            // error.
            var queryResult = await _storeContext.GetAssociatedStoreProductsAsync(GetProductKinds(ProductKind.Durable)); // Get Subscription store ID
            if (queryResult.ExtendedError != null)
            {
                return null;
            }

            // Iterate through all subs.
            foreach (KeyValuePair<string, StoreProduct> item in queryResult.Products)
            {
                StoreProduct Product = item.Value;
                // Unlike the license check, this requires an exact StoreId match.
                if (Product.StoreId == subscriptionStoreId)
                {
                    return Product;
                }
            }
            return null;
        }

        /// <summary>
        /// Prompts user to purchase
        /// </summary>
        /// <param name="storeProduct">Product for purchase</param>
        /// <returns></returns>
        public async Task PromptUserToPurchaseAsync(Windows.Services.Store.StoreProduct storeProduct)
        {
            // Opens the purchase flow on the product object itself instead of calling the
            // context's RequestPurchaseAsync with a store id.
            var purchaseResult = await storeProduct.RequestPurchaseAsync();
            var purchaseErrorMessage = string.Empty;
            if (purchaseResult.ExtendedError != null)
                purchaseErrorMessage = purchaseResult.ExtendedError.Message;

            // handle purchase result
            switch (purchaseResult.Status)
            {
                case StorePurchaseStatus.Succeeded:
                    break;

                case StorePurchaseStatus.AlreadyPurchased:
                    break;

                case StorePurchaseStatus.NotPurchased:
                    //NO-OP
                    break;

                case StorePurchaseStatus.NetworkError:
                    break;

                case StorePurchaseStatus.ServerError:
                    break;

                default:
                    break;
            }
        }
    }
}
