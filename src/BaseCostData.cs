/*
 * Base for store costs; Purchase reports success or failure through its callback.
 */
using System;

public abstract class BaseCostData : NestedScriptableObject
{
    public virtual bool Purchasable => true;

    public abstract void Purchase(Action<bool> callback);
}
