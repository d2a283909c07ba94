// Stands in for Plugin.InAppBilling (the app stores' billing). No store can take a payment on this machine:
// nothing is on sale and nothing is owned unless a test's own call adds it to Products or Purchases, and a purchase
// does not go through (PaymentNotAllowed; AlreadyOwned for an owned product).
namespace Plugin.InAppBilling;

public enum ItemType { InAppPurchase, Subscription }

public enum PurchaseState { Purchased }

public enum PurchaseError { AppStoreUnavailable, BillingUnavailable, PaymentInvalid, PaymentNotAllowed, UserCancelled, AlreadyOwned }

public class InAppBillingPurchaseException(PurchaseError error) : Exception($"Purchase failed: {error}.")
{
    public PurchaseError PurchaseError { get; } = error;
}

public class InAppBillingProduct
{
    public string ProductId { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string LocalizedPrice { get; set; } = string.Empty;
    public ItemType ItemType { get; set; }
}

public class InAppBillingPurchase
{
    public string ProductId { get; set; } = string.Empty;
    public string TransactionIdentifier { get; set; } = string.Empty;
    public PurchaseState State { get; set; }
    public ItemType ItemType { get; set; }
}

public interface IInAppBilling
{
    Task<bool> ConnectAsync();
    Task DisconnectAsync();
    Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);
    Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
    Task<InAppBillingPurchase?> PurchaseAsync(string productId, ItemType itemType, string? payload = null);
    Task<bool> FinalizePurchaseAsync(params string[] transactionIdentifiers);
    Task<bool> ConsumePurchaseAsync(string productId, string transactionIdentifier);
}

public static class CrossInAppBilling
{
    public static bool IsSupported => true;
    public static IInAppBilling Current => Store;
    /// <summary>The store as this machine has it; only tests change its lists.</summary>
    public static InAppBillingImplementation Store { get; } = new();
}

public class InAppBillingImplementation : IInAppBilling
{
    /// <summary>What the store offers (nothing by default).</summary>
    public List<InAppBillingProduct> Products { get; } = [];
    /// <summary>What the user owns (nothing by default).</summary>
    public List<InAppBillingPurchase> Purchases { get; } = [];

    public Task<bool> ConnectAsync() => Task.FromResult(true);
    public Task DisconnectAsync() => Task.CompletedTask;

    public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds) =>
        Task.FromResult<IEnumerable<InAppBillingProduct>>([.. Products.Where(p => p.ItemType == itemType && productIds.Contains(p.ProductId))]);

    public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) =>
        Task.FromResult<IEnumerable<InAppBillingPurchase>>([.. Purchases.Where(p => p.ItemType == itemType)]);

    public Task<InAppBillingPurchase?> PurchaseAsync(string productId, ItemType itemType, string? payload = null) =>
        throw new InAppBillingPurchaseException(Purchases.Any(p => p.ProductId == productId) ? PurchaseError.AlreadyOwned : PurchaseError.PaymentNotAllowed);

    public Task<bool> FinalizePurchaseAsync(params string[] transactionIdentifiers) =>
        Task.FromResult(transactionIdentifiers.All(id => Purchases.Any(p => p.TransactionIdentifier == id)));

    public Task<bool> ConsumePurchaseAsync(string productId, string transactionIdentifier) =>
        Task.FromResult(Purchases.RemoveAll(p => p.ProductId == productId && p.TransactionIdentifier == transactionIdentifier) > 0);
}
