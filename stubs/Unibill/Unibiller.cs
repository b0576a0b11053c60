// Stand-in for Unibill's Unibiller (billing library): a store where nothing is paid. Initialise reports SUCCESS at
// once; as from a real store, a purchase's answer (always cancelled) and a restore's (nothing found) come on a
// later frame, delivered by a hidden object. Only MarkPurchased, which the game never calls
// and tests may, makes an item count as bought (until Host.Reset).
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UnibillState { SUCCESS, INITIALISED_WITH_ERROR, CRITICAL_ERROR }

public class PurchasableItem
{
	public PurchasableItem(string id) { Id = id; }

	public string Id { get; private set; }
}

public class Unibiller
{
	// Complete, failed and refunded are never raised (nothing is paid), so they are plain delegates.
	public static event Action<UnibillState> onBillerReady;
	public static Action<PurchasableItem> onPurchaseComplete;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static Action<PurchasableItem> onPurchaseFailed;
	public static Action<PurchasableItem> onPurchaseRefunded;
	public static event Action<bool> onTransactionsRestored;

	static readonly HashSet<string> bought = new HashSet<string>();

	static Unibiller()
	{
		Host.Resetting += () => bought.Clear();
	}

	public static string[] Errors { get { return new string[0]; } }

	public static void Initialise()
	{
		if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
	}

	public static int GetPurchaseCount(string purchaseId)
	{
		return bought.Contains(purchaseId) ? 1 : 0;
	}

	public static void initiatePurchase(string purchaseId)
	{
		Later(() =>
		{
			Debug.Log("Unibill: purchase of " + purchaseId + " cancelled");
			if (onPurchaseCancelled != null) onPurchaseCancelled(new PurchasableItem(purchaseId));
		});
	}

	public static void restoreTransactions()
	{
		Later(() => { if (onTransactionsRestored != null) onTransactionsRestored(false); });
	}

	static void Later(Action answer)
	{
		GameObject go = new GameObject("Unibill answer");
		UnityEngine.Object.DontDestroyOnLoad(go);
		go.AddComponent<UnibillAnswer>().answer = answer;
	}

	/// <summary>Test-only: counts the item as bought (GetPurchaseCount 1). The game never calls this.</summary>
	public static void MarkPurchased(string purchaseId)
	{
		bought.Add(purchaseId);
	}
}

// Delivers one store answer on its first Update, then goes.
class UnibillAnswer : MonoBehaviour
{
	internal Action answer;

	void Update()
	{
		Destroy(gameObject);
		answer();
	}
}
