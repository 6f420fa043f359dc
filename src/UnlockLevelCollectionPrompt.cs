/*
 * For a chosen level collection, finds the first configured unlock product with a matching
 * collection id and shows a popup offering it. The answer is logged to StoreAnalytics, and
 * accepting purchases the selected product.
 */
using System;
using VelraVel.Common.Runtime.Gui;
using UnityEngine;

public class UnlockLevelCollectionPrompt : MonoBehaviour {
    #region Inspector Member Variables

    [SerializeField] private UnlockLevelCollectionProductData[] _products;
    /// <summary>
    /// Carries the product from ShowPrompt to the popup callback and keeps the last one shown,
    /// because nothing clears it after an answer.
    /// </summary>
    private UnlockLevelCollectionProductData _selectedProduct;

    [SerializeField] private string _popupResourcesPath = "Default Popup";

    #endregion

    #region Properties

    public string PopupResourcesPath {
        get { return _popupResourcesPath; }
        set { _popupResourcesPath = value; }
    }

    #endregion

    public void ShowPrompt(LevelCollection levelCollection) {
        if (levelCollection == null || string.IsNullOrEmpty(_popupResourcesPath)) {
            return;
        }

        // If no product matches, no popup appears and any earlier selection is kept.
        foreach (UnlockLevelCollectionProductData product in _products) {
            if (!product.LevelCollectionId.Equals(levelCollection.UniqueId)) {
                continue;
            }

            _selectedProduct = product;
            PopupManager.GetPopupInstance(this, _popupResourcesPath, _selectedProduct.Name,
                _selectedProduct.Description, OnPopupAcceptSelected, OnPopupRejectSelected).Show();

            return;
        }
    }

    private void OnPopupRejectSelected() {
        StoreAnalytics.Instance.LogPurchaseExtraCurrencyPrompt(false);
    }

    private void OnPopupAcceptSelected() {
        // Logged even when no product has been selected yet.
        StoreAnalytics.Instance.LogPurchaseExtraCurrencyPrompt(true);

        if (_selectedProduct == null) {
            return;
        }

        _selectedProduct.Purchase();
    }
}
