using UnityEngine;

/// <summary>
/// An asset shown to the player, such as a store product.
/// </summary>
public abstract class VisibleScriptableObject : ScriptableObject
{
}
