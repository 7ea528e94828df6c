// Stand-in for the Prime31 Google In-App Billing plug-in (its older, global-namespace version):
// GoogleIAB's calls and GoogleIABManager's events. The billing service is not rebuilt: it answers
// unpaid. init reports billing supported; queryInventory reports each asked SKU and no owned
// purchase; purchaseProduct fails. Answers come on a later frame, as the real service
// answers asynchronously. Only a test's own call may make it answer otherwise (TestOwnedSkus,
// TestNextPurchaseSucceeds); EngineHost.Reset clears both. It keeps the key it was started with.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
}

public class GoogleSkuInfo
{
	public string productId;
}

public static class GoogleIAB
{
	#region Test controls
	/// <summary>SKUs the inventory reports as owned (a successful purchase adds its SKU). For tests only.</summary>
	public static readonly List<string> TestOwnedSkus = new List<string>();

	/// <summary>Makes the next purchase succeed. For tests only.</summary>
	public static bool TestNextPurchaseSucceeds;

	/// <summary>The public key the service was started with (null before init).</summary>
	public static string PublicKey { get; private set; }
	#endregion

	static bool s_Initialized;

	static GoogleIAB()
	{
		EngineHost.ResetAll += delegate
		{
			TestOwnedSkus.Clear();
			TestNextPurchaseSucceeds = false;
			s_Initialized = false;
			PublicKey = null;
		};
	}

	/// <summary>Starts the billing service; billingSupportedEvent follows.</summary>
	public static void init(string publicKey)
	{
		s_Initialized = true;
		PublicKey = publicKey;
		GoogleIABManager.Answer(delegate { GoogleIABManager.RaiseBillingSupported(); });
	}

	/// <summary>Asks for the SKUs' details and the owned purchases; queryInventorySucceededEvent (or Failed) follows.</summary>
	public static void queryInventory(string[] skus)
	{
		if (!s_Initialized)
		{
			GoogleIABManager.Answer(delegate { GoogleIABManager.RaiseQueryInventoryFailed("Billing service not initialized"); });
			return;
		}
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		foreach (string sku in TestOwnedSkus) purchases.Add(Purchase(sku));
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
		{
			GoogleSkuInfo info = new GoogleSkuInfo();
			info.productId = sku;
			infos.Add(info);
		}
		GoogleIABManager.Answer(delegate { GoogleIABManager.RaiseQueryInventorySucceeded(purchases, infos); });
	}

	/// <summary>Buys the SKU: purchaseFailedEvent follows, unless a test made this purchase succeed (purchaseSucceededEvent).</summary>
	public static void purchaseProduct(string sku)
	{
		if (!s_Initialized || !TestNextPurchaseSucceeds)
		{
			string error = s_Initialized ? "Purchase not completed: " + sku : "Billing service not initialized";
			GoogleIABManager.Answer(delegate { GoogleIABManager.RaisePurchaseFailed(error); });
			return;
		}
		TestNextPurchaseSucceeds = false;
		if (!TestOwnedSkus.Contains(sku)) TestOwnedSkus.Add(sku);
		GooglePurchase purchase = Purchase(sku);
		GoogleIABManager.Answer(delegate { GoogleIABManager.RaisePurchaseSucceeded(purchase); });
	}

	static GooglePurchase Purchase(string sku)
	{
		GooglePurchase purchase = new GooglePurchase();
		purchase.productId = sku;
		return purchase;
	}
}

/// <summary>The billing events, raised from its own object's Update on a frame after the call.</summary>
public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	static GoogleIABManager s_Instance;
	static readonly List<KeyValuePair<int, Action>> s_Answers = new List<KeyValuePair<int, Action>>();

	static GoogleIABManager()
	{
		EngineHost.ResetAll += delegate
		{
			s_Answers.Clear();
			billingSupportedEvent = null;
			billingNotSupportedEvent = null;
			queryInventoryFailedEvent = null;
			queryInventorySucceededEvent = null;
			purchaseSucceededEvent = null;
			purchaseFailedEvent = null;
		};
	}

	/// <summary>Queues an answer, raised on a later frame than this one.</summary>
	internal static void Answer(Action raise)
	{
		if (s_Instance == null)
		{
			GameObject go = new GameObject("GoogleIABManager");
			DontDestroyOnLoad(go);
			s_Instance = go.AddComponent<GoogleIABManager>();
		}
		s_Answers.Add(new KeyValuePair<int, Action>(Time.frameCount, raise));
	}

	internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void RaiseQueryInventoryFailed(string error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }
	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
	internal static void RaisePurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
	internal static void RaisePurchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }

	void Update()
	{
		foreach (KeyValuePair<int, Action> answer in s_Answers.ToArray())
		{
			if (answer.Key >= Time.frameCount) continue;
			s_Answers.Remove(answer);
			answer.Value();
		}
	}
}
