using UnityEngine.UI;

/// <summary>
/// A text the game writes to.
/// </summary>
public class TextField : Text
{
}
