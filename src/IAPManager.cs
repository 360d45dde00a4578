/*
 * Sets up in-app purchasing for a single non-consumable product in Awake and acts as the store
 * listener. Once the store initializes, the full-version flag is derived from the product's
 * receipt and weapons are locked or unlocked to match; each processed purchase recomputes the flag
 * and notifies the game. HasFullVersion, StartPurchase and RestorePurchases are the entry points,
 * and all of them depend on the controller stored by OnInitialized.
 */
using UnityEngine;

using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Logical product id used with the controller; the two store ids below are what it maps to in
	/// Awake.
	/// </summary>
	public const string FULL_VERSION_NAME = "full_version";
	public const string FULL_VERSION_ID_ANDROID = "com.lanteno.happyroomrobo.fullversion";
	public const string FULL_VERSION_ID_IOS = "com.lanteno.happyroom_fullversion"; 

	private static IAPManager _instance;

	/// <summary>
	/// Written only by CheckHasFullVersion, after initialization or after a processed purchase.
	/// </summary>
	private static bool _hasFullVersion = false;
	
	private IStoreController 			m_Controller;
	private IAppleExtensions 			m_AppleExtensions;
	
	
	private bool 						m_IsGooglePlayStoreSelected;
	private bool 						m_IsSamsungAppsStoreSelected;
	private bool 						m_IsCloudMoolahStoreSelected;
	
	private string 						m_LastTransationID;
	private string 						m_LastReceipt;
	private string 						m_CloudMoolahUserName;
	
	private bool 						m_IsLoggedIn;
	private bool                        m_PurchaseInProgress;

	public static IAPManager instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// Returns false while the store is uninitialized or has failed, so other managers treat an
	/// unknown state as no purchase.
	/// </summary>
	public static bool HasFullVersion()
	{
		if(_instance != null && _instance.m_Controller != null)
		{
			return _hasFullVersion;
		}

		return false;
	}

	/// <summary>
	/// Does nothing before initialization, and only logs when the product is already owned.
	/// </summary>
	public static void StartPurchase()
	{
		if(_instance != null && _instance.m_Controller != null)
		{
			if(HasFullVersion())
			{
				Debug.Log("FullVersion alredy has");
				return;
			}

			_instance.PurchaseFullVersion();
		}
		
	}

	public void PurchaseFullVersion()
	{
		// Set when a purchase is initiated and cleared in ProcessPurchase or OnPurchaseFailed, so
		// only one purchase is in flight at a time; if the product is missing or unavailable, the
		// flag stays clear and no purchase starts.
		if(m_PurchaseInProgress == true)
		{
			Debug.Log("Please wait, purchasing ...");
			return;
		}
		
		if(m_Controller != null)
		{
			Product product = m_Controller.products.WithID(IAPManager.FULL_VERSION_NAME);
			
			if (product != null && product.availableToPurchase)
			{
				m_PurchaseInProgress = true;

				m_Controller.InitiatePurchase(product);
			}
		}
		
		if(m_IsCloudMoolahStoreSelected && !m_IsLoggedIn) 
		{
			Debug.LogWarning("CloudMoolah purchase notifications will not be forwarded server-to-server. Login incomplete.");
		}
	}

	private void CheckHasFullVersion()
	{
		if(m_Controller != null)
		{
			Product product = m_Controller.products.WithID(FULL_VERSION_NAME);
			
			// Ownership follows the receipt, so a receipt from an earlier or restored purchase
			// also sets the flag.
			_hasFullVersion = product.hasReceipt;
			
			Debug.Log("HAS FULL VERSION: " + _hasFullVersion);
		}

	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_Controller = controller;
		
		// The Apple extension is fetched on every platform; RestorePurchases needs it to be
		// non-null.
		m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();

		// Purchases awaiting approval arrive in OnDeferred, which only logs them.
		m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

		Debug.Log("Available items:");
        LogOutput.LogAdd ("Available items:");
		foreach (var item in controller.products.all)
		{
			if (item.availableToPurchase)
			{
				string debugStr = string.Join(" - ", new[]
				{
					item.metadata.localizedTitle,
					item.metadata.localizedDescription,
					item.metadata.isoCurrencyCode,
					item.metadata.localizedPrice.ToString(),
					item.metadata.localizedPriceString,
					item.transactionID,
					item.receipt
				});

				Debug.Log(debugStr);
                LogOutput.LogAdd (debugStr);
			}
		}

		CheckHasFullVersion();

        // Weapons are locked without the full version and unlocked with it; exceptions from the
        // lock call are logged and swallowed.
        try{
            if(!HasFullVersion())
            {
                LockWeaponForMobile.Lock(true);
            }
            else
            {
                LockWeaponForMobile.Lock(false);
            }
        }
        catch{
            Debug.Log("error error");
        }
	}
		
	/// <summary>
	/// Does not check which product arrived, because only one is configured; returning Complete
	/// tells the store that the purchase needs no further processing.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
		Debug.Log("Receipt: " + e.purchasedProduct.receipt);
		
		m_LastTransationID 	= e.purchasedProduct.transactionID;
		m_LastReceipt 		= e.purchasedProduct.receipt;

		m_PurchaseInProgress = false;

		CheckHasFullVersion();


		// The flag is recomputed before the game is told, so Game.CompletePurchase sees the
		// updated HasFullVersion.
		Game game = Game.instance;

		if(game != null)
		{
			game.CompletePurchase();
		}

			
		return PurchaseProcessingResult.Complete;
	}
	
	public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
	{
		Debug.Log("Purchase failed: " + item.definition.id);
        LogOutput.LogAdd ("Purchase failed: " + item.definition.id);
		// Clearing the flag lets the player start another purchase.
		m_PurchaseInProgress = false;
	}
	
	/// <summary>
	/// Only logs: the controller stays null, so HasFullVersion keeps returning false and purchases
	/// stay disabled.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.LogError("Billing failed to initialize!");
        LogOutput.LogAdd ("Billing failed to initialize!");
		switch (error)
		{
		    case InitializationFailureReason.AppNotKnown:
			{
				Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                LogOutput.LogAdd ("Is your App correctly uploaded on the relevant publisher console?");
                break;
			}
		    case InitializationFailureReason.PurchasingUnavailable:
			{
				// Ask the user if billing is disabled in device settings.
				Debug.Log("Billing disabled!");
                LogOutput.LogAdd ("Billing disabled!");
                break;
			}
		    case InitializationFailureReason.NoProductsAvailable:
			{
				// Developer configuration error; check product metadata.
				Debug.Log("No products available for purchase!");
                LogOutput.LogAdd ("No products available for purchase!");
                break;
			}
		}
	}
	
	void Awake()
	{
		// The object is persisted before the singleton check, so a later copy also survives scene
		// loads but returns without initializing the store.
		DontDestroyOnLoad(transform.gameObject);

		if(_instance != null)
		{
			return;
		}

		_instance = this;
		
		var storeBuilder = StandardPurchasingModule.Instance();
		// Controls the prompts of the fake store that is used when no real store is present.
		storeBuilder.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
		
		var builder = ConfigurationBuilder.Instance(storeBuilder);
		
		builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
		
		m_IsGooglePlayStoreSelected     = Application.platform == RuntimePlatform.Android && storeBuilder.androidStore == AndroidStore.GooglePlay;

		// Maps the logical name to each store's id, so the rest of the code only uses
		// FULL_VERSION_NAME.
		builder.AddProduct(IAPManager.FULL_VERSION_NAME, ProductType.NonConsumable, new IDs(){
			{ FULL_VERSION_ID_IOS, AppleAppStore.Name },
			{ FULL_VERSION_ID_ANDROID,  GooglePlay.Name },
		});

		
		// Initialization completes asynchronously, through OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}
	

	void OnTransactionsRestored(bool success)
	{
		Debug.Log("Transactions restored.");
	}
	
	void OnDeferred(Product item)
	{
		Debug.Log("Purchase deferred: " + item.definition.id);
	}
	
	public void RegisterSucceeded(string cmUserName)
	{
		Debug.Log("RegisterSucceeded: cmUserName = " + cmUserName);
		m_CloudMoolahUserName = cmUserName;
	}

	public void RegisterFailed(FastRegisterError error, string errorMessage)
	{
		Debug.Log("RegisterFailed: error = " + error.ToString() + ", errorMessage = " + errorMessage);
	}

	/// <summary>
	/// Requires both the controller and the Apple extension set in OnInitialized.
	/// </summary>
	private bool IsInitialized()
	{
		return m_Controller != null && m_AppleExtensions != null;
	}
	
	public void RestorePurchases()
	{
		if (!IsInitialized())
		{
			Debug.Log("RestorePurchases FAIL. Not initialized.");
            LogOutput.LogAdd ("RestorePurchases FAIL. Not initialized.");
			return;
		}
		
		// Restore is only attempted on iPhone and macOS players; restored products are delivered
		// through ProcessPurchase, which recomputes the flag.
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
		    Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log("RestorePurchases started ...");
            LogOutput.LogAdd ("RestorePurchases started ...");
			
			m_AppleExtensions.RestoreTransactions(delegate(bool result) 
			  {
				// This does not mean anything was restored,
				// merely that the restoration process succeeded.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                LogOutput.LogAdd ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            LogOutput.LogAdd ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}
}
