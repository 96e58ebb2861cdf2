/*
 * Connects a store billing helper to the game. Awake subscribes to the helper's setup, inventory
 * and purchase events and then starts setup. Purchase results go to the OnPurchaseDone event and
 * to the one callback stored by the latest Buy or Subscribe call. A successful purchase of the
 * subscription item records the registration through Alraren, and items marked consumable are
 * consumed after listeners are told. An inventory query covers every configured ItemId, and its
 * result sets Alraren's server registration flag from whether a subscription purchase exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharkhooneIAP : MonoBehaviour
{
    /// <summary>
    /// OnPurchaseFinished passes null for itemID, token and phoneNumber when the purchase failed.
    /// </summary>
    public delegate void onPurchaseDone(bool isSuccessful, string itemID, string token, string phoneNumber);
    public event onPurchaseDone OnPurchaseDone;

    /// <summary>
    /// SKU handled as the subscription: Subscribe launches it, inventory results are checked for
    /// it, and a finished purchase of it registers the user through Alraren.
    /// </summary>
    public string dailySubscriptionItem;
    /// <summary>
    /// Configured products: Buy indexes into this array, CheckInventory queries every ItemId in it,
    /// and IsConsumable decides whether a finished purchase is consumed.
    /// </summary>
    public ItemData[] items;
    public System.Action OnInventory;

    /// <summary>
    /// Set only by a successful setup result.
    /// </summary>
    private bool inited = false;
    private string lastItemID = null;
    private bool isCheckIvnentoryInLine = false;
    /// <summary>
    /// Latest callback from IsUserRegistered; only the debug-build coroutine invokes it.
    /// </summary>
    private Action<bool> userStateAction = null;
    /// <summary>
    /// One callback slot shared by Buy and Subscribe; each call overwrites the last one, so only
    /// the latest requester hears the next purchase result, whether it succeeded or failed.
    /// </summary>
    private onPurchaseDone action = null;

    /// <summary>
    /// Handlers are attached before Init is called, so the setup, inventory and purchase results
    /// have listeners whenever they arrive.
    /// </summary>
    private void Awake()
    {
        InAppEvents.OnSetupFinished += OnInit;
        InAppEvents.OnQueryInventoryFinished += OnQueryInventory;
        InAppEvents.OnPurchaseFinished += OnPurchaseFinished;
        Debug.Log("start to init");
        Init();
    }

    public void Init()
    {
        Debug.Log("try to init");
        InAppHelper.initHelper(
            "YOUR_BASE64_PUBLIC_KEY",
            "YOUR_KEY_PART_1",
            "YOUR_KEY_PART_2", true);
        Debug.Log("after init");
    }

    private void OnInit(IabResult result)
    {
        Debug.Log("init done " + result.isSuccess());
        if (result.isSuccess())
        {
            inited = true;
        }
    }

    public void SetPhoneNumber(string phoneNumber)
    {
        InAppHelper.setMsisdn(phoneNumber, true);
    }

    /// <summary>
    /// Order matters: the subscription item is registered before OnPurchaseDone listeners run, so
    /// they see the registered state. Consumption happens after that, and the stored action
    /// callback runs last on both success and failure.
    /// </summary>
    private void OnPurchaseFinished(IabResult result, Purchase purchase)
    {
        string itemID = null, token = null, phone = null;
        Debug.Log("purchase finished, success=" + result.isSuccess());

        if (result.isSuccess())
        {

            itemID = purchase.getSku();
            token = purchase.getToken();
            phone = purchase.getMsisdn();

            if (itemID == dailySubscriptionItem)
            {
                Debug.Log("register");
                VelmeRel.Alraren.RegisteredViaStore(token, phone);
            }


            if (OnPurchaseDone != null)
                OnPurchaseDone(true, itemID, token, phone);

            // Matches the purchased SKU against items by string equality; the loop stops at the
            // first match, and a SKU missing from items is not consumed.
            for (int i = 0; i < this.items.Length; i++)
            {
                if (this.items[i].ItemId == itemID)
                {
                    if (this.items[i].IsConsumable)
                    {
                        InAppHelper.consumePurchase(purchase);
                    }
                    break;
                }
            }
        }
        else if (OnPurchaseDone != null)
            OnPurchaseDone(false, itemID, token, phone);

        if (action != null)
            action(result.isSuccess(), itemID, token, phone);
    }



    /// <summary>
    /// Keeps the callback for the coming purchase result and starts the subscription flow for
    /// dailySubscriptionItem.
    /// </summary>
    public void Subscribe(onPurchaseDone action)
    {
        this.action = action;
        InAppHelper.launchSubscriptionPurchase(this.dailySubscriptionItem, null);
    }

    System.Collections.IEnumerator _FakeSubscribe()
    {
        yield return new WaitForSeconds(1);
        string token = string.Empty;
        string phone = string.Empty;
        string itemID = this.lastItemID;

        if (OnPurchaseDone != null)
        {
            OnPurchaseDone(true, itemID, token, phone);
        }
        if (action != null)
        {
            action(true, itemID, token, phone);
        }
        if (itemID == this.dailySubscriptionItem)
        {
            VelmeRel.Alraren.RegisteredViaStore(token, phone);
        }
    }

    /// <summary>
    /// Runs on every inventory result, whether it succeeded or not: the overlay is hidden and the
    /// subscription button refreshed even after a failure. A found subscription purchase re-runs
    /// store registration with its token and phone, and that also starts a reward check.
    /// </summary>
    private void OnQueryInventory(IabResult result, Inventory inventory)
    {
        Debug.Log(result.getResponse() + "Response");
        if (result.isSuccess() && inventory != null)
        {
            var skuForMonth = inventory.getSkuDetails(dailySubscriptionItem);
            var purchaseForMonth = inventory.getPurchase(dailySubscriptionItem);

            if (purchaseForMonth != null)
            {
                Debug.Log("Purchase =" + purchaseForMonth.getSku());
                // Each assignment raises Alraren.OnUserStateChanged, even when the value is
                // unchanged.
                VelmeRel.Alraren.IsRegisteredInServer = true;
                string token = purchaseForMonth.getToken();
                string phone = purchaseForMonth.getMsisdn();
                VelmeRel.Alraren.RegisteredViaStore(token, phone);
            }
            else
            {
                Debug.Log("Purchase =");
                VelmeRel.Alraren.IsRegisteredInServer = false;
            }
            Debug.Log("isRegistredFromPurchase" + VelmeRel.Alraren.IsRegistered);
            Debug.Log("IsRegistredFromInventory" + VelmeRel.Alraren.IsRegistered);

        }
        VelmeRel.Alraren.Instance.waitOverlay.SetActive(false);
        MainMenu.Instance.SetSubButton();
    }

    public void IsUserRegistered(Action<bool> action)
    {
        userStateAction = action;

        // Debug builds answer with a simulated true after one second.
        if (Debug.isDebugBuild)
        {
            StartCoroutine(_FakeCheckInventory());
        }
        else if (inited == false)
        {
            Debug.Log("delay");
            isCheckIvnentoryInLine = true;
            return;
        }
    }

    System.Collections.IEnumerator _FakeCheckInventory()
    {
        yield return new WaitForSeconds(1);

        if (userStateAction != null)
            userStateAction(true);
    }


    /// <summary>
    /// Shows the wait overlay that OnQueryInventory hides later. SKUs keep the order of items, e.g.
    /// items {a, b} query ["a","b"].
    /// </summary>
    public void CheckInventory()
    {
        VelmeRel.Alraren.Instance.waitOverlay.SetActive(true);
        string[] skus = new string[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            skus[i] = items[i].ItemId;
        }
        InAppHelper.queryInventory(skus);
        Debug.Log("checking inventory");
    }

    /// <summary>
    /// itemIndex must be a valid index into items, or the array access throws before any purchase
    /// starts. The callback replaces whatever Subscribe or an earlier Buy stored.
    /// </summary>
    public void Buy(int itemIndex, onPurchaseDone action)
    {
        lastItemID = items[itemIndex].ItemId;
        this.action = action;
        InAppHelper.launchPurchase(items[itemIndex].ItemId, null);
    }
}

/// <summary>
/// Product entry editable in the inspector; ItemId must equal the store SKU exactly, because
/// purchases are matched by string comparison.
/// </summary>
[Serializable]
public class ItemData
{
    public string ItemId;
    public bool IsConsumable;
}
