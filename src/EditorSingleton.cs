using UnityEngine;

/// <summary>
/// A component placed once in a scene; Instance is that one, or null when the scene has none.
/// </summary>
public abstract class EditorSingleton<T> : MonoBehaviour where T : EditorSingleton<T>
{
	public static T Instance
	{
		get { return FindObjectOfType<T>(); }
	}
}
