/*
 * Wraps the in-app billing plugin to list store products, read the user's purchases, buy products
 * or subscriptions, and check whether a product is owned. Every public method follows the same
 * path: give up at once with an empty list, null or false when billing is unsupported, connect,
 * make one or two store calls, then disconnect in a finally block. Billing exceptions go to
 * OnPurchaseException, which turns the error code into a localized message and logs it as an error
 * or a warning. Any other exception is logged as is. In every caught case the caller gets the same
 * empty, null or false result as a failed connection.
 */
using TelmeNia.Core.Utilities;
using TelmeNia.Shared.Core.EventLogger;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Plugin.InAppBilling;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.Models.Purchase
{
    /// <summary>
    /// Holds no per-call state, so one shared Instance can serve all billing calls. Each method
    /// opens and closes its own store connection.
    /// </summary>
    public class PurchaseManager : BaseModel
    {
        #region Singleton
        /// <summary>
        /// Stays null until Instance is first read. Assigning null through the setter makes the
        /// next read create a new manager.
        /// </summary>
        static PurchaseManager? _instance = null;
        /// <summary>
        /// Guards both lazy creation and replacement of _instance.
        /// </summary>
        static readonly object Lock = new object();
        public static PurchaseManager Instance
        {
            get
            {
                lock (Lock)
                {
                    // Doing the null check inside the lock means that concurrent first reads
                    // create only one manager.
                    _instance ??= new PurchaseManager();
                }
                return _instance;
            }
            set
            {
                // Assigning the reference already held returns without taking the lock.
                if (_instance == value)
                {
                    return;
                }
                lock (Lock)
                {
                    _instance = value;
                }
            }
        }
        #endregion

        #region Product Ids
        /// <summary>
        /// These are the ids passed to the store for the four support tiers, three numbered levels
        /// and a pro level.
        /// </summary>
        public const string P1ProductId = "com.appname.support.level1";
        public const string P2ProductId = "com.appname.support.level2";
        public const string P3ProductId = "com.appname.support.level3";
        public const string ProProductId = "com.appname.support.pro";
        #endregion

        #region Methodes
        /// <summary>
        /// Returns product details for the given ids, or an empty list when billing is unsupported,
        /// the connection fails, the store returns null, or an exception is caught.
        /// </summary>
        public async Task<List<InAppBillingProduct>> FetchProductsAsync(
            ItemType itemType = ItemType.InAppPurchase,
            string[]? productIds = null
            )
        {
            List<InAppBillingProduct> productsToReturn = [];
            // Unsupported platforms return before connecting, so the finally block never calls
            // DisconnectAsync for them.
            if (!CrossInAppBilling.IsSupported) return productsToReturn;
            IInAppBilling billing = CrossInAppBilling.Current;
            try
            {
                // A false result returns a new empty list. That return still passes through
                // finally, so DisconnectAsync runs even though no connection was made.
                bool connected = await billing.ConnectAsync();
                if (!connected)
                {
                    return [];
                }
                IEnumerable<InAppBillingProduct>? products;
                // A null id array becomes an empty array, so the plugin never receives null.
                if (productIds == null)
                {
                    products = await billing.GetProductInfoAsync(itemType, Array.Empty<string>());
                }
                else
                {
                    products = await billing.GetProductInfoAsync(itemType, productIds);
                }

                // A null result from the store becomes the empty list created above.
                return products?.ToList() ?? productsToReturn;

            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                // Something bad has occurred, this SHOULD only happen during development
                OnPurchaseException(purchaseEx);
            }
            catch (Exception ex)
            {
                // Something bad has occurred
                EventManager.Instance.LogError(ex);
            }
            finally
            {
                // This runs after every return inside try and after every caught exception. Each
                // connect attempt is therefore paired with one disconnect.
                await billing.DisconnectAsync();
            }

            // Reached only when one of the catch blocks handled an exception.
            return productsToReturn;
        }

        /// <summary>
        /// Lists the purchases the store reports for the given item type. It falls back to an empty
        /// list in the same cases as FetchProductsAsync.
        /// </summary>
        public async Task<List<InAppBillingPurchase>> GetPurchasesAsync(
            ItemType itemType = ItemType.InAppPurchase
            )
        {
            List<InAppBillingPurchase> productsToReturn = [];
            if (!CrossInAppBilling.IsSupported) return productsToReturn;
            IInAppBilling billing = CrossInAppBilling.Current;            
            try
            {
                // seems that IOS doesn't have history now anymore, so we need to use purchases
                bool connected = await billing.ConnectAsync();
                if (!connected)
                {
                    return productsToReturn;
                }
                IEnumerable<InAppBillingPurchase>? products = await billing.GetPurchasesAsync(itemType);
                // A null result is turned into the empty list, so callers never receive null.
                return products?.ToList() ?? productsToReturn;
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                // Something bad has occurred, this SHOULD only happen during development
                OnPurchaseException(purchaseEx);
            }
            catch (Exception ex)
            {
                // Something bad has occurred
                EventManager.Instance.LogError(ex);
            }
            finally
            {
                await billing.DisconnectAsync();
            }

            return productsToReturn;
        }

        /// <summary>
        /// Buys a product without consuming it. It returns the store's purchase object, or null
        /// when unsupported, not connected, or after a caught exception. A caller cannot tell these
        /// null cases apart.
        /// </summary>
        public async Task<InAppBillingPurchase?> PurchaseProductAsync(
            string productId, 
            ItemType itemType = ItemType.InAppPurchase, 
            string payload = ""
            )
        {
            if (!CrossInAppBilling.IsSupported) return null;
            IInAppBilling billing = CrossInAppBilling.Current;
            InAppBillingPurchase? purchase = null;
            try
            {
                bool connected = await billing.ConnectAsync();
                if (!connected)
                {
                    return null;
                }

                // An empty or null payload uses the overload that takes no payload.
                if (string.IsNullOrEmpty(payload))
                {
                    //try to purchase item
                    purchase = await billing.PurchaseAsync(productId, itemType);
                }
                else
                {
                    // then purchase requested item
                    purchase = await billing.PurchaseAsync(productId, itemType, payload);
                }
                // Only a purchase in the Purchased state is finalized, and only on Android. A null
                // purchase fails the state check and skips finalizing.
                if (purchase?.State == PurchaseState.Purchased && DeviceInfo.Platform == DevicePlatform.Android)
                {
                    await billing.FinalizePurchaseAsync(new[] { purchase.TransactionIdentifier });
                }

                // The purchase is returned in whatever state the store gave it, not only when it
                // is Purchased.
                return purchase;
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                // Something bad has occurred, this SHOULD only happen during development
                OnPurchaseException(purchaseEx);
            }
            catch (Exception ex)
            {
                // Something bad has occurred
                EventManager.Instance.LogError(ex);
            }
            finally
            {
                await billing.DisconnectAsync();
            }

            return null;
        }

        /// <summary>
        /// Like PurchaseProductAsync, but a successful purchase is consumed so the same product can
        /// be bought again.
        /// </summary>
        public async Task<InAppBillingPurchase?> PurchaseAndConsumeProductAsync(
            string productId,
            ItemType itemType = ItemType.InAppPurchase,
            string payload = ""
            )
        {
            if (!CrossInAppBilling.IsSupported) return null;
            IInAppBilling billing = CrossInAppBilling.Current;
            InAppBillingPurchase? purchase = null;
            try
            {
                bool connected = await billing.ConnectAsync();
                if (!connected)
                {
                    return null;
                }

                if (string.IsNullOrEmpty(payload))
                {
                    purchase = await billing.PurchaseAsync(productId, itemType);
                }
                else
                {
                    purchase = await billing.PurchaseAsync(productId, itemType, payload);
                }

                // The purchase is consumed first and then, on Android only, finalized. It is
                // returned whatever ConsumePurchaseAsync reports.
                if (purchase?.State == PurchaseState.Purchased)
                {
                    await billing.ConsumePurchaseAsync(purchase.ProductId, purchase.TransactionIdentifier);
                    if (DeviceInfo.Platform == DevicePlatform.Android)
                    {
                        await billing.FinalizePurchaseAsync(new[] { purchase.TransactionIdentifier });
                    }
                }

                return purchase;
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                // Something bad has occurred, this SHOULD only happen during development
                OnPurchaseException(purchaseEx);
            }
            catch (Exception ex)
            {
                // Something bad has occurred
                EventManager.Instance.LogError(ex);
            }
            finally
            {
                await billing.DisconnectAsync();
            }

            return null;
        }

        /// <summary>
        /// Buys a subscription. The item type defaults to Subscription, but a caller can override
        /// it.
        /// </summary>
        public async Task<InAppBillingPurchase?> PurchaseSubscriptionAsync(
            string productId, 
            ItemType itemType = ItemType.Subscription, 
            string payload = ""
            )
        {
            if (!CrossInAppBilling.IsSupported) return null;
            IInAppBilling billing = CrossInAppBilling.Current;

            InAppBillingPurchase? purchase = null;
            try
            {
                bool connected = await billing.ConnectAsync();
                if (!connected)
                {
                    return null;
                }
                if (string.IsNullOrEmpty(payload))
                {
                    purchase = await billing.PurchaseAsync(productId, itemType);
                }
                else
                {
                    purchase = await billing.PurchaseAsync(productId, itemType, payload);
                }

                // A null or not-yet-purchased result is returned as is, and so is any result on
                // Android. Only a Purchased result on other platforms goes on to consumption.
                if (purchase?.State != PurchaseState.Purchased || DeviceInfo.Platform == DevicePlatform.Android)
                {
                    return purchase;
                }

                // Outside Android the purchase is returned only when consumption reports success.
                // Otherwise the caller gets null, just as for a failed purchase.
                return await CrossInAppBilling.Current.ConsumePurchaseAsync(purchase.ProductId, purchase.TransactionIdentifier)
                    ? purchase
                    : null;
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                // Something bad has occurred, this SHOULD only happen during development
                OnPurchaseException(purchaseEx);
            }
            catch (Exception ex)
            {
                // Something bad has occurred
                EventManager.Instance.LogError(ex);
            }
            finally
            {
                await billing.DisconnectAsync();
            }

            return null;
        }

        /// <summary>
        /// Reports whether any purchase of the given item type has a matching product id. It
        /// returns false when unsupported, not connected, or after a caught exception.
        /// </summary>
        public async Task<bool> CheckIfItemIsPurchasedAsync(
            string productId, 
            ItemType itemType = ItemType.InAppPurchase
            )
        {
            if (!CrossInAppBilling.IsSupported) return false;
            IInAppBilling billing = CrossInAppBilling.Current;
            try
            {
                // seems that IOS doesn't have history now anymore, so we need to use purchases
                bool connected = await billing.ConnectAsync();
                if (!connected)
                {
                    return false;
                }
                IEnumerable<InAppBillingPurchase>? products = await billing.GetPurchasesAsync(itemType);

                // The purchase state is not checked, only the product id. The comparison with true
                // turns a null purchase list into false. For example, purchases of level1 and pro
                // with productId set to the pro id give true.
                return products?.Any(p => p.ProductId == productId) == true;
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                // Something bad has occurred, this SHOULD only happen during development
                OnPurchaseException(purchaseEx);
            }
            catch (Exception ex)
            {
                // Something bad has occurred
                EventManager.Instance.LogError(ex);
            }
            finally
            {
                await billing.DisconnectAsync();
            }

            return false;
        }

        /// <summary>
        /// Maps a billing error code to a message and chooses its log level. Nothing is returned or
        /// rethrown, so the calling method falls through to its default result.
        /// </summary>
        void OnPurchaseException(InAppBillingPurchaseException purchaseException)
        {
            // Handle IAB Error Codes
            bool logAsError = true;
            // Every case overwrites this, so the empty string is never logged.
            string errorMessage = string.Empty;
            switch (purchaseException.PurchaseError)
            {
                case PurchaseError.AppStoreUnavailable:
                    {
                        errorMessage = Strings.InAppErrorAppStoreUnavailable;
                        break;
                    }
                case PurchaseError.BillingUnavailable:
                    {
                        errorMessage = Strings.InAppErrorBillingUnavailable;
                        break;
                    }
                case PurchaseError.PaymentInvalid:
                    {
                        errorMessage = Strings.InAppErrorPaymentInvalid;
                        break;
                    }
                case PurchaseError.PaymentNotAllowed:
                    {
                        errorMessage = Strings.InAppErrorPaymentNotAllowed;
                        break;
                    }
                // Cancelling is a user choice, so it is logged as a warning instead of an error.
                case PurchaseError.UserCancelled:
                    {
                        errorMessage = Strings.InAppErrorUserCancelled;
                        logAsError = false;
                        break;
                    }
                // An already-owned product is also logged only as a warning.
                case PurchaseError.AlreadyOwned:
                    {
                        errorMessage = Strings.InAppErrorAlreadyOwned;
                        logAsError = false;
                        break;
                    }
                default:
                    {
                        // Unlisted codes log the exception's own message, not a localized string.
                        errorMessage = purchaseException.Message;
                        break;
                    }
            }
            if (logAsError)
            {
                // The message goes to the shared event logger with this class named as its source.
                EventManager.Instance.LogError(new AppErrorEvent()
                {
                    Message = errorMessage,
                    SourceName = nameof(PurchaseManager)
                });
            }
            else
            {
                EventManager.Instance.LogWarning(new AppWarningEvent()
                {
                    Message = errorMessage,
                    SourceName = nameof(PurchaseManager)
                });
            }
        }
        #endregion
    }
}
