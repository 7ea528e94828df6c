/*
 * Persistent singleton that runs in-app purchases through the GoogleIAB plugin. Start hooks the
 * plugin events and calls InitShop, which starts billing with the key of the chosen bundle. Once
 * billing is supported and the device is online, the matching SKU list is queried. A non-empty
 * result marks the shop available, and each owned product is saved through ProgressionManager.
 * PurchaseProduct remembers the product id and starts the purchase. Each outcome handler closes
 * the loading popup, shows a result popup, broadcasts the remembered id under a PURCHASE_ message
 * name and then clears it.
 */
using UnityEngine;

public class PurchaseManager : MonoBehaviour {
	
	[SerializeField] public string[] m_GaldavoSkuList;
	[SerializeField] public string[] m_ClientSkuList;
    /// <summary>
    /// Selects which SKU list and which billing key are used, in both InitShop and
    /// BillingSupportedEvent.
    /// </summary>
    [SerializeField] public bool m_UseGaldavoBundle = true;
    [SerializeField] public string m_GaldavoAndroidBillingKey = string.Empty;
    [SerializeField] public string m_ClientAndroidBillingKey = string.Empty;
    
    /// <summary>
    /// Messenger event names; listeners receive the product id as a string argument.
    /// </summary>
    public static string PURCHASE_SUCCESSFUL = "PURCHASE_SUCCESSFUL";
    public static string PURCHASE_VALIDATED = "PURCHASE_VALIDATED";
    public static string PURCHASE_CANCELLED = "PURCHASE_CANCELLED";
    public static string PURCHASE_FAILED = "PURCHASE_FAILED";
	
	private bool m_IsShopAvailable = false;
	
	private static PurchaseManager m_Instance;
	public static PurchaseManager Instance
	{
		get
		{
			return m_Instance;
		}
	}
	
	/// <summary>
	/// Id of the purchase in progress, set by PurchaseProduct and cleared after each result
	/// broadcast.
	/// </summary>
	private string m_PurchasingProduct;
	private bool m_ValidationReceived;
	
	#region "_Project_/PurchaseSystem/KiwiNetworkPurchases/PurchaseManager.cs"


	void Awake()
	{	
		// Set up this instance if there is no current one.
		if( m_Instance == null )
		{
			m_Instance = this;
			// Called on a component, this keeps the whole GameObject across scene loads.
			DontDestroyOnLoad( this );
		}
		// ... Just destroy (This works because instance will be null after Awake, so don't need to worry on Pause/Quit since that happens after Start.)
		else
		{
			if( m_Instance != this )
			{
				// Removes only this duplicate component, not its GameObject.
				Destroy( this );
				
				return;
			}
		}
	}
	
	void Start () 
	{
//////// ANDROID /////////////////////////////////////////////////////////
		GoogleIABManager.billingSupportedEvent += BillingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += BillingNotSupportedEvent;
		GoogleIABManager.purchaseSucceededEvent += PurchaseSuccessfullANDROIDEvent; // grant the user their resource
		GoogleIABManager.purchaseFailedEvent += PurchaseFailedEvent;
		
		GoogleIABManager.queryInventoryFailedEvent += InventoryFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent += InventorySucceededEvent;

        // Runs after the handlers are hooked, so billing events that follow init reach them.
        InitShop();
	}
	
	void OnDestroy()
	{
		// Make sure to set static instance to null here, so you can detect Singleton destruction.
		if( m_Instance == this )
		{
			m_Instance = null;
			
//////// ANDROID /////////////////////////////////////////////////////////
			GoogleIABManager.billingSupportedEvent -= BillingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= BillingNotSupportedEvent;
			GoogleIABManager.purchaseSucceededEvent -= PurchaseSuccessfullANDROIDEvent; // grant the user their resource
			GoogleIABManager.purchaseFailedEvent -= PurchaseFailedEvent;
			
			GoogleIABManager.queryInventoryFailedEvent -= InventoryFailedEvent;
			GoogleIABManager.queryInventorySucceededEvent -= InventorySucceededEvent;
		}
	}
	
