using System;
using UnityEngine;
using UnityEngine.UI;

namespace VelraVel.Common.Runtime.Gui
{
	/// <summary>
	/// A popup built in code: title and message fields, and Accept and Reject buttons that call their
	/// callback and close it.
	/// </summary>
	public class Popup : MonoBehaviour
	{
		[SerializeField]
		private TextField _titleField;
		[SerializeField]
		private TextField _messageField;

		private float _secondsLeft = -1;

		public void Initialise(string title, string message, Action onAccept, Action onReject)
		{
			_titleField = AddChild("Title").AddComponent<TextField>();
			_titleField.text = title;
			_messageField = AddChild("Message").AddComponent<TextField>();
			_messageField.text = message;
			AddChild("Accept").AddComponent<Button>().onClick.AddListener(() => Close(onAccept));
			AddChild("Reject").AddComponent<Button>().onClick.AddListener(() => Close(onReject));
		}

		public Popup SetMessage(string message)
		{
			_messageField.text = message;
			return this;
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		/// <summary>
		/// Closes itself after that many seconds of real time.
		/// </summary>
		public void Show(float seconds)
		{
			_secondsLeft = seconds;
			Show();
		}

		private void Update()
		{
			if (_secondsLeft < 0) {
				return;
			}

			_secondsLeft -= Time.unscaledDeltaTime;
			if (_secondsLeft <= 0) {
				Close(null);
			}
		}

		private void Close(Action callback)
		{
			Destroy(gameObject);
			callback?.Invoke();
		}

		private GameObject AddChild(string childName)
		{
			var child = new GameObject(childName);
			child.transform.SetParent(transform);
			return child;
		}
	}
}
