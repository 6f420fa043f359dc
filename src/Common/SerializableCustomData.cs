using System;

namespace VelraVel.Common.Runtime.Utils
{
	/// <summary>
	/// Base of plain data classes kept inside settings assets.
	/// </summary>
	[Serializable]
	public abstract class SerializableCustomData
	{
	}
}
