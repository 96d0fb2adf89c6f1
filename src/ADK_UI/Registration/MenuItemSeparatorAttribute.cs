using System;

namespace ELDENIA.ADK.UI.Registration
{
	/// <summary>
	/// Declares a separator under the main-menu item at parentPath; the properties are the constructor's arguments.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class MenuItemSeparatorAttribute : Attribute
	{
		public MenuItemSeparatorAttribute(string parentPath, int mergeOrder)
		{
			ParentPath = parentPath;
			MergeOrder = mergeOrder;
		}

		public string ParentPath { get; private set; }
		public int MergeOrder { get; private set; }
	}
}
