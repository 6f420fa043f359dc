/*
 * Shows a popup offering one product and reports the user's answer to StoreAnalytics before acting
 * on it. Accepting calls the product's Purchase; rejecting only logs the answer.
 */
using VelraVel.Common.Runtime.Gui;
using UnityEngine;

public class StoreItemPrompt : MonoBehaviour {
    #region Inspector Member Variables

    [SerializeField] private BaseProductData _product;
    [SerializeField] private string _popupResourcesPath = "Default Popup";

    #endregion

    #region Properties

    public BaseProductData Product {
        get { return _product; }
        set { _product = value; }
    }

    public string PopupResourcesPath {
        get { return _popupResourcesPath; }
        set { _popupResourcesPath = value; }
    }

    #endregion

    public void ShowPrompt() {
        // Without a product or a popup path no popup is shown, so neither answer callback can run.
        if (_product == null || string.IsNullOrEmpty(_popupResourcesPath)) {
            return;
        }

        PopupManager.GetPopupInstance(this, _popupResourcesPath, _product.Name, _product.Description,
            OnPopupAcceptSelected, OnPopupRejectSelected).Show();
    }

    private void OnPopupRejectSelected() {
        StoreAnalytics.Instance.LogPurchaseExtraCurrencyPrompt(false);
    }

    private void OnPopupAcceptSelected() {
        // Logged before the null check, so the answer is recorded even if the product was cleared
        // while the popup was open.
        StoreAnalytics.Instance.LogPurchaseExtraCurrencyPrompt(true);

        if (_product == null) {
            return;
        }

        _product.Purchase();
    }
}
