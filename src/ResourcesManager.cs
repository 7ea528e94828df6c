using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// The DLC packs' content: which bundle (GameConfig's pack.m_BundleName) a store product sells,
/// and the packs' bundles on the device.
/// </summary>
public class ResourcesManager : BaseManager
{
	private static ResourcesManager m_Instance;
	public static ResourcesManager Instance
	{
		get
		{
			return m_Instance;
		}
	}

	#region Unity
	protected override void Awake()
	{
		if (m_Instance == null)
		{
			m_Instance = this;
		}
		else if (m_Instance != this)
		{
			Destroy(this);
		}
	}

	protected override void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}
	#endregion

	/// <summary>
	/// Marks bought, in the progress, every pack the product sells: a store product id is the name
	/// of the bundle it sells ("dlc001" sells each pack of the bundle "dlc001"). The packs with no
	/// bundle are not sold.
	/// </summary>
	public void BuyPackagesFromStoreId(string i_StoreId)
	{
		bool found = false;
		foreach (PackData pack in ProgressionManager.Instance.SaveData.m_packDataList)
		{
			string packBundle = GameConfig.m_PACK_LIST[pack.m_packId].m_BundleName;
			if (packBundle != string.Empty && packBundle == i_StoreId)
			{
				pack.m_IsBought = true;
				found = true;
			}
		}
		if (!found)
		{
			Debug.LogWarning("ResourcesManager::BuyPackagesFromStoreId: no pack sold by " + i_StoreId);
		}
	}

	/// <summary>
	/// Forgets the bundles on the device: every pack that comes in a bundle must be downloaded
	/// again.
	/// </summary>
	public void WipeOutBunldes()
	{
		List<PackData> packs = ProgressionManager.Instance.SaveData.m_packDataList;
		foreach (PackData pack in packs)
		{
			if (GameConfig.m_PACK_LIST[pack.m_packId].m_BundleName != string.Empty)
			{
				pack.m_Downloaded = false;
			}
		}
	}
}
