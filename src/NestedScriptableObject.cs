using UnityEngine;

/// <summary>
/// An asset kept inside another asset, such as a product's cost or action.
/// </summary>
public abstract class NestedScriptableObject : ScriptableObject
{
}
