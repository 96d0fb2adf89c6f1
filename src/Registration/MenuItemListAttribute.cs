using System;

namespace ELDENIA.ADK.UI.Registration
{
	/// <summary>
	/// Declares a menu item whose sub-items the service method returns (MenuItemEx[]).
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class MenuItemListAttribute : Attribute
	{
		/// <summary>
		/// The short form always adds the sub-items, with MenuItemMergeType.Add.
		/// </summary>
		public MenuItemListAttribute(string parentPath, string parentText, int mergeOrder)
			: this(parentPath, parentText, mergeOrder, MenuItemMergeType.Add, null)
		{
		}

		public MenuItemListAttribute(string parentPath, string parentText, int mergeOrder, MenuItemMergeType mergeType, string arg5)
		{
			ParentPath = parentPath;
			ParentText = parentText;
			MergeOrder = mergeOrder;
			MergeType = mergeType;
		}

		public string ParentPath { get; private set; }

		public string ParentText { get; private set; }

		public int MergeOrder { get; private set; }

		/// <summary>
		/// Add unless the five-argument constructor sets Merge.
		/// </summary>
		public MenuItemMergeType MergeType { get; private set; }
	}
}
