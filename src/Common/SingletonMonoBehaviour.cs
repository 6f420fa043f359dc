using UnityEngine;

namespace VelraVel.Common.Runtime.Utils
{
	/// <summary>
	/// The one instance of T: found in the scene or made on a new object that survives scene loads.
	/// Initialise runs once when it wakes; CleanUp once when it is destroyed or the application quits.
	/// </summary>
	public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
	{
		private static T _instance;
		private static bool _applicationQuitting;

		private bool _cleanedUp;

		/// <summary>
		/// Null once the application is quitting, so nothing is made again during teardown.
		/// </summary>
		public static T Instance
		{
			get { return GetInstance(); }
		}

		public static T GetInstance()
		{
			if (_applicationQuitting) {
				return null;
			}

			if (_instance == null) {
				_instance = FindObjectOfType<T>();
			}

			if (_instance == null) {
				_instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return _instance;
		}

		private void Awake()
		{
			if (_instance != null && _instance != this) {
				Destroy(gameObject);
				return;
			}

			_instance = (T)this;
			DontDestroyOnLoad(gameObject);
			Initialise();
		}

		private void OnApplicationQuit()
		{
			_applicationQuitting = true;
			CleanUpOnce();
		}

		private void OnDestroy()
		{
			if (_instance == this) {
				CleanUpOnce();
			}
		}

		private void CleanUpOnce()
		{
			if (_cleanedUp) {
				return;
			}
			_cleanedUp = true;
			CleanUp();
		}

		protected virtual void Initialise()
		{
		}

		protected virtual void CleanUp()
		{
		}
	}
}
