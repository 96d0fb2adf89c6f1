using System;

namespace ELDENIA.ADK.UI.Registration
{
	/// <summary>
	/// Declares a separator in a menu.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class MenuItemSeparatorAttribute : Attribute
	{
		/// <summary>
		/// A separator has no text or method; only its parent path and merge order place it.
		/// </summary>
		public MenuItemSeparatorAttribute(string parentPath, int mergeOrder)
		{
			ParentPath = parentPath;
			MergeOrder = mergeOrder;
		}

		public string ParentPath { get; private set; }

		public int MergeOrder { get; private set; }
	}
}
