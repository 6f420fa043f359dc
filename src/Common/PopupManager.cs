using System;
using UnityEngine;

namespace VelraVel.Common.Runtime.Gui
{
	public static class PopupManager
	{
		/// <summary>
		/// A hidden popup named after its resources path, with its title, message and callbacks; Show
		/// opens it.
		/// </summary>
		public static Popup GetPopupInstance(object context, string resourcesPath, string title, string message, Action onAccept, Action onReject)
		{
			var popupObject = new GameObject(resourcesPath);
			popupObject.SetActive(false);
			var popup = popupObject.AddComponent<Popup>();
			popup.Initialise(title, message, onAccept, onReject);
			return popup;
		}
	}
}
