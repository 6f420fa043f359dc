/*
 * Shows or hides a screen by setting its object's active state.
 */
using UnityEngine;

public class BaseScreen : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
