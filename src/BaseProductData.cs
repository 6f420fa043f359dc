/*
 * Abstract product asset that charges its cost and then applies its effect. Purchase logs the
 * attempt with StoreAnalytics and hands the cost object a callback. On success that callback runs
 * the subclass's Consume and then raises OnProductConsumed; on failure it raises
 * OnProductFailedToPurchase instead.
 */
using System;
using UnityEngine;

[System.Serializable]
public abstract class BaseProductData : VisibleScriptableObject {
    event Action<BaseProductData> _onProductConsumed;

    public event Action<BaseProductData> OnProductConsumed {
        add { _onProductConsumed += value; }
        remove { _onProductConsumed -= value; }
    }

    event Action<BaseProductData> _onProductFailedToPurchase;

    public event Action<BaseProductData> OnProductFailedToPurchase {
        add { _onProductFailedToPurchase += value; }
        remove { _onProductFailedToPurchase -= value; }
    }

    #region Inspector Member variables

    [SerializeField] private string _name;
    [SerializeField, Multiline] private string _description;
    [SerializeField] private Sprite _icon;
    [SerializeField] private BaseCostData _cost;

    #endregion

    #region Properties

    public string Name {
        get { return _name; }
    }

    public string Description {
        get { return _description; }
    }

    public Sprite Icon {
        get { return _icon; }
    }

    public BaseCostData Cost {
        get { return _cost; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// With no cost assigned this returns before logging, and neither event is raised.
    /// </summary>
    public virtual void Purchase() {
        if (_cost == null) {
            return;
        }

        // Logged before the cost runs, so the analytics sequence already exists when the cost
        // reports its result and is matched by this product's Cost.
        StoreAnalytics.Instance.LogNewPurchase(this);
        _cost.Purchase(OnCostPurchased);
    }

    private void OnCostPurchased(bool success) {
        if (success) {
            // Consume runs before listeners are notified, so handlers of the consumed event see
            // the product's effect already applied.
            Consume();

            _onProductConsumed?.Invoke(this);
        } else {
            _onProductFailedToPurchase?.Invoke(this);
        }
    }

    #endregion

    #region Abstract Methods

    protected abstract void Consume();

    #endregion
}
