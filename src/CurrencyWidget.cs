/*
 * Keeps the currency and multiplier labels in step with CurrencyManager. OnEnable caches the
 * manager and the current amount, subscribes to both change events and applies the current
 * multiplier; OnDisable unsubscribes. Each value change is compared with the cached amount to
 * choose the earn or the spend effect.
 */
using UnityEngine;

/// <summary>
/// Component to show the currency in real time
/// </summary>
public class CurrencyWidget : MonoBehaviour {
    [SerializeField] private TextField _currencyText;

    [SerializeField] private TextField _currencyMultiplierText;

    [SerializeField] private TextUpdateEffect _earnEffect;

    [SerializeField] private TextUpdateEffect _spendEffect;
    /// <summary>
    /// The last amount seen, used only to tell earning from spending on the next change.
    /// </summary>
    private int _currencyAmount;

    private CurrencyManager _currencyManager;

    private void OnEnable() {
        _currencyManager = CurrencyManager.Instance;
        _currencyAmount = _currencyManager.Currency;

        if (_currencyText != null) {
            _currencyText.text = _currencyManager.CurrencyText;
        }

        _currencyManager.OnCurrencyValueChanged += CurrencyManagerOnCurrencyValueChanged;
        _currencyManager.OnCurrencyMultiplierChanged += CurrencyManagerOnCurrencyMultiplierChanged;

        // Called directly so the label shows the multiplier already in effect when the widget is
        // enabled.
        CurrencyManagerOnCurrencyMultiplierChanged(_currencyManager.CurrencyMultiplier);
    }

    private void OnDisable() {
        // Guards against being disabled before OnEnable ever cached the manager.
        if (_currencyManager == null) {
            return;
        }

        _currencyManager.OnCurrencyValueChanged -= CurrencyManagerOnCurrencyValueChanged;
        _currencyManager.OnCurrencyMultiplierChanged -= CurrencyManagerOnCurrencyMultiplierChanged;
    }

    private void CurrencyManagerOnCurrencyValueChanged(int amount) {
        // An equal amount counts as spending: a change from 50 to 50 runs the spend effect.
        bool earn = _currencyAmount < amount;
        _currencyAmount = amount;

        if (earn && _earnEffect != null) {
            _earnEffect.UpdateText(_currencyManager.CurrencyText);
        } else if (!earn && _spendEffect != null) {
            _spendEffect.UpdateText(_currencyManager.CurrencyText);
        } else if (_currencyText != null) {
            // The plain label is written only when the matching effect is unassigned; otherwise
            // the effect receives the new text.
            _currencyText.text = _currencyManager.CurrencyText;
        }
    }

    private void CurrencyManagerOnCurrencyMultiplierChanged(float currencyMultiplier) {
        if (_currencyMultiplierText == null) {
            return;
        }

        // A multiplier of 1 or less hides the label; 1.5 shows "x1.5".
        if (currencyMultiplier <= 1) {
            _currencyMultiplierText.gameObject.SetActive(false);
            return;
        }

        _currencyMultiplierText.text = "x" + currencyMultiplier;
        _currencyMultiplierText.gameObject.SetActive(true);
    }
}
