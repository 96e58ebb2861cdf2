// Stand-in for the Charkhoone store billing plug-in (InAppHelper, InAppEvents, IabResult, Purchase,
// Inventory). Set-up succeeds; every purchase answers unpaid unless a test's own call has set
// InAppHelper.Paid. A paid purchase is held by the inventory until consumed.
using System;
using System.Collections.Generic;

public static class InAppHelper
{
    /// <summary>Only a test sets this; nothing in the game or the player does.</summary>
    public static bool Paid;
    static Dictionary<string, Purchase> owned = new Dictionary<string, Purchase>();
    static string msisdn = string.Empty;

    public static void initHelper(string publicKey, string keyPart1, string keyPart2, bool enableLog)
    {
        if (InAppEvents.OnSetupFinished != null) InAppEvents.OnSetupFinished(new IabResult(0, "Setup successful"));
    }

    public static void setMsisdn(string phoneNumber, bool enableLog)
    {
        msisdn = phoneNumber;
    }

    /// <summary>
    /// The answer reaches InAppEvents.OnPurchaseFinished before this returns, and no store screen
    /// opens; a store billing plug-in answers only after the player finishes in the store.
    /// </summary>
    public static void launchPurchase(string sku, string payload)
    {
        Finish(sku);
    }

    public static void launchSubscriptionPurchase(string sku, string payload)
    {
        Finish(sku);
    }

    static void Finish(string sku)
    {
        Purchase purchase = null;
        IabResult result = new IabResult(6, "Payment not made");
        if (Paid)
        {
            purchase = new Purchase(sku, Guid.NewGuid().ToString("N"), msisdn);
            owned[sku] = purchase;
            result = new IabResult(0, "Success");
        }
        if (InAppEvents.OnPurchaseFinished != null) InAppEvents.OnPurchaseFinished(result, purchase);
    }

    public static void consumePurchase(Purchase purchase)
    {
        owned.Remove(purchase.getSku());
    }

    public static void queryInventory(string[] skus)
    {
        var inventory = new Inventory();
        foreach (var sku in skus)
        {
            if (owned.ContainsKey(sku)) inventory.purchases[sku] = owned[sku];
        }
        if (InAppEvents.OnQueryInventoryFinished != null) InAppEvents.OnQueryInventoryFinished(new IabResult(0, "Inventory refresh done"), inventory);
    }
}

public static class InAppEvents
{
    public static Action<IabResult> OnSetupFinished;
    public static Action<IabResult, Inventory> OnQueryInventoryFinished;
    public static Action<IabResult, Purchase> OnPurchaseFinished;
}

public class IabResult
{
    int response;
    string message;

    public IabResult(int response, string message)
    {
        this.response = response;
        this.message = message;
    }

    public bool isSuccess()
    {
        return response == 0;
    }

    public int getResponse()
    {
        return response;
    }

    public override string ToString()
    {
        return message;
    }
}

public class Purchase
{
    string sku, token, msisdn;

    public Purchase(string sku, string token, string msisdn)
    {
        this.sku = sku;
        this.token = token;
        this.msisdn = msisdn;
    }

    public string getSku() { return sku; }
    public string getToken() { return token; }
    public string getMsisdn() { return msisdn; }
}

public class Inventory
{
    internal Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();

    /// <summary>The store's details of an item held; only its purchase is kept here.</summary>
    public Purchase getSkuDetails(string sku)
    {
        return getPurchase(sku);
    }

    public Purchase getPurchase(string sku)
    {
        return purchases.TryGetValue(sku, out var purchase) ? purchase : null;
    }
}
