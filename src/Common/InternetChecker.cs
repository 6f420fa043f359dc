using System;
using UnityEngine;

namespace VelraVel.Common.Runtime.Utils
{
	/// <summary>
	/// Answers from the device's connection; no address is called.
	/// </summary>
	public class InternetChecker
	{
		public static InternetChecker Instance { get; } = new InternetChecker();

		public void CheckInternet(Action<bool> callback)
		{
			callback(Application.internetReachability != NetworkReachability.NotReachable);
		}
	}
}