	public void BillingSupportedEvent()
	{
		Debug.Log("PurchaseManager::BillingSupportedEvent");
		// QueryInventory: recupertation de liste des produit in App auquelle l'utilisateur a aucces
		// Internet reachability 
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
            if (m_UseGaldavoBundle)
            {
                // An empty SKU list skips the query and leaves m_IsShopAvailable as it was.
                if (m_GaldavoSkuList.Length > 0)
                {
                    GoogleIAB.queryInventory(m_GaldavoSkuList);
                }
            }
            else
            {
                if (m_ClientSkuList.Length > 0)
                {
                    GoogleIAB.queryInventory(m_ClientSkuList);
                }
            }
		}		
	}
	
	public void BillingNotSupportedEvent(string i_Error)
	{
		m_IsShopAvailable = false;
		Debug.Log("PurchaseManager::BillingNotSupportedEvent " + i_Error);
	}
	
	public void InventorySucceededEvent(System.Collections.Generic.List<GooglePurchase> i_PurchaseList, System.Collections.Generic.List<GoogleSkuInfo> i_SkuList)
	{
		// Only a non-empty SKU result opens the shop; an empty one leaves the flag unchanged.
		if (i_SkuList.Count > 0)
        {
            m_IsShopAvailable = true;
        }
		
        Debug.Log("PurchaseManager::InventorySucceededEvent");

        Debug.Log("------------- Sku list ------------- " + i_SkuList.Count);
        for (int i = 0; i < i_SkuList.Count; i++)
        {
            Debug.Log(i_SkuList[i].productId);
        }
        Debug.Log("-----------------------------------------");

        Debug.Log("------------- Purchase list ------------- " + i_PurchaseList.Count);
        for (int i = 0; i < i_PurchaseList.Count; i++)
        {
            Debug.Log(i_PurchaseList[i].productId);
            // Each product already owned is handed to ProgressionManager so restored purchases are
            // saved.
            ProgressionManager.Instance.SavePurchase(i_PurchaseList[i].productId);
        }
        Debug.Log("-----------------------------------------");
	}
	
	public void InventoryFailedEvent(string i_Error)
	{
		Debug.Log("PurchaseManager::InventoryFailedEvent " + i_Error);
	}
	
	private void PurchaseSuccessfullANDROIDEvent(GooglePurchase i_Purchase)
	{   
		// The plugin's purchase object is not read; the broadcast carries m_PurchasingProduct
		// instead.
		PurchaseSuccessful();
	}
	
	public void InitShop()
	{
		// Once the shop is available, a repeat call does not start billing again.
		if(!m_IsShopAvailable)
		{
            if (m_UseGaldavoBundle)
            {
                Debug.Log("PurchaseManager::InitShop Galdavo...");
                GoogleIAB.init(m_GaldavoAndroidBillingKey);
            }
            else
            {
                Debug.Log("PurchaseManager::InitShop Client...");
                GoogleIAB.init(m_ClientAndroidBillingKey);
            }
		}
	}
	
	public void PurchaseFailedEvent(string i_Error)
	{	
		PurchaseFailed(i_Error);
	}		
	
	public void PurchaseProduct(string i_ProductId)
	{		
		Debug.Log("PurchaseManager::PurchaseProduct: " + i_ProductId);
		m_PurchasingProduct = i_ProductId;
		
		if(m_IsShopAvailable)
		{
			GoogleIAB.purchaseProduct(i_ProductId);
		}
		else
		{
			// Without an available shop the request fails at once, on the same path as a plugin
			// error.
			PurchaseFailed("!m_IsAndroidShopAvailable");
		}
	}
	
	public void PurchaseCancelledEvent(string i_Message)
	{
		PurchaseCancelled(i_Message);
	}
	
	public void ProductListIgnored()
	{
		PurchaseFailed("ProductListIgnored()");
	}

	private void PurchaseProductIgnored()
	{
		PurchaseFailed("PurchaseProductIgnored");
	}
	
	private void PurchaseFailed(string i_Error = "")
	{
		Debug.Log("PurchaseManager::PurchaseFailed " + i_Error);
		Messenger.Broadcast(LoadingPopup.m_CLOSE_LOADING_POPUP);
        PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.ShopFailPopup); 
		
		// Broadcast before clearing so listeners get the product id; the clear readies the manager
		// for the next purchase.
		Messenger.Broadcast<string>(PURCHASE_FAILED, m_PurchasingProduct);
		m_PurchasingProduct = string.Empty;	
	}
	
	private void PurchaseCancelled(string i_Message = "")
	{
		Debug.Log("PurchaseManager::PurchaseCancelled " + i_Message);
		Messenger.Broadcast(LoadingPopup.m_CLOSE_LOADING_POPUP);
        PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.ShopCancelPopup); 
		
		Messenger.Broadcast<string>(PURCHASE_CANCELLED, m_PurchasingProduct);
		m_PurchasingProduct = string.Empty;
	}
	
	private void PurchaseValidated()
	{	
		Debug.Log("PurchaseManager::PurchaseValidated " + m_PurchasingProduct);
		Messenger.Broadcast(LoadingPopup.m_CLOSE_LOADING_POPUP);
        PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.ShopSuccessPopup);
		
		Messenger.Broadcast<string>(PURCHASE_VALIDATED, m_PurchasingProduct);
		m_PurchasingProduct = string.Empty;	
	}
	
	void PurchaseSuccessful()
	{
		Debug.Log("PurchaseManager::PurchaseSuccessful " + m_PurchasingProduct);
        Messenger.Broadcast(LoadingPopup.m_CLOSE_LOADING_POPUP);
        PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.ShopSuccessPopup); 
				
		// Same order as the failure path: popup, broadcast, then the id is reset.
		Messenger.Broadcast<string>(PURCHASE_SUCCESSFUL, m_PurchasingProduct);
		m_PurchasingProduct = string.Empty;	
	}
	#endregion	
}
