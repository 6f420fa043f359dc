/*
 * Binds one product to the UI. Name, description and icon are copied into their fields when the
 * matching flags are set, and the purchase button calls Purchase on the product. The product's
 * consumed event is passed on through a UnityEvent, and SetProduct moves that subscription from
 * the previous product to the new one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StoreItemVisual : MonoBehaviour {
    [SerializeField] private bool _useProductName;
    [SerializeField] private TextField _nameField;
    [SerializeField] private bool _useProductDescription;
    [SerializeField] private TextField _descriptionField;
    [SerializeField] private bool _useProductIcon;
    [SerializeField] private Image _iconImage;
    [SerializeField] private Button _purchaseButton;

    [SerializeField] private BaseProductData _storeProduct;

    [SerializeField] private UnityEvent _onProductConsumed;
    public UnityEvent OnProductConsumed {
        get { return _onProductConsumed; }
    }

    /// <summary>
    /// The product currently shown and subscribed to; null until SetProduct first receives a
    /// product.
    /// </summary>
    private BaseProductData _currentProduct;

    private void Start() {
        if (_storeProduct != null) {
            SetProduct(_storeProduct);
        }
    }

    public void SetProduct(BaseProductData product) {
        // Repeating the current product or passing null leaves the binding unchanged, so null
        // cannot clear it.
        if (product == _currentProduct || product == null) {
            return;
        }

        if (_currentProduct != null) {
            _currentProduct.OnProductConsumed -= OnProductConsumedEvent;
        }

        _currentProduct = product;

        if (_nameField != null && _useProductName) {
            _nameField.text = _currentProduct.Name;
        }

        if (_descriptionField != null && _useProductDescription) {
            _descriptionField.text = _currentProduct.Description;
        }

        if (_iconImage != null && _useProductIcon) {
            _iconImage.sprite = _currentProduct.Icon;
        }

        if (_purchaseButton != null) {
            // Removing the listener first keeps exactly one listener when SetProduct runs for
            // several products in turn.
            _purchaseButton.onClick.RemoveListener(PurchaseProduct);
            _purchaseButton.onClick.AddListener(PurchaseProduct);
        }

        // Only consumption is passed on; a failed purchase raises nothing here.
        _currentProduct.OnProductConsumed += OnProductConsumedEvent;
    }

    public void PurchaseProduct() {
        if (_currentProduct == null) {
            return;
        }

        _currentProduct.Purchase();
    }

    private void OnProductConsumedEvent(BaseProductData product) {
        // The product argument is ignored, so listeners learn only that the current product was
        // consumed.
        _onProductConsumed.Invoke();
    }
}
