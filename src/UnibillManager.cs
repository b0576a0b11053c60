/*
 * Wraps the Unibill billing library in a lazily created singleton and turns its callbacks into
 * named GameManager events. The constructor subscribes six handlers to Unibiller's static events
 * before calling Initialise, so any callback raised during Initialise already has a handler. The
 * ready flag is set only in OnBillerReady, and it gates both purchases and restores. Most outcomes
 * fire "InAppPurchasesUpdated", while a cancelled purchase fires "InAppPurchaseCancelled".
 */
using UnityEngine;

public class  UnibillManager
{
    private static UnibillManager instance = null;

    public static UnibillManager Instance
    {
        get
        {
            // The first access runs the constructor, which registers the handlers and starts
            // initialisation.
            if(instance == null)
                instance = new UnibillManager();
            return instance;
        }
    }

    private bool ready;
    private Unibiller unibiller;

    public UnibillManager()
    {
        try
        {
            // Initialise Unibill
            Unibiller.onBillerReady += this.OnBillerReady;
            Unibiller.onPurchaseComplete += this.OnPurchaseComplete;
            Unibiller.onPurchaseCancelled += this.OnPurchaseCancelled;
            Unibiller.onPurchaseFailed += this.OnPurchaseFailed;
            Unibiller.onPurchaseRefunded += this.OnPurchaseRefunded;
            Unibiller.onTransactionsRestored += this.OnTransactionsRestored;
            Unibiller.Initialise();
           
        }
        catch (System.Exception ex)
        {
            // After a failure here ready stays false, so InitiatePurchase only logs and
            // RestoreTransactions does nothing.
            Debug.Log("UnibillManager: Init failed with exception: " + ex.Message);
        }
    }

    public Unibiller Biller { get { return this.unibiller; } }

    // DEBUG
    public static void DEBUG_RemoveAllPurchases()
    {
        // Wipes every PlayerPrefs key, then sets "restored_prior_purchases" back to 1 so that key
        // survives the wipe.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("restored_prior_purchases", 1);
    }

    // Purchasable items

    public void InitiatePurchase(string purchaseId)
    {
        // Before OnBillerReady reports SUCCESS or INITIALISED_WITH_ERROR, the request is dropped
        // with a log line and no event fires.
        if (this.ready)
            Unibiller.initiatePurchase(purchaseId);
        else
            Debug.Log("UnibillManager: Attempting to initiate purchase when Unibill is not ready.");
    }

    public void RestoreTransactions()
    {
        // Restorations only work when we're ready
        if (ready)
            Unibiller.restoreTransactions();
    }


    private void OnBillerReady(UnibillState state)
    {
        // For CRITICAL_ERROR the errors are logged and the update event fires, but ready stays
        // false. For INITIALISED_WITH_ERROR the errors are logged here and again at the end, and
        // the event fires once, from the next block.
        if (state == UnibillState.CRITICAL_ERROR || state == UnibillState.INITIALISED_WITH_ERROR)
        {
            Debug.Log("UnibillManager: Biller encountered errors during initialisation.");

            for (int i = 0; i < Unibiller.Errors.Length; i++)
            {
                Debug.Log(Unibiller.Errors[i]);
            }

            if (state == UnibillState.CRITICAL_ERROR)
            {
                GameManager.Instance.FireEventWithName("InAppPurchasesUpdated");
            }
        }

        // Both states mark the biller usable, and listeners are told to re-read purchase state.
        if (state == UnibillState.SUCCESS || state == UnibillState.INITIALISED_WITH_ERROR)
        {
            this.ready = true;
            GameManager.Instance.FireEventWithName("InAppPurchasesUpdated");
        }

        for (int i = 0; i < Unibiller.Errors.Length; i++)
        {
            Debug.Log(Unibiller.Errors[i]);
        }
    }

    private void OnPurchaseComplete(PurchasableItem item)
    {
        Debug.Log("UnibillManager: Successful purchase of " + item.Id);

        GameManager.Instance.FireEventWithName("InAppPurchasesUpdated");
    }

    private void OnPurchaseCancelled(PurchasableItem item)
    {
        Debug.Log("UnibillManager: Cancelled purchase of " + item.Id);

        GameManager.Instance.FireEventWithName("InAppPurchaseCancelled");
    }
    private void OnPurchaseRefunded(PurchasableItem item)
    {
        Debug.Log("UnibillManager: Refunded purchase of " + item.Id);

        GameManager.Instance.FireEventWithName("InAppPurchasesUpdated");
    }
    private void OnPurchaseFailed(PurchasableItem item)
    {
        Debug.Log("UnibillManager: Failed purchase of " + item.Id);
        
        // A failure fires the same event name as a success, so a listener can't tell them apart by
        // name.
        GameManager.Instance.FireEventWithName("InAppPurchasesUpdated");
    }

    private void OnTransactionsRestored(bool restorationSuccess)
    {
        if (restorationSuccess)
        {
            Debug.Log("UnibillManager: Prior transactions restored.");

            GameManager.Instance.FireEventWithName("InAppPurchasesUpdated");
        }
        else
        {
            // A failed restore fires no event.
            Debug.Log("UnibillManager: No prior transactions restored.");
        }
    }

}
