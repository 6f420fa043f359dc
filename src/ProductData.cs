/*
 * Product whose effect is to complete its assigned framework action when the purchase succeeds.
 */
using FullSerializer;
using UnityEngine;

[System.Serializable]
public class ProductData : BaseProductData {
    #region Inspector Member variables

    [SerializeField] private BaseFrameworkAction _action;

    #endregion

    #region Properties

    /// <summary>
    /// fsIgnore keeps the action out of FullSerializer output.
    /// </summary>
    [fsIgnore]
    public virtual BaseFrameworkAction Action {
        get { return _action; }
    }

    #endregion

    protected override void Consume() {
        _action.CompleteAction();
    }
}
