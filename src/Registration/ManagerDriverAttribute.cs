using System;

namespace ELDENIA.ADK.UI.Registration
{
	/// <summary>
	/// Marks a manager driver; CServiceManager creates the drivers in ascending order.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ManagerDriverAttribute : Attribute
	{
		/// <summary>
		/// Numbered drivers sort by order. A value of int.MinValue ties with the drivers given by
		/// kind.
		/// </summary>
		public ManagerDriverAttribute(int order)
		{
			Order = order;
		}

		/// <summary>
		/// Drivers of a kind (diagnostics) come before the numbered ones, so they serve every service start.
		/// </summary>
		public ManagerDriverAttribute(DriverType type)
		{
			Order = int.MinValue;
			Type = type;
		}

		public int Order { get; private set; }

		/// <summary>
		/// Stays Forms (0) for numbered drivers, because that constructor leaves it unset.
		/// </summary>
		public DriverType Type { get; private set; }
	}
}
