/*
 * Groups a product's purchase attempts into a sequence that collects parameters across attempts,
 * cost results and extra-currency prompts. Each finished sequence is sent as one "StorePurchase"
 * custom event to Unity Analytics, and each step also sends an immediate Google Analytics event.
 * LogNewPurchase opens a sequence or adds an attempt to one, the cost-result methods close it, and
 * the prompt method attaches the user's answer. Every open sequence is flushed when the active
 * scene changes.
 */
using System.Collections.Generic;
using VelraVel.Common.Runtime.Utils;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class StoreAnalytics : SingletonMonoBehaviour<StoreAnalytics> {
    #region Private classes

    /// <summary>
    /// One product's purchase history within a scene. Per-attempt keys carry the attempt number, so
    /// a second attempt adds result_2 beside result_1 in the same event.
    /// </summary>
    private class PurchaseSequence {
        private bool _isCurrencyBased;

        private float _currencyAmount;
        private string _productName;
        private BaseProductData _productData;
        private Dictionary<string, object> _parameters;

        /// <summary>
        /// Starts at 1 for the attempt that opened the sequence; SetNewAttempt allows one more
        /// attempt before it tells the caller to close the sequence.
        /// </summary>
        private int _attempts = 1;

        /// <summary>
        /// The currency held when the purchase began is sent as the event value, truncated to whole
        /// units, and a second event is labelled with the scene name.
        /// </summary>
        public PurchaseSequence(BaseProductData productData, float currencyAmount, string scene) {
            _parameters = new Dictionary<string, object>();
            _productData = productData;
            _productName = productData.name;
            _currencyAmount = currencyAmount;

            _parameters.Add("productName", productData.name);
            _parameters.Add("currencyAmount", currencyAmount);
            _parameters.Add("scene", scene);

            GoogleAnalyticsManager.Instance.LogEvent(
                new EventHitBuilder().SetEventCategory("PurchaseAction")
                    .SetEventAction(productData.name)
                    .SetEventLabel("CurrentMoney")
                    .SetEventValue((long) currencyAmount)
            );
            GoogleAnalyticsManager.Instance.LogEvent(
                new EventHitBuilder().SetEventCategory("PurchaseAction").SetEventAction(productData.name)
                    .SetEventLabel(scene));
        }

        /// <summary>
        /// Name-only variant. Product stays null, so only the name-based lookups can find this
        /// sequence, and lookups by cost object skip it.
        /// </summary>
        public PurchaseSequence(string productName, float currencyAmount, string scene) {
            _parameters = new Dictionary<string, object>();
            _productName = productName;
            _currencyAmount = currencyAmount;

            _parameters.Add("productName", productName);
            _parameters.Add("currencyAmount", currencyAmount);
            _parameters.Add("scene", scene);


            GoogleAnalyticsManager.Instance.LogEvent(
                new EventHitBuilder().SetEventCategory("PurchaseAction").SetEventAction(productName)
                    .SetEventLabel("CurrentMoney").SetEventValue((long) currencyAmount)
            );
            GoogleAnalyticsManager.Instance.LogEvent(
                new EventHitBuilder().SetEventCategory("PurchaseAction").SetEventAction(productName)
                    .SetEventLabel(scene));
        }


        public bool IsCurrencyBased {
            get { return _isCurrencyBased; }
        }

        public string ProductName {
            get { return _productName; }
        }

        public BaseProductData Product {
            get { return _productData; }
        }

        /// <summary>
        /// costType has no attempt suffix, so a second call on the same sequence would throw from
        /// Dictionary.Add; LogPurchaseCostResult removes the sequence right after this call.
        /// </summary>
        public void AddCostData(string costType, bool success, string errorDescription = null) {
            string result = success ? "success" : "failure";

            _parameters.Add("result_" + _attempts, result);
            _parameters.Add("costType", costType);
            if (!string.IsNullOrEmpty(errorDescription)) {
                _parameters.Add("error_" + _attempts, errorDescription);
            }

            GoogleAnalyticsManager.Instance.LogEvent(
                new EventHitBuilder().SetEventCategory("PurchaseAction").SetEventAction(_productName)
                    .SetEventLabel(success ? "PurchaseSuccess" : "PurchaseFailed"));
        }

        /// <summary>
        /// Marks the sequence currency-based, which changes how SetNewAttempt and the lookups treat
        /// it. costType and productCost are written through the indexer and overwrite across
        /// attempts, while result_N and amountDifference_N are added per attempt. For example, 100
        /// held and a cost of 120 record an amount difference of -20.
        /// </summary>
        public void AddCurrencyCostData(float productCost, bool success) {
            _isCurrencyBased = true;

            string result = success ? "success" : "failure";
            float amount = _currencyAmount - productCost;

            _parameters["costType"] = "in-game-currency";
            _parameters["productCost"] = productCost;
            _parameters.Add("result_" + _attempts, result);
            _parameters.Add("amountDifference_" + _attempts, amount);

            GoogleAnalyticsManager.Instance.LogEvent(
                new EventHitBuilder().SetEventCategory("PurchaseAction").SetEventAction(_productName)
                    .SetEventLabel(success ? "PurchaseSuccess" : "PurchaseFailed"));
        }

        /// <summary>
        /// Attempts go 1, then 2 (true), then 3 (false). Only currency-based sequences record the
        /// new balance, as currencyAmount_2, and it becomes the base for the next amountDifference.
        /// </summary>
        public bool SetNewAttempt(float currencyAmount) {
            _attempts++;

            if (_attempts > 2) {
                return false;
            }

            if (IsCurrencyBased) {
                _currencyAmount = currencyAmount;
                _parameters.Add("currencyAmount_" + _attempts, currencyAmount);
            }

            return true;
        }

        /// <summary>
        /// Written through the indexer, so a later prompt answer replaces an earlier one.
        /// </summary>
        public void AddPromptResults(bool success) {
            _parameters["promptResults"] = success ? "accepted" : "rejected";

            GoogleAnalyticsManager.Instance.LogEvent(
                new EventHitBuilder().SetEventCategory("PurchaseAction").SetEventAction(_productName)
                    .SetEventLabel(success ? "PromtSuccess" : "PromptFailed"));
        }

        public void LogSequence() {
            Analytics.CustomEvent("StorePurchase", _parameters);
        }
    }

    #endregion

    private CurrencyManager _currencyManager;
    /// <summary>
    /// Open sequences, in the order they were opened.
    /// </summary>
    private List<PurchaseSequence> _purchaseSequences;

    protected override void Initialise() {
        _currencyManager = CurrencyManager.Instance;
        _purchaseSequences = new List<PurchaseSequence>();
        SceneManager.activeSceneChanged += OnActiveSceneChanged;
    }

    /// <summary>
    /// Flushes every open sequence so that no sequence spans scenes.
    /// </summary>
    private void OnActiveSceneChanged(Scene scene, Scene newScene) {
        foreach (PurchaseSequence sequence in _purchaseSequences) {
            sequence.LogSequence();
        }

        _purchaseSequences.Clear();
    }

    /// <summary>
    /// Searches newest first for an open sequence of the same product asset. Within the attempt
    /// limit that sequence takes the new attempt. Past the limit it is logged and dropped, and a
    /// fresh sequence opens: a third purchase of the same product closes the old sequence and
    /// starts a new one at attempt 1.
    /// </summary>
    public void LogNewPurchase(BaseProductData product) {
        int currencyAmount = _currencyManager.Currency;
        // Walking backwards keeps the remaining indices valid after RemoveAt.
        for (int i = _purchaseSequences.Count - 1; i >= 0; i--) {
            PurchaseSequence purchaseSequence = _purchaseSequences[i];
            if (purchaseSequence.Product == product) {
                if (purchaseSequence.SetNewAttempt(currencyAmount)) {
                    return;
                } else {
                    purchaseSequence.LogSequence();
                    _purchaseSequences.RemoveAt(i);
                }
            }
        }

        string scene = SceneManager.GetActiveScene().name;
        _purchaseSequences.Add(new PurchaseSequence(product, currencyAmount, scene));
    }

    /// <summary>
    /// Also matches sequences opened with a product asset whose asset name equals productName,
    /// because both constructors store that name.
    /// </summary>
    public void LogNewPurchase(string productName) {
        int currencyAmount = _currencyManager.Currency;
        for (int i = _purchaseSequences.Count - 1; i >= 0; i--) {
            PurchaseSequence purchaseSequence = _purchaseSequences[i];
            if (purchaseSequence.ProductName == productName) {
                if (purchaseSequence.SetNewAttempt(currencyAmount)) {
                    return;
                } else {
                    purchaseSequence.LogSequence();
                    _purchaseSequences.RemoveAt(i);
                }
            }
        }

        string scene = SceneManager.GetActiveScene().name;
        _purchaseSequences.Add(new PurchaseSequence(productName, currencyAmount, scene));
    }


    /// <summary>
    /// Takes the first sequence whose product uses this exact cost object and closes it whether the
    /// cost succeeded or failed.
    /// </summary>
    public void LogPurchaseCostResult(BaseCostData costData, string costType, bool success,
        string errorDescription = null) {
        PurchaseSequence purchaseSequence = null;
        foreach (PurchaseSequence sequence in _purchaseSequences) {
            if (sequence.Product?.Cost != costData) {
                continue;
            }

            purchaseSequence = sequence;
            break;
        }

        if (purchaseSequence == null) {
            return;
        }

        purchaseSequence.AddCostData(costType, success, errorDescription);
        purchaseSequence.LogSequence();
        _purchaseSequences.Remove(purchaseSequence);
    }

    public void LogPurchaseCurrencyCostResult(BaseCostData costData, float productCost, bool success) {
        PurchaseSequence purchaseSequence = null;

        // Iterates over a copy because sequences are removed inside the loop. Any currency-based
        // sequence for another cost that comes before the match is logged and closed. If there is
        // no match, every such sequence is closed.
        foreach (PurchaseSequence sequence in _purchaseSequences.ToArray()) {
            if (sequence.IsCurrencyBased && sequence.Product?.Cost != costData) {
                sequence.LogSequence();
                _purchaseSequences.Remove(sequence);
            }

            if (sequence.Product?.Cost != costData) {
                continue;
            }

            purchaseSequence = sequence;
            break;
        }

        if (purchaseSequence == null) {
            return;
        }

        purchaseSequence.AddCurrencyCostData(productCost, success);
        // A failed currency purchase stays open, so the extra-currency prompt and a retry can add
        // to the same sequence.
        if (success) {
            purchaseSequence.LogSequence();

            _purchaseSequences.Remove(purchaseSequence);
        }
    }

    /// <summary>
    /// Same as the cost-object overload, but matching by product name, so name-only sequences can
    /// be found too.
    /// </summary>
    public void LogPurchaseCurrencyCostResult(string productName, float productCost, bool success) {
        PurchaseSequence purchaseSequence = null;

        foreach (PurchaseSequence sequence in _purchaseSequences.ToArray()) {
            if (sequence.IsCurrencyBased && sequence.ProductName != productName) {
                sequence.LogSequence();
                _purchaseSequences.Remove(sequence);
            }

            if (sequence.ProductName != productName) {
                continue;
            }

            purchaseSequence = sequence;
            break;
        }

        if (purchaseSequence == null) {
            return;
        }

        purchaseSequence.AddCurrencyCostData(productCost, success);
        if (success) {
            purchaseSequence.LogSequence();
            _purchaseSequences.Remove(purchaseSequence);
        }
    }

    /// <summary>
    /// Attaches the answer to the first currency-based sequence, which is usually the purchase that
    /// just failed for lack of currency.
    /// </summary>
    public void LogPurchaseExtraCurrencyPrompt(bool success) {
        PurchaseSequence purchaseSequence = null;

        foreach (PurchaseSequence sequence in _purchaseSequences) {
            if (!sequence.IsCurrencyBased) {
                continue;
            }

            purchaseSequence = sequence;
            break;
        }

        if (purchaseSequence == null) {
            return;
        }

        purchaseSequence.AddPromptResults(success);

        // Rejecting closes the sequence; accepting leaves it open for the purchase that follows.
        if (!success) {
            purchaseSequence.LogSequence();

            _purchaseSequences.Remove(purchaseSequence);
        }
    }
}
