using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PurchaseTests : GameTest
{
	readonly List<string> m_Heard = new List<string>();

	/// <summary>
	/// The saved progress of a player who has bought no DLC: every pack sold in a bundle is unbought
	/// (a new progress counts every pack bought). The game is then started again on it.
	/// </summary>
	void SaveUnboughtPacksAndRestart()
	{
		Boot();
		foreach (PackData pack in ProgressionManager.Instance.SaveData.m_packDataList)
			pack.m_IsBought = GameConfig.m_PACK_LIST[pack.m_packId].m_BundleName == string.Empty;
		ProfileManager.Instance.SaveGame();
		EngineHost.Reset();
	}

	void BootAndListen()
	{
		Boot();
		foreach (string message in new[] { PurchaseManager.PURCHASE_FAILED, PurchaseManager.PURCHASE_SUCCESSFUL })
		{
			string name = message;
			Messenger.AddListener<string>(name, id => m_Heard.Add(name + " " + id));
		}
	}

	/// <summary>Which packs are bought: packs 0-1 have no bundle, 2-5 come in "dlc001", 6-8 in "dlc002".</summary>
	static string Bought()
	{
		string bought = "";
		foreach (PackData pack in ProgressionManager.Instance.SaveData.m_packDataList) bought += pack.m_IsBought ? "1" : "0";
		return bought;
	}

	[Fact]
	public void BootStartsTheBillingWithTheKeyAndGrantsNothing()
	{
		SaveUnboughtPacksAndRestart();
		BootAndListen();
		Assert.Equal("BILLING_PUBLIC_KEY", GoogleIAB.PublicKey);
		Assert.Equal(PurchaseManager.Instance.m_GaldavoAndroidBillingKey, GoogleIAB.PublicKey);
		Assert.Equal("110000000", Bought());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Theory]
	[InlineData(NetworkReachability.ReachableViaLocalAreaNetwork, 0)]
	[InlineData(NetworkReachability.NotReachable, 1)]
	public void APurchaseAsItComesFails(NetworkReachability network, int failedAtOnce)
	{
		SaveUnboughtPacksAndRestart();
		Application.internetReachability = network;
		BootAndListen();
		PurchaseManager.Instance.PurchaseProduct("dlc002");
		// Online the inventory came back with the SKUs: the shop is open and the billing answers on
		// a later frame. Offline the inventory is never asked for: the shop is shut, it fails at once.
		Assert.Equal(failedAtOnce, m_Heard.Count);
		EngineHost.Run(0.2f);
		Assert.Equal(new[] { "PURCHASE_FAILED dlc002" }, m_Heard);
		Assert.NotNull(GameObject.Find("ShopFailPopup"));
		Assert.Equal("110000000", Bought());
	}

	[Fact]
	public void APaidPurchaseBuysThePacksAndARestartKeepsThem()
	{
		SaveUnboughtPacksAndRestart();
		BootAndListen();
		GoogleIAB.TestNextPurchaseSucceeds = true;
		PurchaseManager.Instance.PurchaseProduct("dlc002");
		EngineHost.Run(0.2f);
		Assert.Equal(new[] { "PURCHASE_SUCCESSFUL dlc002" }, m_Heard);
		Assert.NotNull(GameObject.Find("ShopSuccessPopup"));
		Assert.Equal("110000111", Bought());

		EngineHost.Reset();
		Boot();
		Assert.Equal("110000111", Bought());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnOwnedPurchaseIsGrantedAgainAtBootAndSaved()
	{
		SaveUnboughtPacksAndRestart();
		GoogleIAB.TestOwnedSkus.Add("dlc001");
		Boot();
		Assert.Equal("111111000", Bought());

		EngineHost.Reset();
		Boot();
		Assert.Equal("111111000", Bought());
	}
}
