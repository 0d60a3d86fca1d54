/*
 * Runs the shop window and Unity IAP purchasing. Showing the shop rebuilds its banners and starts
 * or refreshes store initialization, whose OnInitialized callback stores the controller and fills
 * each price label. A buy click maps an option id to its package and starts the purchase with the
 * waiting panel shown, and the store answers through ProcessPurchase or OnPurchaseFailed.
 * ProcessPurchase posts the receipt to the validator, and TryValidate reports the outcome by HTTP
 * status. Validation counters persist in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using UnityEngine.UI;

/// <summary>
/// One purchasable pack: package is the product id registered with the store and used for lookups,
/// id is what OnClickBuyIAP receives, and priceLabel gets the store's localized price.
/// </summary>
[Serializable]
public class IAPOption
{
    public int id;
    public string package;
    public string package_ios;
    public int diamonds;
    public string message;
    public Text priceLabel;

    public int triesValidated;
    public int triesNotValidated;
    public int triesError;
}

public class IAPManager : WindowBase, IStoreListener
{
    public static IAPManager instance;
    [SerializeField]
    public List<IAPOption> iaps;

    //IAP: per shop, so that a reloaded scene's shop is the store's listener again (not the destroyed one).
    public IStoreController m_StoreController;
    /// <summary>
    /// Set together with m_StoreController only in OnInitialized, and both must be non-null for
    /// IsInitialized to return true.
    /// </summary>
    private IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Counters mirrored in PlayerPrefs under the keys iapv, iapnv and iape, loaded in Awake
    /// through Init.
    /// </summary>
    public int triesValidated;
    public int triesNotValidated;
    public int triesError;

    // The receipt validator: the start points it at this machine.
    public string validatorURL = "https://iap-validator.example";

    /// <summary>
    /// Each showing also starts or refreshes store initialization and logs a Shop screen view.
    /// </summary>
    public override void OnShowWindow()
    {
        base.OnShowWindow();
        InitializePurchasing();

        AddBanner(typeof(NewGameBanner));
        AddBanner(typeof(TakeFreeDiamondsBanner));
        AddBanner(typeof(TakeFreeDiamondsVideoBanner));
        // The cards machine opens from this page (CardsMachineBanner.ClickOpen shows it over page 0).
        AddBanner(typeof(CardsMachineBanner));
        AddBanner(typeof(IapsBanner));

        GoogleAnalyticsV4.instance.LogScreen("Shop");
    }

    public void Init()
    {
        // Missing keys read as 0, so a fresh install starts every counter at zero.
        triesValidated = PlayerPrefs.GetInt("iapv", 0);
        triesNotValidated = PlayerPrefs.GetInt("iapnv", 0);
        triesError = PlayerPrefs.GetInt("iape", 0);
    }

    /// <summary>
    /// Each Add method increments its counter and writes it back under the same key Init reads.
    /// </summary>
    public void AddValidated()
    {
        triesValidated++;
        PlayerPrefs.SetInt("iapv", triesValidated);
    }
    public void AddNotValidated()
    {
        triesNotValidated++;
        PlayerPrefs.SetInt("iapnv", triesNotValidated);
    }
    public void AddError()
    {
        triesError++;
        PlayerPrefs.SetInt("iape", triesError);
    }

    public void UpdateBanners()
    {
        // Re-runs OnShowWindow only while the shop is the current window, which re-adds the
        // banners and refreshes prices.
        if(MenuManager.instance.currentWindow.option == MainMenuOption.SHOP)
        {
            OnShowWindow();
        }
    }

    public IAPOption GetIAP(string name)
    {
        // Matches on package, not id, and returns null when no option matches.
        return iaps.Find(i => i.package.Equals(name));
    }

    void Awake()
    {
        instance = this;
        // Counters load here, before any Add call can write them.
        Init();
    }

    public void OnIAPDone(string package)
    {
        Debug.Log("has comprado "+package);
    }

    public void InitializePurchasing()
    {
        // Once the store is ready, only the price labels are refreshed, and every package must be
        // a known product for WithID to find it.
        if (IsInitialized())
        {
            foreach(IAPOption iap in iaps)
            {
                iap.priceLabel.text = m_StoreController.products.WithID(iap.package).metadata.localizedPriceString;
            }
            return;
        }

        // On the first call every package is registered as a consumable and initialization starts
        // asynchronously, with the result arriving in OnInitialized or OnInitializeFailed.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach(IAPOption iap in iaps)
        {
            builder.AddProduct(iap.package, ProductType.Consumable);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyProductID(string productId)
    {
        try
        {
            if(IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);
                if(product != null && product.availableToPurchase)
                {
                    // The waiting panel is shown only when a purchase actually starts.
                    // OnPurchaseFailed and the failure branches of TryValidate hide it.
                    WaitingServerPanel.instance.Show();

                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring is attempted only on iPhone and OSX players; elsewhere the restore UI is
        // hidden straight away.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            // Coroutines on MarketController are started by name, so these strings must match the
            // method names exactly.
            MarketController.instance.StartCoroutine("ShowRestorePurchases");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // The callback fires when restoring ends, whether it succeeds or not. Restored
            // purchases come back through ProcessPurchase.
            apple.RestoreTransactions((bool result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                MarketController.instance.StartCoroutine("HideRestorePurchases");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);

            MarketController.instance.StartCoroutine("HideRestorePurchases");
        }
    }
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        foreach(IAPOption iap in iaps)
        {
            iap.priceLabel.text = m_StoreController.products.WithID(iap.package).metadata.localizedPriceString;
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // The receipt is parsed as Google purchase data, and its purchase data and signature are
        // sent as JSON to the validator's /receiptAndroid endpoint.
        GooglePurchaseData myReceiptData = new GooglePurchaseData(args.purchasedProduct.receipt);

        string uri = validatorURL;
        string endpointAndroid = "/receiptAndroid";

        string fullURIAndroid = uri + endpointAndroid;

        var data = System.Text.Encoding.UTF8.GetBytes(UnityEngine.JsonUtility.ToJson(new Validator.ReceiptWithPK(myReceiptData.inAppPurchaseData, myReceiptData.inAppDataSignature)));
        var headers = new System.Collections.Generic.Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");

        StartCoroutine(TryValidate(fullURIAndroid, data, headers, args, string.Empty));

        // Complete is returned before the validation coroutine runs, so the store finishes the
        // transaction whatever the validator answers.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Posts the body with WWW, which sends a POST because data is supplied, waits for the
    /// response, then branches on the STATUS response header.
    /// </summary>
    IEnumerator TryValidate(string url, byte[] data, Dictionary<string, string> headers, PurchaseEventArgs args, string state)
    {        
        WWW www = new WWW(url, data, headers);
        try
        {
            // The activity indicator calls are wrapped so that a failure there is logged without
            // stopping the request.
            UnityEngine.Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
            UnityEngine.Handheld.StartActivityIndicator();
        }
        catch(Exception exc)
        {
            Debug.LogException(exc);
        }

        Debug.Log("[VALIDATOR] WWW start");
        yield return www;
        Debug.Log("[VALIDATOR] WWW done");

        Handheld.StopActivityIndicator();

        if (www.isDone)
        {
            // WWW exposes the status line under the STATUS key. A missing header gives an empty
            // string, which selects the last, connection-failure branch.
            string responseStatus = (www.responseHeaders != null && www.responseHeaders.ContainsKey("STATUS")) ? www.responseHeaders["STATUS"] : string.Empty;
            Debug.Log("[VALIDATOR] WWW Status: " + responseStatus);
            // Matching is by substring, so a line such as HTTP/1.1 200 OK counts as success, and
            // 200 is checked before the error codes.
            if (responseStatus.Contains("200"))
            {
                Debug.Log("[VALIDATOR] validated. " + System.Text.Encoding.UTF8.GetString(www.bytes));

                // Success reports the purchase to analytics, asks OnlineManager to check the
                // in-app product, and logs a transaction and an item keyed by the device id plus
                // milliseconds since the Unix epoch.
                GAController.instance.OnPurchaseDiamonds(args.purchasedProduct.definition.id, true, false);
                OnlineManager.instance.CheckInApp("com.sybevel.crossycreeper", args.purchasedProduct.definition.id, string.Empty);

                GoogleAnalyticsV4.instance.LogTransaction(SystemInfo.deviceUniqueIdentifier.ToString() + "_" + milisecondsFromUnixStartUntillNow().ToString(), "Shop", (double)args.purchasedProduct.metadata.localizedPrice, 0, 0, args.purchasedProduct.metadata.isoCurrencyCode);
                GoogleAnalyticsV4.instance.LogItem(SystemInfo.deviceUniqueIdentifier.ToString() + "_" + milisecondsFromUnixStartUntillNow().ToString(), args.purchasedProduct.definition.id, args.purchasedProduct.definition.id, "_", (double)args.purchasedProduct.metadata.localizedPrice, 1, args.purchasedProduct.metadata.isoCurrencyCode);                
            }
            // error sent by the server
            else if (responseStatus.Contains("500"))
            {
                // Statuses 500 and 504 report OnPurchaseDiamonds with false, true, as does a
                // missing status. Any other status reports false, false.
                Debug.LogError("[VALIDATOR] server error: " + responseStatus +", validating\n" + www.error);
                GAController.instance.OnPurchaseDiamonds(args.purchasedProduct.definition.id, false, true);
                WaitingServerPanel.instance.Hide();
            }
            // HTTP Timeout error
            else if (responseStatus.Contains("504"))
            {
                Debug.LogError("[VALIDATOR] server error: " + responseStatus + ", validating\n" + www.error);
                WaitingServerPanel.instance.Hide();
                GAController.instance.OnPurchaseDiamonds(args.purchasedProduct.definition.id, false, true);
                

            }
            // the validation itself failed
            else if(!string.IsNullOrEmpty(responseStatus))
            {
                Debug.LogError("[VALIDATOR] validation error: " + responseStatus);
                GAController.instance.OnPurchaseDiamonds(args.purchasedProduct.definition.id, false, false);
                WaitingServerPanel.instance.Hide();
            }
            else
            {
                if(string.IsNullOrEmpty(www.error))
                    Debug.LogError("[VALIDATOR] no error or status code");
                else
                    Debug.LogError("[VALIDATOR] error while calling: " + www.error);

                Debug.Log("[VALIDATOR] could not connect to " + www.url + ", validating...");
                GAController.instance.OnPurchaseDiamonds(args.purchasedProduct.definition.id, false, true);
                WaitingServerPanel.instance.Hide();
            }
        }
        else
        {
            // If the request is not done, it is disposed and the panel hidden, with nothing
            // reported.
            Debug.LogWarning("[VALIDATOR] " + www.url + " timeout, validating...");
            www.Dispose();
            WaitingServerPanel.instance.Hide();
        }
    }

    public double milisecondsFromUnixStartUntillNow() {
        // Floors the UTC milliseconds elapsed since the Unix epoch to a whole number returned as a
        // double.
        return System.Math.Floor(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc)).TotalMilliseconds);
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific id and reason, shows a translated native Android message, and
        // hides the waiting panel.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        MNAndroidNative.showMessage("Error", I2.Loc.LocalizationManager.GetTranslation("on_message_purchase_error"), I2.Loc.LocalizationManager.GetTranslation("try_again"));
        WaitingServerPanel.instance.Hide();
    }

    public void OnClickBuyIAP(int id)
    {
        // The id must match an option; otherwise Find returns null and reading its package throws.
        BuyProductID(iaps.Find(iap => iap.id == id).package);
    }
}
