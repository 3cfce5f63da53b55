/*
 * Keeps one persistent purchasing object that registers the items in the android list with Unity
 * IAP for Google Play, starts purchases by index and passes each processed purchase to the
 * UnityEvent of the item whose id matches. Awake keeps a single surviving instance, Start triggers
 * initialization, and OnInitialized stores the controller and extension provider in static fields
 * that every buy and restore call checks first. Store failures and unmatched purchases are routed
 * to OnPurchaseFail. The money and character reward methods update DataManager, and character
 * ownership is also saved through ObscuredPrefs.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

public class IapManager : MonoBehaviour, IStoreListener
{
    public static IapManager Instance { set; get; }
    public string publicKey;

    /// <summary>
    /// Inspector-editable entry that pairs a store product id and type with the event fired when
    /// that product's purchase is processed.
    /// </summary>
    [Serializable]
    public struct IapItem {
        public string id;
        public ProductType productType;
        public UnityEvent OnPurchaseSuccess;

    }
    /// <summary>
    /// Only this array is registered, bought from and matched in the shown methods, and its indices
    /// are what buy expects.
    /// </summary>
    public IapItem[] android; 
    public IapItem[] ios;

    public UnityEvent OnPurchaseFail;

    public  System.Action onCharacterPurchaseSucceed;
    /// <summary>
    /// Shared by all instances; the first Awake sets it and nothing shown resets it, so any later
    /// copy of this object destroys itself.
    /// </summary>
    static bool created;
    bool isCoinCar = false;

    /// <summary>
    /// Static, so the initialized store outlives a destroyed instance; OnApplicationQuit clears
    /// both references.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public System.Action onCompleteRestore;

    private void Awake()
    {
        if (!created)
        {
            DontDestroyOnLoad(this.gameObject);
            created = true;

        }

        else
        {
            Destroy(gameObject);
            return;
        }
        // Set only on the surviving instance, because duplicates have already returned above.
        Instance = GetComponent<IapManager>();
    }

    private void Start()
    {
        // Skips a second initialization while an earlier controller is still held in the static
        // field.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            Debug.Log("init return");
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Each item's id is mapped to itself under the Google Play store name, so its store id
        // equals its general id.
        for (int i = 0; i < android.Length; i++) {
            builder.AddProduct(android[i].id, android[i].productType,
                new IDs()
                {

                    { android[i].id, GooglePlay.Name }


                });
        }
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(publicKey);

        // Initialization is asynchronous: results arrive through OnInitialized or
        // OnInitializeFailed, and until then IsInitialized is false and purchases are only logged
        // as failures.
        UnityPurchasing.Initialize(this, builder);
    }



    private bool IsInitialized()
    {
        Debug.Log("m_StoreExtensionProvider : "+ (m_StoreController != null));
        Debug.Log("m_StoreExtensionProvider : " + (m_StoreExtensionProvider != null));
        // Both references are assigned together in OnInitialized and cleared together on quit, so
        // normally both are set or neither is.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void buy(int index) {
        // The index must lie within android; an out-of-range index throws before any store call.
        BuyProductID(android[index].id);
    }

    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // Look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Restore purchases function
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            // The completion callback runs on this early return as well, so callers get it whether
            // or not a restore was attempted.
            onCompleteRestore();
            return;
        }

        // A restore is requested only on Apple players; every other platform logs and falls
        // through to the completion callback.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {

            Debug.Log("RestorePurchases started ...");



            var appleExtensions = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            appleExtensions.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                if (result)
                {
                    Debug.Log("****************\t\t\tRestore Successsss\t\t\t****************");
                }
                else
                {
                    Debug.Log("****************\t\t\tRestore Failedddddd\t\t\t****************");
                }
            });
        }

        else

        {
            Debug.Log(
                "RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);

        }
        // This runs right after RestoreTransactions is requested, so it does not wait for the
        // result passed to the callback above.
        onCompleteRestore();


    }

    //
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);

    }


    /// <summary>
    /// Scans android in order with an ordinal, case-sensitive id comparison and fires the first
    /// match's success event. A purchase whose id matches no item fires OnPurchaseFail instead.
    /// Both paths return Complete, which tells Unity IAP the transaction is finished.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        for (int i=0; i < android.Length; i++)
        {
            if (isMyProductIdEqualsPurchaseProductDefId(android[i].id, args))
            {
                android[i].OnPurchaseSuccess.Invoke();
                return PurchaseProcessingResult.Complete;
            }
        }
        Debug.Log("PURCHASE FAILED");
        if (OnPurchaseFail != null)
        {
            OnPurchaseFail.Invoke();

        }
        return PurchaseProcessingResult.Complete;

    }
    private bool isMyProductIdEqualsPurchaseProductDefId(string myProductId, PurchaseEventArgs args)
    {
        if (string.Equals(args.purchasedProduct.definition.id, myProductId, StringComparison.Ordinal))
        {
            return true;
        }
        return false;
    }
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed : " + failureReason));
        if(OnPurchaseFail != null)
        {
            OnPurchaseFail.Invoke();
          
        }
    }

    private void OnApplicationQuit()
    {
        // Clearing the statics on quit means a new instance's Start initializes again instead of
        // reusing old references.
        m_StoreController = null;
        m_StoreExtensionProvider = null;
    }


    /// <summary>
    /// Adds the amount to DataManager.Money and passes the new total to the UI as an int; for
    /// example, Money 150 and _value 100 shows 250.
    /// </summary>
    public void OnMoneyPurchaseSuccess(int _value) {
        DataManager DM = DataManager.Instance;
        DM.Money = DM.Money + _value;
        UIManager.Instance.OnMoneyChange((int)DataManager.Instance.Money);
    }


    /// <summary>
    /// _value is a character id as decimal text, and int.Parse throws FormatException for
    /// non-numeric text. An id that is already owned only fires the callback, so a repeat purchase
    /// adds no duplicate list entry and does not rewrite the saved flag.
    /// </summary>
    public void OnCharacterPurchaseSuccess(string _value) {
        if (DataManager.Instance.characterList.Contains(int.Parse(_value))) {
            onCharacterPurchaseSucceed();
            return;

        }
        else {
            DataManager.Instance.characterList.Add(int.Parse(_value.ToString()));
            Save(_value);
            onCharacterPurchaseSucceed();
        }
    }

    void Save(string _value) {
        // The id text itself is the key and 1 is the owned flag, so id "13" is stored as key "13"
        // with value 1.
        ObscuredPrefs.SetInt(_value, 1);
    }

}
