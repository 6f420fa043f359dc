/*
 * A serializable ordered dictionary mapping string keys to string values.
 */
using System;
using Rotorz.Extras.Collections;

namespace VelraVel.Common.Runtime.Utils
{
	[Serializable]
	public class StringStringDictionary : OrderedDictionary<string, string>
	{
	}
}
