// Stand-in for the in-app billing of a mobile plug-in. It answers unpaid: every purchase fails and
// nothing is bought; only a test's own call (MarkPurchased) may mark a product bought.
using System;
using System.Collections.Generic;

public class UM_InAppProduct
{
    public string id;
    public string Price;
}

public class UM_BillingConnectionResult
{
    public bool isSuccess;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
}

public class UM_InAppPurchaseManager : SA_Singleton<UM_InAppPurchaseManager>
{
    public static event Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction = delegate { };
    public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction = delegate { };

    // The store's product list, as the store settings give it.
    public readonly List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>();
    private readonly List<string> _purchased = new List<string>();

    public bool IsPurchasingAvailable { get; private set; }

    public void Init()
    {
        IsPurchasingAvailable = true;
        OnBillingConnectFinishedAction(new UM_BillingConnectionResult { isSuccess = true });
    }

    public void Purchase(string productId)
    {
        Console.WriteLine("[store] " + productId + " is not paid");
        OnPurchaseFlowFinishedAction(new UM_PurchaseResult { isSuccess = false, product = GetProductById(productId) });
    }

    public void RestorePurchases()
    {
    }

    public bool IsProductPurchased(string productId)
    {
        return _purchased.Contains(productId);
    }

    public bool IsProductPurchased(UM_InAppProduct product)
    {
        return IsProductPurchased(product.id);
    }

    public UM_InAppProduct GetProductById(string productId)
    {
        return InAppProducts.Find(p => p.id == productId);
    }

    internal void MarkPurchased(string productId)
    {
        _purchased.Add(productId);
    }
}
