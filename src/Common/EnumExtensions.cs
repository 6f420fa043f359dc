using System;
using System.ComponentModel;

namespace VelraVel.Common.Runtime.ExtensionMethods
{
	public static class EnumExtensions
	{
		/// <summary>
		/// The value's [Description], or its name when it has none.
		/// </summary>
		public static string GetDescription(this Enum value)
		{
			var field = value.GetType().GetField(value.ToString());
			var attribute = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
			return attribute == null ? value.ToString() : attribute.Description;
		}
	}
}
