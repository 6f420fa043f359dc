/*
 * Wraps Unity IAP as a singleton store listener. Initialise registers every product from
 * InAppPurchaseSettings with its Apple and Google ids and starts UnityPurchasing. OnInitialized
 * stores the controller, raises OnStoreInitialized and starts an Apple restore. PurchaseProduct
 * stores a callback per product id and starts the store purchase; ProcessPurchase and
 * OnPurchaseFailed later look that callback up by id to report the result. A purchase that arrives
 * with no waiting callback is held and granted the next time the same product is requested.
 */
using System;
using System.Collections.Generic;

using VelraVel.Common.Runtime.ExtensionMethods;
using VelraVel.Common.Runtime.Logging;
using VelraVel.Common.Runtime.Utils;

using UnityEngine;
using UnityEngine.Purchasing;
using Logger = VelraVel.Common.Runtime.Logging.Logger;

public class InAppPurchaseManager : SingletonMonoBehaviour<InAppPurchaseManager>, IStoreListener {
    #region Classvars

    /// <summary>
    /// False until OnInitialized runs; before then PurchaseProduct fails every request at once.
    /// </summary>
    private bool _isStoreInitialized;
    private InAppPurchaseSettings _settings;

    private IStoreController _storeController;
    private IExtensionProvider _storeExtensionProvider;

    /// <summary>
    /// Holds at most one callback per product id, and a later request replaces the earlier one.
    /// Entries are only added or replaced, so later store events for an id reuse its last callback.
    /// </summary>
    private Dictionary<string, Action<bool, string>> _callbacks;
    /// <summary>
    /// Purchases the store delivered while no callback was waiting, left unconfirmed until
    /// PurchaseProduct is called for the same id.
    /// </summary>
    private Dictionary<string, Product> _pendingPurchases;

    #endregion

    #region Events

    event Action _onStoreInitialized;

    public event Action OnStoreInitialized {
        add { _onStoreInitialized += value; }
        remove { _onStoreInitialized -= value; }
    }

    #endregion

    public bool Initialized {
        get { return _isStoreInitialized; }
    }

    protected override void Initialise() {
        _settings = InAppPurchaseSettings.Instance;

        _callbacks = new Dictionary<string, Action<bool, string>>();
        _pendingPurchases = new Dictionary<string, Product>();

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // The settings key doubles as the store product id that callbacks and pending purchases
        // are keyed by.
        foreach (string key in _settings.ProductInformations.Keys) {
            IAPProductInformation storeInformation = _settings.ProductInformations[key];
            builder.AddProduct(key, storeInformation.ProductType, new IDs {
                {
                    storeInformation.AppleProductId, AppleAppStore.Name
                }, {
                    storeInformation.AndroidProductId, GooglePlay.Name
                },
            });
        }

        UnityPurchasing.Initialize(this, builder);
    }

    public void PurchaseProduct(string productId, Action<bool, string> callback) {
        if (!_isStoreInitialized) {
            callback(false, "Store manager not initialized");
            return;
        }

        // A held purchase is granted without a new payment: it is dropped from the pending map,
        // the callback reports success, and then the store transaction is confirmed.
        if (_pendingPurchases.TryGetValue(productId, out Product pendingProduct)) {
            _pendingPurchases.Remove(productId);
            callback(true, string.Empty);
            _storeController.ConfirmPendingPurchase(pendingProduct);
            return;
        }

        try {
            Product product = _storeController.products.WithID(productId);
            if (product != null && product.availableToPurchase) {
                Debug.LogFormat(this, "Purchasing product asynchronously: '<b>{0}</b>'", product.definition.id);
                // asynchronously
                _storeController.InitiatePurchase(product);

                // Stored after the purchase is started, replacing any earlier callback for the
                // same id.
                if (_callbacks.ContainsKey(productId)) {
                    _callbacks[productId] = callback;
                } else {
                    _callbacks.Add(productId, callback);
                }
            } else {
                callback(false,
                    "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        } catch (Exception e) {
            // Any exception from the controller becomes a failed callback instead of propagating.
            callback(false, "BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        _storeController = controller;
        _storeExtensionProvider = extensions;

        _isStoreInitialized = true;
        _onStoreInitialized?.Invoke();

        RestorePurchases();
    }

    /// <summary>
    /// An initialization failure is ignored, so the manager stays uninitialized and every purchase
    /// request reports failure.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error) { }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        string productId = args.purchasedProduct.definition.id;

        // Products missing from settings are left Pending, and no callback runs.
        if (!_settings.ProductInformations.ContainsKey(productId)) {
            return PurchaseProcessingResult.Pending;
        }

        if (!_callbacks.ContainsKey(productId)) {
            // Kept until the product is bought again, then given and confirmed without a new payment.
            _pendingPurchases[productId] = args.purchasedProduct;
            return PurchaseProcessingResult.Pending;
        }

        Debug.LogFormat(this, "ProcessPurchase: PASS. Product: '<b>{0}</b>'", productId);
        Action<bool, string> callback = _callbacks[productId];
        callback(true, string.Empty);

        // Complete tells the store that the transaction is finished once the callback has
        // returned.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product transaction, PurchaseFailureReason failureReason) {
        string productId = transaction.definition.id;
        if (!_settings.ProductInformations.ContainsKey(productId)) {
            return;
        }

        // Failures for ids that never had a callback are dropped without any report.
        if (!_callbacks.ContainsKey(productId)) {
            return;
        }

        Action<bool, string> callback = _callbacks[productId];
        callback(false, "Purchase failed " + failureReason.GetDescription());
    }

    /// <summary>
    /// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google.
    /// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    /// </summary>
    void RestorePurchases() {
        if (!_isStoreInitialized) {
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform != RuntimePlatform.IPhonePlayer
            && Application.platform != RuntimePlatform.OSXPlayer) {
            return;
        }

        // Reached only on iOS and macOS players; other platforms returned above.
        IAppleExtensions appleExtensions = _storeExtensionProvider.GetExtension<IAppleExtensions>();
        // ... begin restoring purchases

        appleExtensions.RestoreTransactions(result => {
            // The callback only logs. Restored transactions are delivered through ProcessPurchase,
            // where those without a waiting callback are held as pending.
            Debug.Log("RestorePurchases continuing: " + result +
                      ". If no further messages, no purchases available to restore.");
        });
    }
}
