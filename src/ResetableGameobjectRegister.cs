/*
 * Collects every ResetableGameobject found at Start and resets them all on request; the static
 * entry point does nothing when no instance exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResetableGameobjectRegister : EditorSingleton<ResetableGameobjectRegister>
{
	[SerializeField]
	private List<ResetableGameobject> _resetableGameobjects = new List<ResetableGameobject>();

	private void Start()
	{
		// AddRange appends to any serialized entries rather than replacing them.
		_resetableGameobjects.AddRange(FindObjectsOfType<ResetableGameobject>());
	}

	private void ResetGameobjects()
	{
		foreach (var resetableGameobject in _resetableGameobjects) {
			resetableGameobject.ResetGameobject();
		}
	}

	public static void ResetRegisteredGameobjects()
	{
		if (Instance == null) {
			return;
		}
		Instance.ResetGameobjects();
	}
}
