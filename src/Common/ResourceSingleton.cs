/*
 * Loads T's asset from Resources on first access and caches it. The attribute's Path loses a
 * leading "Assets/Resources/", because Resources.Load takes paths inside a Resources folder, and
 * the type name is appended.
 */
using System;
using UnityEngine;
using VelraVel.Common.Runtime.Attributes;

namespace VelraVel.Common.Runtime.Utils
{
	/// <summary>
	/// A settings asset loaded once from Resources, at the path its ResourceSingletonAttribute gives.
	/// </summary>
	public abstract class ResourceSingleton<T> : ScriptableObject where T : ResourceSingleton<T>
	{
		private const string ResourcesFolder = "Assets/Resources/";

		private static T _instance;

		public static T Instance
		{
			get {
				if (_instance == null) {
					var attribute = (ResourceSingletonAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(ResourceSingletonAttribute));
					var folder = attribute.Path.StartsWith(ResourcesFolder) ? attribute.Path.Substring(ResourcesFolder.Length) : attribute.Path;
					_instance = Resources.Load<T>(folder + "/" + typeof(T).Name);
				}
				return _instance;
			}
		}
	}
}
