using System;

namespace VelraVel.Common.Runtime.Attributes
{
	/// <summary>
	/// Where a ResourceSingleton's asset lives, below "Assets/Resources/"; the asset is named after its type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ResourceSingletonAttribute : Attribute
	{
		public ResourceSingletonAttribute(string path, bool createAssetIfMissing)
		{
			Path = path;
		}

		public string Path { get; }
	}
}
