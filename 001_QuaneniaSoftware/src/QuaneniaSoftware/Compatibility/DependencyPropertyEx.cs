using System;
using System.Windows;

namespace QuaneniaSoftware.Compatibility
{
	/// <summary>
	/// Provides dependency property registration helpers.
	/// </summary>
	public static class DependencyPropertyEx
	{
		/// <summary>
		/// Registers a read-only dependency property.
		/// </summary>
		public static DependencyPropertyKey RegisterReadOnly(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
		{
			return DependencyProperty.RegisterReadOnly(name, propertyType, ownerType, typeMetadata);
		}
	}
}
